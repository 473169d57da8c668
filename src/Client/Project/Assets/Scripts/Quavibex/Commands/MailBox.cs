/*
 * Builds mailbox RPC commands: three parameterless queries through the retryable builder and one
 * open request through the plain builder.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Quavibex.Commands
{
	public class MailBox : Command
	{
		/// <summary>
		/// 個別配信メールの更新確認を行う。
		/// </summary>
		public static RpcCommand Update()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// メールボックスのサマリを取得する。
		/// </summary>
		public static RpcCommand GetSummary()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// メールボックスのメールの件名一覧を取得する。
		/// </summary>
		public static RpcCommand GetSubjects()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 指定したメールを開封する。
		/// </summary>
		/// <param name="mailIds">メールIDのリスト</param>
		public static RpcCommand Open(System.Collections.Generic.List<int> mailIds)
		{
			// The whole mailIds list goes to the builder as a single argument; nothing here checks
			// it for null or emptiness.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), mailIds);
		}
	}
}
