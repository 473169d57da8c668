/*
 * Static factories for gift RPC commands. GetCampaign and GetGift pass an explicitly empty
 * argument array. GiveGift is the only non-retryable one and also sends quantity, which defaults
 * to 1.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CardGift:Command
    {
        public CardGift() {
        }

        public static RpcCommand GetCampaign()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{});
        }

        public static RpcCommand GetGift()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{});
        }

        public static RpcCommand GetPrizeTrustLevel(long cardSeqId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId});
        }

        public static RpcCommand GiveGift(long cardSeqId, long itemId, int quantity = 1)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId, itemId, quantity});
        }
    }
}
