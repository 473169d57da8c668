using System.Reflection;

namespace Quavibex.Commands
{
	public class Event16122801 : Command
	{
		/// <summary>
		/// 初めてのイベントアクセスかどうか.
		/// </summary>
		public static RpcCommand GetEventData()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// イベントのレストランアイテム全取得.
		/// </summary>
		/// <returns></returns>
		public static RpcCommand GetAllLineup()
		{
			// The full lineup fetch uses the retryable generator, while the category fetch below
			// does not.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// イベントのレストランアイテムカテゴリ指定取得.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public static RpcCommand GetLineup( int category )
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), category );
		}

		/// <summary>
		/// イベントのレストランアイテム購入.
		/// </summary>
		/// <param name="shop_id">イベント交換所ID</param>
		/// <param name="quantity">個数</param>
		/// <param name="assumed_resource">マジックの見積り結果</param>
		public static RpcCommand Buy(int shop_id, int quantity, object assumed_resource)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), shop_id, quantity, assumed_resource);
		}

		/// <summary>
		/// 指定カテゴリのNewフラグを落とす
		/// </summary>
		public static RpcCommand ResetNews(object categories)
		{
			// categories is typed object and is forwarded as is, so its shape is up to the caller.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), categories);
		}
	}
}
