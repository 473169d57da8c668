/*
 * Non-retryable RPC command factories for this event class. Buy sends shop_id, quantity and
 * assumed_resource in that order, with assumed_resource passed as whatever object the caller
 * supplies.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Event16092901 : Command
    {
        public Event16092901() {
        }

        public static RpcCommand IsQuestPeriod()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetLineup(int category)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{category});
        }

        public static RpcCommand Buy(int shop_id, int quantity, object assumed_resource)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{shop_id, quantity, assumed_resource});
        }
    }
}
