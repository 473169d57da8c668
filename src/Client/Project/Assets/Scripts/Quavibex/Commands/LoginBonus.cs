/*
 * Builds the unread login-bonus RPC command through the non-retryable builder, with no arguments.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class LoginBonus : Command
	{
		/// <summary>
		/// ログインボーナス未読情報を取得する
		/// </summary>
		public static RpcCommand GetUnreadInfo()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
