/*
 * Sorts a list of Equipments by one chosen stat or by a fixed multi-key order, ascending or
 * descending, and returns the result. GetEquipmentSortList maps each eConditionType to a key
 * selector and hands it to the generic GetSort, or sends TypeBase to GetSortBase. NameList holds
 * one display label per condition, in the same order as eConditionType, so the two must be edited
 * together. Nothing is cached or shared between calls, and the input list itself is never
 * reordered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Quavibex.Models;

namespace Quavibex
{
    public class SortEquipments
    {
        /// <summary>
        /// Selects the sort key; values run from 0 in declaration order, and each one lines up with
        /// the entry at the same position in NameList.
        /// </summary>
        public enum eConditionType
        {
            TypeGet = 0,
            TypeHp,
            TypeAttack,
            TypeMattack,
            TypeDefence,
            TypeMdefence,
            TypeEvasion,
            TypeCritical,
            TypeAttackFire,
            TypeAttackWater,
            TypeAttackWind,
            TypeAttackThunder,
            TypeAttackEarth,
            TypeAttackHoly,
            TypeAttackDark,
            TypeDefenceFire,
            TypeDefenceWater,
            TypeDefenceWind,
            TypeDefenceThunder,
            TypeDefenceEarth,
            TypeDefenceHoly,
            TypeDefenceDark,
            TypeBase,
        }

        /// <summary>
        /// Direction for GetSort and GetSortBase; any other value makes them return the input list
        /// as it was given.
        /// </summary>
        public enum eOrderType
        {
            TypeAscending = 0,
            TypeDescending,
        }

        /// <summary>
        /// 23 labels, one per eConditionType value in the same order; adding or reordering a
        /// condition without updating this array puts the labels out of step with their conditions.
        /// </summary>
        public static readonly string[] NameList = new string[] {
            "入手",
            "体力",
            "物攻",
            "魔攻",
            "物防",
            "魔防",
            "回避",
            "会心",
            "攻撃属性：火",
            "攻撃属性：水",
            "攻撃属性：木",
            "攻撃属性：金",
            "攻撃属性：土",
            "攻撃属性：陽",
            "攻撃属性：陰",
            "防御耐性火",
            "防御耐性水",
            "防御耐性木",
            "防御耐性金",
            "防御耐性土",
            "防御耐性陽",
            "防御耐性陰",
            "兵種",
        };

        /// <summary>
        /// Returns a new list ordered by the field the condition names. A null list yields null,
        /// and so does a conditionType outside the enum, since no case matches and control falls to
        /// the final return. An empty list yields a new empty list.
        /// </summary>
        public static List<Equipments> GetEquipmentSortList(List<Equipments> equipmentList, eConditionType conditionType, eOrderType orderType)
        {
            if (equipmentList == null)
            {
                return null;
            }

            switch (conditionType)
            {
                case eConditionType.TypeGet:
                    // TypeGet orders by equipmentSeqId rather than by a stat.
                    return (GetSort(equipmentList, orderType, i => i.equipmentSeqId));

                case eConditionType.TypeHp:
                    // LINQ ordering is stable, so equal keys keep their input order: hp values [5,
                    // 3, 5] ascending become [3, 5, 5] with the two 5s in their original sequence.
                    return (GetSort(equipmentList, orderType, i => i.hp));

                case eConditionType.TypeAttack:
                    return (GetSort(equipmentList, orderType, i => i.attack));

                case eConditionType.TypeMattack:
                    return (GetSort(equipmentList, orderType, i => i.mattack));

                case eConditionType.TypeDefence:
                    return (GetSort(equipmentList, orderType, i => i.defense));

                case eConditionType.TypeMdefence:
                    return (GetSort(equipmentList, orderType, i => i.mdefense));

                case eConditionType.TypeEvasion:
                    return (GetSort(equipmentList, orderType, i => i.evasion));

                case eConditionType.TypeCritical:
                    return (GetSort(equipmentList, orderType, i => i.critical));

                case eConditionType.TypeAttackFire:
                    return (GetSort(equipmentList, orderType, i => i.attackFire));

                case eConditionType.TypeAttackWater:
                    return (GetSort(equipmentList, orderType, i => i.attackWater));

                case eConditionType.TypeAttackWind:
                    return (GetSort(equipmentList, orderType, i => i.attackWind));

                case eConditionType.TypeAttackThunder:
                    return (GetSort(equipmentList, orderType, i => i.attackThunder));

                case eConditionType.TypeAttackEarth:
                    return (GetSort(equipmentList, orderType, i => i.attackEarth));

                case eConditionType.TypeAttackHoly:
                    return (GetSort(equipmentList, orderType, i => i.attackHoly));

                case eConditionType.TypeAttackDark:
                    return (GetSort(equipmentList, orderType, i => i.attackDark));

                case eConditionType.TypeDefenceFire:
                    return (GetSort(equipmentList, orderType, i => i.defenseFire));

                case eConditionType.TypeDefenceWater:
                    return (GetSort(equipmentList, orderType, i => i.defenseWater));

                case eConditionType.TypeDefenceWind:
                    return (GetSort(equipmentList, orderType, i => i.defenseWind));

                case eConditionType.TypeDefenceThunder:
                    return (GetSort(equipmentList, orderType, i => i.defenseThunder));

                case eConditionType.TypeDefenceEarth:
                    return (GetSort(equipmentList, orderType, i => i.defenseEarth));

                case eConditionType.TypeDefenceHoly:
                    return (GetSort(equipmentList, orderType, i => i.defenseHoly));

                case eConditionType.TypeDefenceDark:
                    return (GetSort(equipmentList, orderType, i => i.defenseDark));

                // TypeBase ignores single stats and uses the fixed multi-key order in GetSortBase.
                case eConditionType.TypeBase:
                    return (GetSortBase(equipmentList, orderType));
            }
            return null;
        }

        /// <summary>
        /// Generic over both element and key type so every single-field condition can share it;
        /// keys are compared with the default comparer for TOrder.
        /// </summary>
        private static List<TClass> GetSort<TClass, TOrder>(List<TClass> list, eOrderType orderType, Func<TClass, TOrder> sortFunc)
        {
            switch (orderType)
            {
                case eOrderType.TypeAscending:
                    return (list.OrderBy(sortFunc).ToList());

                case eOrderType.TypeDescending:
                    return (list.OrderByDescending(sortFunc).ToList());
            }
            // Reached only for an orderType outside the enum; the same list instance comes back
            // unsorted, so a caller that later modifies the result also modifies its input.
            return list;
        }

        /// <summary>
        /// Orders by job_id first, then rarity, then the seven attack elements and the seven
        /// defence elements in enum order, then equipmentLevel, and finally equipmentSeqId, so a
        /// later key only decides between items that tie on every earlier key.
        /// </summary>
        private static List<Equipments> GetSortBase(List<Equipments> list, eOrderType orderType)
        {
            switch (orderType)
            {
                case eOrderType.TypeAscending:
                    // Every key ascends here; two items with equal job_id and rarity are separated
                    // by attackFire, and only if all elements and equipmentLevel also tie does the
                    // lower equipmentSeqId come first.
                    return (list.OrderBy(i => i.job_id).ThenBy(i => i.rarity).ThenBy(i => i.attackFire).ThenBy(i => i.attackWater).ThenBy(i => i.attackWind).ThenBy(i => i.attackThunder).ThenBy(i => i.attackEarth).ThenBy(i => i.attackHoly).ThenBy(i => i.attackDark).ThenBy(i => i.defenseFire).ThenBy(i => i.defenseWater).ThenBy(i => i.defenseWind).ThenBy(i => i.defenseThunder).ThenBy(i => i.defenseEarth).ThenBy(i => i.defenseHoly).ThenBy(i => i.defenseDark).ThenBy(i => i.equipmentLevel).ThenBy(i => i.equipmentSeqId).ToList());

                case eOrderType.TypeDescending:
                    // Same keys as the ascending branch, with the direction of each key set by its
                    // own OrderByDescending, ThenBy or ThenByDescending call, so changing one
                    // key's direction means changing only that call.
                    return (list.OrderByDescending(i => i.job_id).ThenBy(i => i.rarity).ThenByDescending(i => i.attackFire).ThenByDescending(i => i.attackWater).ThenByDescending(i => i.attackWind).ThenByDescending(i => i.attackThunder).ThenByDescending(i => i.attackEarth).ThenByDescending(i => i.attackHoly).ThenByDescending(i => i.attackDark).ThenByDescending(i => i.defenseFire).ThenByDescending(i => i.defenseWater).ThenByDescending(i => i.defenseWind).ThenByDescending(i => i.defenseThunder).ThenByDescending(i => i.defenseEarth).ThenByDescending(i => i.defenseHoly).ThenByDescending(i => i.defenseDark).ThenByDescending(i => i.equipmentLevel).ThenByDescending(i => i.equipmentSeqId).ToList());
            }
            // An unknown orderType returns the input list itself, as GetSort does.
            return list;
        }
    }
}
