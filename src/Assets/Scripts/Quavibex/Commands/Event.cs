/*
 * RPC command factories with no arguments. ConfirmPopup goes through the plain generator and
 * GetQuestBadge through the retryable one.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Event:Command
    {
        public Event() {
        }

        public static RpcCommand ConfirmPopup()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetQuestBadge()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }
    }
}
