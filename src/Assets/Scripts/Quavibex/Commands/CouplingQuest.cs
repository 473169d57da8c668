/*
 * RPC command factories for a coupling quest. MainEnter, Next and GiveUp use the retryable
 * generator, while Finish uses the plain one. Next sends the step number and the selection id in
 * that order.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CouplingQuest:Command
    {
        public CouplingQuest() {
        }

        public static RpcCommand MainEnter(string scenarioId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{scenarioId});
        }

        public static RpcCommand Next(int num, string selectionId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{num, selectionId});
        }

        public static RpcCommand Finish()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GiveUp()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }
    }
}
