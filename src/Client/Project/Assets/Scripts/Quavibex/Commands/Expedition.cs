using System.Reflection;

namespace Quavibex.Commands
{
	///<summary>派遣(遠征)&#xB7;すきまオーダー</summary>
	public class Expedition : Command
	{
		/// <summary>
		/// すきまオーダー一覧取得
		/// </summary>
		public static RpcCommand GetExpeditionList()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}
			
		/// <summary>
		/// 任務見積もり(派遣中・完了済の任務は見積りを行わない)
		/// </summary>
		/// <param name="expedition_id">任務ID</param>
		/// <param name="deck_index">デッキ番号(1～10)</param>
		public static RpcCommand EstimateProbability(long expedition_id, int deck_index)
		{
			// The estimate uses the retryable generator. deck_index is forwarded without checking
			// the 1 to 10 range in its doc comment.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(),
				expedition_id, deck_index);
		}

		/// <summary>
		/// すきまオーダー開始
		/// </summary>
		/// <param name="expedition_id">任務ID</param>
		/// <param name="deck_index">デッキ番号(1～10)</param>
		/// <param name="need_money">必要ゴールド</param>
		public static RpcCommand Depart(long expedition_id, int deck_index, long need_money)
		{
			// Depart and the gold-spending calls below use the non-retryable generator.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(),
				expedition_id, deck_index, need_money);
		}

		/// <summary>
		/// すきまオーダー即時完了
		/// </summary>
		/// <param name="expedition_id">任務ID</param>
		/// <param name="need_money">ゴールド</param>
		public static RpcCommand SkipWait(long expedition_id, long need_money)
		{
			// need_money is a long here, while the Facility skip calls take an int need_magic.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(),
				expedition_id, need_money);
		}


		/// <summary>
		/// すきまオーダー途中帰還
		/// </summary>
		/// <param name="expedition_id">任務ID</param>
		public static RpcCommand ForceReturn(long expedition_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(),
				expedition_id);
		}

		/// <summary>
		/// すきまオーダー完了通知
		/// </summary>
		/// <param name="expedition_id">任務ID</param>
		public static RpcCommand Complete(long expedition_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(),
				expedition_id);
		}
	}
}
