/*
 * Builds the non-retryable GetSecret RPC command, with no arguments, from this method's reflection
 * info.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CardSecret:Command
    {
        public CardSecret() {
        }

        public static RpcCommand GetSecret()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }
    }
}
