/*
 * Builds a simulate command and a synthesize command from the same card and material arguments;
 * Simulate uses the Retryable generator, Synthesize the plain one.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Synthesis : Command
	{
		public static RpcCommand Simulate(long cardSeqId, long[] materialCardSeqIds)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), cardSeqId, materialCardSeqIds);
		}

		public static RpcCommand Synthesize(long cardSeqId, long[] materialCardSeqIds)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), cardSeqId, materialCardSeqIds);
		}
	}
}
