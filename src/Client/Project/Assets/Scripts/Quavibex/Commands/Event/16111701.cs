/*
 * Builds the single parameterless event-data RPC command from the current method's reflection
 * info.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Event16111701 : Command
	{
		/// <summary>
		/// 初めてのイベントアクセスかどうか.
		/// </summary>
		public static RpcCommand GetEventData()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
