/*
 * Builds one parameterless RPC command for this event, through the non-retryable builder.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Event16122101 : Command
	{
		/// <summary>
		/// 魔力制限により参加できなかったイベントのクリア確認.
		/// </summary>
		public static RpcCommand IsCompleteMagicQuantity()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
