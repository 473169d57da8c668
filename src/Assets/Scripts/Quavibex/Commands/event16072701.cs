/*
 * Non-retryable RPC command factories for this event class. Get sends no arguments and GetPrize
 * sends the prize rank.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Event16072701 : Command
    {
        public Event16072701() {
        }

        public static RpcCommand Get()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetPrize(int prizeRank)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{prizeRank});
        }
    }
}
