using System.Reflection;

namespace Quavibex.Commands
{
	public class Event16121501 : Command
	{
		/// <summary>
		/// イベント開催中かどうか.
		/// </summary>
		public static RpcCommand IsQuestPeriod()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// イベント交換所アイテム取得.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public static RpcCommand GetLineup( int category )
		{
			// Unlike the lineup call of Event16101301, this one takes a category and forwards it
			// unchanged.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), category );
		}

		/// <summary>
		/// イベント交換所購入.
		/// </summary>
		/// <param name="shop_id">イベント交換所ID</param>
		/// <param name="quantity">個数</param>
		/// <param name="assumed_resource">マジックの見積り結果</param>
		public static RpcCommand Buy(int shop_id, int quantity, object assumed_resource)
		{
			// Buy builds a plain, non-retryable command, like the other event shop purchases.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), shop_id, quantity, assumed_resource);
		}
	}
}
