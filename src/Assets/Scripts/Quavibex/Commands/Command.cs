/*
 * Builds RPC commands whose name comes by reflection from the method passed in, and passes the
 * arguments through unchanged. The retryable variants add a true flag, and one of them takes all
 * its arguments as a single ArrayList.
 */
using System.Collections;
using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// サーバーコマンドの基底クラス
	/// コマンド名は呼び出し元のクラス名とメソッド名 (例: "Home.Get")、引数は順に並べた値
	/// </summary>
	public class Command
	{
		public static RpcCommand GenerateCommandAuto(MethodBase method, params object[] args)
		{
			return new RpcCommand(GetCommandName(method), args, null, null);
		}

		public static RpcCommand GenerateCommandAutoRetryable(MethodBase method, params object[] args)
		{
			return new RpcCommand(GetCommandName(method), args, null, null, true);
		}

		public static RpcCommand GenerateCommandAutoSingleArgsRetryable(MethodBase method, ArrayList args)
		{
			return new RpcCommand(GetCommandName(method), args, null, null, true);
		}

		private static string GetCommandName(MethodBase method)
		{
			return method.DeclaringType.Name + "." + method.Name;
		}
	}
}
