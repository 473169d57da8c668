/*
 * Builds the home RPC command through the retryable builder; un_navi_flg is always passed,
 * including its false default.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Home : Command
	{
		/// <summary>
		/// お城情報の取得を行う.
		/// </summary>
		/// <param name="un_navi_flg">ナビ進行に関係なく必ず自室情報を取得するフラグ</param>
		public static RpcCommand Get(bool un_navi_flg = false)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), un_navi_flg);
		}
	}
}
