using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// 王の間関連API
	/// </summary>
	public class Palace : Command
	{
		/// <summary>
		/// 王の間初期情報取得
		/// </summary>
		public static RpcCommand GetMapSettings()
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod() );
		}

		/// <summary>
		/// 家具の配置情報取得
		/// </summary>
		/// <param name="confirmed">新着にするか</param>
		public static RpcCommand GetObjects(bool confirmed = true)
		{
			// confirmed defaults to true and is always sent.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), confirmed );
		}

		/// <summary>
		/// 家具を配置する
		/// </summary>
		/// <param name="roomNumber">配置対象の部屋</param>
		/// <param name="itemId">アイテムのID</param>
		/// <param name="gridX">X座標(部屋の左下が0になる位置)</param>
		/// <param name="gridY">Y座標(部屋の左下が0になる位置)</param>
		/// <param name="reversed">逆送フラグ</param>
		public static RpcCommand SetObject(int roomNumber, string itemId, int gridX, int gridY, bool reversed)
		{
			// Coordinates are grid cells with the room's bottom-left at 0, and they are not
			// checked here.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), roomNumber, itemId, gridX, gridY, reversed );
		}

		/// <summary>
		/// 家具を移動する
		/// </summary>
		/// <param name="itemId">アイテムのID</param>
		/// <param name="gridX">X座標(部屋の左下が0になる位置)</param>
		/// <param name="gridY">Y座標(部屋の左下が0になる位置)</param>
		/// <param name="reversed">逆送フラグ</param>
		public static RpcCommand MoveObject(string itemId, int gridX, int gridY, bool reversed)
		{
			// MoveObject takes no room number; only SetObject does. It also uses the retryable
			// generator, unlike SetObject.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), itemId, gridX, gridY, reversed );
		}

		/// <summary>
		/// 家具を配置解除する
		/// </summary>
		/// <param name="figurineId">家具のID</param>
		public static RpcCommand UnsetObject(string figurineId)
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), figurineId );
		}

		/// <summary>
		/// 部屋内の配置している家具をすべて配置解除する
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		public static RpcCommand UnsetAllObject(int room_number)
		{
			// Clears a single room, chosen by room_number.
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), room_number);
		}

		/// <summary>
		/// 部屋をオープンにする
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		public static RpcCommand OpenRoom( int room_number )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), room_number);
		}

		/// <summary>
		/// 各部屋の状態取得
		/// </summary>
		public static RpcCommand GetRandomInfo()
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod());
		}
	}
}
