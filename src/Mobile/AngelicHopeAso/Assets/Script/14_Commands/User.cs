/*
 * Builds user-settings and nickname RPC commands; SetGuestName goes through the plain generator,
 * the other two through the Retryable one.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class User : Command
	{
		public static RpcCommand SetUserSettings(string userSettings)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), userSettings);
		}

		public static RpcCommand SetGuestName(string guestName)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), guestName);
		}

		public static RpcCommand CheckAvailableNickname(string nickname)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), nickname);
		}
	}
}
