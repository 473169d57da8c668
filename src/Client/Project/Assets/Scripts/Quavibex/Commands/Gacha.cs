using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// ガチャ関連API
	/// </summary>
	public class Gacha : Command
	{

		/// <summary>
		/// ガチャ（初期ステータス）
		/// </summary>
		/// <param name="cardId1">cardId1.card_id</param>
		/// <param name="cardId2">cardId2.card_id</param>
		/// <param name="effectType">effectType</param>
		/// <param name="magic">必要マジック</param>
		public static RpcCommand DrawGeneration_1(long cardId1, long cardId2, long effectType, long magic)
		{
			// DrawGeneration_1 takes card IDs, while DrawGeneration_2 takes card sequence IDs.
			// Both send magic last.
			return GenerateCommandAuto( MethodBase.GetCurrentMethod(), cardId1, cardId2, effectType, magic );
		}

		/// <summary>
		/// ガチャ（showモード）
		/// </summary>
		/// <param name="cardSeqId1">cardSeqId1.card_seq_id</param>
		/// <param name="cardSeqId2">cardSeqId2.card_seq_id</param>
		/// <param name="effectType">effectType</param>
		/// <param name="magic">必要マジック</param>
		public static RpcCommand DrawGeneration_2(long cardSeqId1, long cardSeqId2, long effectType, long magic)
		{
			return GenerateCommandAuto( MethodBase.GetCurrentMethod(), cardSeqId1, cardSeqId2, effectType, magic );
		}

		/// <summary>
		/// ガチャ一覧取得
		/// </summary>
		public static RpcCommand GetGeneration_1()
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod() );
		}

		/// <summary>
		/// 指定したガチャに必要なマジックを取得する
		/// </summary>
		/// <param name="itemId">アイテムID</param>
		public static RpcCommand GetNeedMagic( long itemId = 0 )
		{
			// An itemId of 0 means no item, and the command then carries no argument. Any other
			// value, negatives included, is sent as itemId.
			if( itemId != 0L )
			{
				return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), itemId );
			}
			else
			{
				return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod() );	
			}
		}

		/// <summary>
		/// ガチャ放出一覧取得
		/// </summary>
		public static RpcCommand GetDischargeList()
		{
			// The user ID is read from the UserService singleton when the command is built, so it
			// must be set before this call.
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), SingletonComponent<UserService>.Instance.userId );
		}
	}
}
