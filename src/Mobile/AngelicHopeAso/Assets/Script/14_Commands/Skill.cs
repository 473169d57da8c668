/*
 * Builds the commands that attach or detach skills on a card, identified by cardSeqId and
 * skillSeqId, all through the Retryable generator with each method's own MethodBase.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Skill : Command
	{
		public static RpcCommand SetSkill(long cardSeqId, long skillSeqId)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), cardSeqId, skillSeqId);
		}

		public static RpcCommand UnsetSkill(long cardSeqId, long skillSeqId)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), cardSeqId, skillSeqId);
		}

		public static RpcCommand UnsetSkillAll(long cardSeqId)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), cardSeqId);
		}
	}
}
