/*
 * Builds commands for reading quest records and titles and for entering and stepping a main quest,
 * all via the Retryable generator with the method's MethodBase.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class ScenarioCollection : Command
	{
		public static RpcCommand GetQuestRecords()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// Callers that omit type still send 0, filled in at the call site.
		/// </summary>
		public static RpcCommand GetMainQuestTitle(string partId, int type = 0)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), partId, type);
		}

		public static RpcCommand MainEnter(string questId)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), questId);
		}

		public static RpcCommand Next(int num)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), num);
		}
	}
}
