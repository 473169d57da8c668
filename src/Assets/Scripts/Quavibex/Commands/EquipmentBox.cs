/*
 * RPC command factories for equipment. All but Sale use the retryable generator, and Sale sends an
 * int id array, unlike the long array of CardBox.Sale.
 */
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class EquipmentBox:Command
    {
        public EquipmentBox() {
        }

        /// <summary>
        /// confirmed defaults to true and includeEquiped to false, and both are sent after part in
        /// that order.
        /// </summary>
        public static RpcCommand GetEquipmentsAtPart(int part, bool confirmed = true, bool includeEquiped = false)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{part, confirmed, includeEquiped});
        }

        public static RpcCommand Sale(int[] equipment_seq_ids)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{equipment_seq_ids});
        }

        public static RpcCommand GetAvailableEquipments(long cardSeqId, bool includeEquiped)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId, includeEquiped});
        }

        public static RpcCommand GetAvailableEquipmentsAtPartSlot(long cardSeqId, int partSlot)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{cardSeqId, partSlot});
        }

        /// <summary>
        /// No arguments are sent, so no array is passed.
        /// </summary>
        public static RpcCommand GetEquipmentsCount()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }
    }
}
