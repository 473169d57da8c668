/*
 * Retryable RPC command factories for demo and tutorial battles. The scenario getters take no
 * arguments, and each battle getter sends the battle number as its one argument.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class DemoBattle:Command
    {
        public DemoBattle() {
        }

        public static RpcCommand GetScenario()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetBattle(int number)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{number});
        }

        public static RpcCommand GetTutorialScenario()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetTutorialBattle(int number)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{number});
        }
    }
}
