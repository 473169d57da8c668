using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// 歴史関連API
	/// </summary>
	public class History : Command
	{
		/// <summary>
		/// 歴史(全件)取得
		/// </summary>
		public static RpcCommand GetAll()
		{
			// Fetches all history entries. It takes no arguments and uses the retryable generator.
			return GenerateCommandAutoRetryable( MethodBase.GetCurrentMethod() );
		}

	}
}
