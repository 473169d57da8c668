using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// アイテムショップ関連API
	/// </summary>
	public class ItemShop : Command
	{
		/// <summary>
		/// アイテムショップアイテム取得
		/// </summary>
		/// <returns></returns>
		public static RpcCommand GetAllLineup()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}
		
		/// <summary>
		/// アイテムショップアイテム取得
		/// </summary>
		/// <param name="category">カテゴリー(0:全てのアイテム、1:スタンプ、2:インテリア、3:ガチャブースター、4:ガチャチケット)</param>
		/// <returns></returns>
		public static RpcCommand GetLineup(int category)
		{
			// Per the doc comment, category 0 requests all items. Unlike the event shops, this
			// lineup fetch is retryable.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), category);
		}

		/// <summary>
		/// アイテムショップ購入
		/// </summary>
		/// <param name="shop_id">アイテムショップID</param>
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
			// categories is an untyped object and is forwarded as is.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), categories);
		}
	}
}
