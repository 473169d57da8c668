/*
 * Builds the parameterless poster RPC command through the non-retryable builder.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Poster : Command
	{
		public static RpcCommand Get()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
