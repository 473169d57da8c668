/*
 * Builds the scenario enter, next and finish RPC commands from each method's MethodBase and
 * arguments via the plain generator.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Scenario : Command
	{
		public static RpcCommand MainEnter(string scenarioId)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), scenarioId);
		}

		public static RpcCommand Next(int num)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), num);
		}

		public static RpcCommand Finish()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
