/*
 * Retryable RPC command factories. GetLoveList takes an int card id, while GetLove sends two long
 * ids in the given order.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CardLove:Command
    {
        public CardLove() {
        }

        public static RpcCommand GetLoveList(int cardId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardId});
        }

        public static RpcCommand GetLove(long cardId1, long cardId2)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardId1, cardId2});
        }
    }
}
