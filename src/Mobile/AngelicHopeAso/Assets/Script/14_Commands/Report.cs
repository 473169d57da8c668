/*
 * Builds the two report RPC commands, passing each method's MethodBase and arguments to the
 * Retryable generator.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Report : Command
	{
		public static RpcCommand GetReports(bool un_nabi_flg = false)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), un_nabi_flg);
		}

		public static RpcCommand ConfirmReport(string reportId)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), reportId);
		}
	}
}
