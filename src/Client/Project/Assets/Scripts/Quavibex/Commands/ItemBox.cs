using System.Reflection;

namespace Quavibex.Commands
{
	public class ItemBox : Command
	{

		/// <summary>
		/// 素材(Material)アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetMaterialItemsAll( bool confirmed = true )
		{
			// confirmed defaults to true and is always sent. The same holds for each
			// GetXxxItemsAll below.
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed);
		}

		/// <summary>
		/// 消耗品アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetSupplyItemsAll( bool confirmed = true )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed );
		}

		/// <summary>
		/// 家具アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetFurnitureItemsAll( bool confirmed = true )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed );
		}

		/// <summary>
		/// ガチャブースター(Booster)アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetBoosterItemsAll( bool confirmed = true )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed);
		}

		/// <summary>
		/// ガチャチケット1(GachaGeneration_1)アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetGachaGeneration_1ItemsAll( bool confirmed = true )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed );
		}

		/// <summary>
		/// ガチャチケット2(GachaGeneration_2)アイテム全件取得
		/// </summary>
		/// <param name="confirmed">新着かどうか</param>
		public static RpcCommand GetGachaGeneration_2ItemsAll( bool confirmed = true )
		{
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod(), confirmed );
		}

		/// <summary>
		/// 全アイテム(Material/Supply/Furniture/Bossterなど)を売却する
		/// </summary>
		/// <param name = "item_ids"       > 売却したいアイテムのIDの配列 </param>
		/// <param name = "quantity"        > 売却するアイテムの個数を設定。    </param>
		public static RpcCommand Sale(int[] item_ids, int quantity)
		{
			// A single quantity applies to the whole item_ids array, and a null or empty array is
			// forwarded as is.
			return GenerateCommandAuto( MethodBase.GetCurrentMethod(), item_ids, quantity );
		}

		/// <summary>
		/// スタンプ分スライド
		/// </summary>
		/// <param name = "item_id">  使用したいアイテムのItemIDを指定    </param>
		/// <param name = "quantity"> 使用する量を精査                  </param>
		public static RpcCommand Use(int item_id, int quantity)
		{
			return GenerateCommandAuto( MethodBase.GetCurrentMethod(), item_id, quantity );
		}

		/// <summary>
		/// スタンプ分スライド
		/// </summary>
		/// <param name = "item_id">  使用したいアイテムのItemIDを指定    </param>
		/// <param name = "text">  入力情報を検査                       </param>
		/// <param name = "quantity"> 使用する量を精査                  </param>
		public static RpcCommand Use(int item_id, string text, int quantity)
		{
			// This overload adds text between item_id and quantity, so the two Use forms send
			// different argument counts.
			return GenerateCommandAuto( MethodBase.GetCurrentMethod(), item_id, text, quantity );
		}
	}
}
