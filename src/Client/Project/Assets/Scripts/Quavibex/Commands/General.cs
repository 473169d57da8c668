/*
 * Exposes three parameterless RPC command builders, each going through the retryable generator
 * with only the calling method's reflection info.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class General : Command
	{
		/// <summary>
		/// アプリケーションの起動を行う.
		/// </summary>
		public static RpcCommand AppInit()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 先頭画面の情報を取得する.
		/// </summary>
		public static RpcCommand Top()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// メンテナンスの通知を取得する
		/// </summary>
		public static RpcCommand GetMaintenanceNotification()
		{
			// Same shape as the two above; no arguments follow the method info.
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod() );
		}

	}
}
