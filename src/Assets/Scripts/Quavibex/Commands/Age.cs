/*
 * Builds an RPC command from this method's reflection info and the age_type argument, through the
 * non-retryable generator.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Age:Command
    {
        public Age() {
        }

        public static RpcCommand Set(int age_type)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{age_type});
        }
    }
}
