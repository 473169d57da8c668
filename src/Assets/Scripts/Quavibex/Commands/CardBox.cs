/*
 * Static factories for card box RPC commands. Every factory hands Command its own MethodInfo from
 * GetCurrentMethod plus an argument array in parameter order, so renaming a method or reordering
 * its parameters changes what is passed. Most use the retryable generator, while GetProfilesAll,
 * Sale and UnsetMain use GenerateCommandAuto.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class CardBox:Command
    {
        public CardBox() {
        }

        public static RpcCommand GetCardsAll(bool confirmed = false) {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetCard(long cardSeqId)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId});
        }

        public static RpcCommand GetProfilesAll()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand Sale(long[] card_seq_ids)
        {
            // The whole id array is passed as a single element of the argument array.
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{card_seq_ids});
        }

        public static RpcCommand Equip(long card_seq_id, long equipment_seq_id, long part_slot)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_id, equipment_seq_id, part_slot});
        }

        public static RpcCommand Unequip(long card_seq_id, long equipment_seq_id)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_id, equipment_seq_id});
        }

        public static RpcCommand UnequipAll(long card_seq_id)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_id});
        }

        public static RpcCommand AutoEquip(long card_seq_id)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_id});
        }

        /// <summary>
        /// Lock and Unlock take the same id array and differ only in the MethodInfo they pass.
        /// </summary>
        public static RpcCommand Lock(long[] card_seq_ids)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_ids});
        }

        public static RpcCommand Unlock(long[] card_seq_ids)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_ids});
        }

        public static RpcCommand SetMain(long card_seq_id)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{card_seq_id});
        }

        /// <summary>
        /// No arguments are sent, so the overload without an argument array is used.
        /// </summary>
        public static RpcCommand UnsetMain()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }
    }
}
