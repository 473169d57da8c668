/*
 * RPC command factories taking a card sequence id. Simulate uses the retryable generator and
 * Excute uses the plain one.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Classup:Command
    {
        public Classup() {
        }

        public static RpcCommand Simulate(long cardSeqId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId});
        }

        public static RpcCommand Excute(long cardSeqId)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId});
        }
    }
}
