/*
 * Static factories for card book RPC commands. Each passes its own MethodInfo and its one argument
 * to Command.GenerateCommandAutoRetryable.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CardBook:Command
    {
        public CardBook() {
        }

        public static RpcCommand GetCards(int generation)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{generation});
        }

        public static RpcCommand ResetNew(int cardId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardId});
        }
    }
}
