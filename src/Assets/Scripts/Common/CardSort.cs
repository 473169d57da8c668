/*
 * Reorders a list of Models.Card by one chosen field, either ascending or descending, and returns
 * the result as a new list. The public GetCardSortList maps each eSortCondition value to one
 * private helper. Every helper has the same shape: it returns null for a null list, and otherwise
 * runs a LINQ OrderBy or OrderByDescending on a single field and materializes the result with
 * ToList. No state is kept between calls, and the list passed in keeps its own order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
    /// <summary>
    /// Has no fields and only static methods, so no instance is needed to sort.
    /// </summary>
    public class CardSort
    {
        /// <summary>
        /// Chooses which Models.Card field the sort key comes from. Each value has exactly one case
        /// in GetCardSortList. A value added here without a matching case makes GetCardSortList
        /// return null for it.
        /// </summary>
        public enum eSortCondition
        {
            GET,
            SYLLABARY,
            LEVEL,
            CLASS,
            DEAR,
            GENERATION,
            MAX_SOUL,
            TYPE,
            REMAIN_SOUL,
            HP,
            ATTACK,
            EVASION,
            ATTACK_MAGIC,
            CRITICAL,
            DEFENSE,
            DEFENSE_MAGIC,
            /// <summary>
            /// The seven ATTRIBUTE_ATTACK values select attackFire, attackWater, attackWind,
            /// attackThunder, attackEarth, attackHoly and attackDark, in that order.
            /// </summary>
            ATTRIBUTE_ATTACK_FIRE,
            ATTRIBUTE_ATTACK_WATER,
            ATTRIBUTE_ATTACK_WOOD,
            ATTRIBUTE_ATTACK_GOLD,
            ATTRIBUTE_ATTACK_SOIL,
            ATTRIBUTE_ATTACK_SOLAR,
            ATTRIBUTE_ATTACK_SHADOW,
            /// <summary>
            /// The seven DEFENSE_ATTACK values select defenseFire, defenseWater, defenseWind,
            /// defenseThunder, defenseEarth, defenseHoly and defenseDark, in that order.
            /// </summary>
            DEFENSE_ATTACK_FIRE,
            DEFENSE_ATTACK_WATER,
            DEFENSE_ATTACK_WOOD,
            DEFENSE_ATTACK_GOLD,
            DEFENSE_ATTACK_SOIL,
            DEFENSE_ATTACK_SOLAR,
            DEFENSE_ATTACK_SHADOW
        }
        
        /// <summary>
        /// Sets the direction every helper applies. ASCENDING uses Enumerable.OrderBy and
        /// DESCENDING uses OrderByDescending. Both are stable sorts, so cards with equal keys stay
        /// in their input order in either direction, and a descending result is not always the
        /// reverse of the ascending one.
        /// </summary>
        public enum eSortOrder
        {
            ASCENDING,
            DESCENDING
        }
        /// <summary>
        /// Dispatches to the helper for sortCondition and returns that helper's list as is. The
        /// result is null when list is null, or when either enum argument holds a value no case
        /// handles, such as a cast integer. Otherwise it is a new list holding the same cards, and
        /// the caller's list is not reordered. Only one key is used per call. To sort by two keys,
        /// call twice and sort by the minor key first, because stability keeps that order among
        /// ties of the major key.
        /// </summary>
        public static List<Models.Card> GetCardSortList(List<Models.Card> list, eSortCondition sortCondition, eSortOrder sortOrder)
        {
            // Stays null if no case below matches, and the caller receives that null.
            List<Models.Card> _WorkList = null;
            switch (sortCondition)
            {
                case eSortCondition.GET:
                    _WorkList = GetSortGet(list, sortOrder);
                    break;
                case eSortCondition.SYLLABARY:
                    _WorkList = GetSortSyllabary(list, sortOrder);
                    break;
                case eSortCondition.LEVEL:
                    _WorkList = GetSortLevel(list, sortOrder);
                    break;
                case eSortCondition.CLASS:
                    _WorkList = GetSortClass(list, sortOrder);
                    break;
                case eSortCondition.DEAR:
                    _WorkList = GetSortDear(list, sortOrder);
                    break;
                case eSortCondition.GENERATION:
                    _WorkList = GetSortGeneration(list, sortOrder);
                    break;
                case eSortCondition.MAX_SOUL:
                    _WorkList = GetSortMaxSoul(list, sortOrder);
                    break;
                case eSortCondition.TYPE:
                    _WorkList = GetSortType(list, sortOrder);
                    break;
                case eSortCondition.REMAIN_SOUL:
                    _WorkList = GetSortRemainSoul(list, sortOrder);
                    break;
                case eSortCondition.HP:
                    _WorkList = GetSortHp(list, sortOrder);
                    break;
                case eSortCondition.ATTACK:
                    _WorkList = GetSortAttack(list, sortOrder);
                    break;
                case eSortCondition.EVASION:
                    _WorkList = GetSortEvasion(list, sortOrder);
                    break;
                case eSortCondition.ATTACK_MAGIC:
                    _WorkList = GetSortAttackMagic(list, sortOrder);
                    break;
                case eSortCondition.CRITICAL:
                    _WorkList = GetSortCritical(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE:
                    _WorkList = GetSortDefense(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_MAGIC:
                    _WorkList = GetSortDefenseMagic(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_FIRE:
                    _WorkList = GetSortAttributeAttackFire(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_WATER:
                    _WorkList = GetSortAttributeAttackWater(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_WOOD:
                    _WorkList = GetSortAttributeAttackWood(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_GOLD:
                    _WorkList = GetSortAttributeAttackGold(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_SOIL:
                    _WorkList = GetSortAttributeAttackSoil(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_SOLAR:
                    _WorkList = GetSortAttributeAttackSolar(list, sortOrder);
                    break;
                case eSortCondition.ATTRIBUTE_ATTACK_SHADOW:
                    _WorkList = GetSortAttributeAttackShadow(list, sortOrder);
                    break;
                // The DEFENSE_ATTACK values route to the GetSortAttributeDefense helpers, which
                // are named differently from the enum values.
                case eSortCondition.DEFENSE_ATTACK_FIRE:
                    _WorkList = GetSortAttributeDefenseFire(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_WATER:
                    _WorkList = GetSortAttributeDefenseWater(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_WOOD:
                    _WorkList = GetSortAttributeDefenseWood(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_GOLD:
                    _WorkList = GetSortAttributeDefenseGold(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_SOIL:
                    _WorkList = GetSortAttributeDefenseSoil(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_SOLAR:
                    _WorkList = GetSortAttributeDefenseSolar(list, sortOrder);
                    break;
                case eSortCondition.DEFENSE_ATTACK_SHADOW:
                    _WorkList = GetSortAttributeDefenseShadow(list, sortOrder);
                    break;
            }
            // No fallback ordering is applied here, so an unmatched condition yields null rather
            // than the unsorted list.
            return _WorkList;
            
        }
        /// <summary>
        /// Orders by str. The key selector runs on each element while ToList enumerates. A null
        /// entry inside list therefore throws a NullReferenceException here rather than being
        /// skipped. The null check covers only the list reference itself, and the same holds for
        /// every helper below.
        /// </summary>
        private static List<Models.Card> GetSortGet(List<Models.Card> list, eSortOrder sortOrder)
        {
            // Left null when list is null or when sortOrder is outside the two handled values.
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        // OrderBy is lazy, and ToList forces the sort now so the caller gets a
                        // finished list.
                        _WorkList = list.OrderBy(value => value.str).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.str).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by cardName using the default comparer for that field's type. Cards with the same
        /// cardName keep the order they had in list.
        /// </summary>
        private static List<Models.Card> GetSortSyllabary(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.cardName).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.cardName).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by level. For example, levels 5, 3, 5 ascending give 3, 5, 5, and descending
        /// gives 5, 5, 3. In both cases the two level-5 cards stay in their original relative order
        /// rather than being reversed.
        /// </summary>
        private static List<Models.Card> GetSortLevel(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.level).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.level).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by jobId, so cards with the same jobId end up adjacent, in the order list had
        /// them.
        /// </summary>
        private static List<Models.Card> GetSortClass(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.jobId).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.jobId).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by trustLevel. An empty list is not null, so it passes the guard and yields a new
        /// empty list rather than null.
        /// </summary>
        private static List<Models.Card> GetSortDear(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.trustLevel).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.trustLevel).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by generation. The sort runs at once through ToList, so later additions to or
        /// removals from list do not change the returned list.
        /// </summary>
        private static List<Models.Card> GetSortGeneration(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.generation).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.generation).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by maxSoul. For example, maxSoul values 10, 30, 20 give 10, 20, 30 ascending and
        /// 30, 20, 10 descending.
        /// </summary>
        private static List<Models.Card> GetSortMaxSoul(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.maxSoul).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.maxSoul).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by tribe. Each call does an n log n sort and allocates one new list, so repeated
        /// sorting of a large list costs that much every time.
        /// </summary>
        private static List<Models.Card> GetSortType(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.tribe).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.tribe).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by soul. The MAX_SOUL helper orders by maxSoul instead, so the two conditions
        /// never share a key.
        /// </summary>
        private static List<Models.Card> GetSortRemainSoul(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.soul).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.soul).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by maxHp, the only HP-related key this class reads. For example, maxHp 100, 80,
        /// 100 descending gives 100, 100, 80, with the two 100s in input order.
        /// </summary>
        private static List<Models.Card> GetSortHp(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.maxHp).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.maxHp).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by attack. A sortOrder outside ASCENDING and DESCENDING falls through the switch,
        /// so the method returns null even for a non-null list.
        /// </summary>
        private static List<Models.Card> GetSortAttack(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attack).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attack).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by evasion. A single card gives a new one-element list, and no cards give a new
        /// empty list.
        /// </summary>
        private static List<Models.Card> GetSortEvasion(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.evasion).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.evasion).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by mattack, the key ATTACK_MAGIC selects. ATTACK on its own uses attack.
        /// </summary>
        private static List<Models.Card> GetSortAttackMagic(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.mattack).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.mattack).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by critical. Cards with equal critical keep the incoming order, so an earlier
        /// sort on another key survives as the tiebreak.
        /// </summary>
        private static List<Models.Card> GetSortCritical(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.critical).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.critical).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by defense. For example, defense 7, 2, 9 becomes 2, 7, 9 ascending and 9, 7, 2
        /// descending.
        /// </summary>
        private static List<Models.Card> GetSortDefense(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defense).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defense).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by mdefense, the key DEFENSE_MAGIC selects. DEFENSE on its own uses defense.
        /// </summary>
        private static List<Models.Card> GetSortDefenseMagic(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.mdefense).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.mdefense).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by attackFire. The seven attribute-attack helpers from here on differ only in the
        /// field they read.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackFire(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackFire).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackFire).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Orders by attackWater, reached from ATTRIBUTE_ATTACK_WATER.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackWater(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackWater).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackWater).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from ATTRIBUTE_ATTACK_WOOD but orders by attackWind. To change which field WOOD
        /// sorts on, edit this helper, not the enum.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackWood(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackWind).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackWind).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from ATTRIBUTE_ATTACK_GOLD and orders by attackThunder.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackGold(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackThunder).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackThunder).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from ATTRIBUTE_ATTACK_SOIL and orders by attackEarth.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackSoil(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackEarth).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackEarth).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from ATTRIBUTE_ATTACK_SOLAR and orders by attackHoly.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackSolar(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackHoly).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackHoly).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from ATTRIBUTE_ATTACK_SHADOW and orders by attackDark. This is the last of the
        /// attack-attribute helpers.
        /// </summary>
        private static List<Models.Card> GetSortAttributeAttackShadow(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.attackDark).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.attackDark).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_FIRE and orders by defenseFire. The seven defense helpers
        /// mirror the attack ones field for field.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseFire(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseFire).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseFire).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_WATER and orders by defenseWater.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseWater(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseWater).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseWater).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_WOOD and orders by defenseWind, matching the way the attack
        /// side maps WOOD to attackWind.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseWood(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseWind).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseWind).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_GOLD and orders by defenseThunder.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseGold(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseThunder).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseThunder).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_SOIL and orders by defenseEarth.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseSoil(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseEarth).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseEarth).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_SOLAR and orders by defenseHoly.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseSolar(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseHoly).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseHoly).ToList();
                        break;
                }
            }
            return _WorkList;
        }
        /// <summary>
        /// Reached from DEFENSE_ATTACK_SHADOW and orders by defenseDark. Any new eSortCondition
        /// value needs its own helper like this one plus a case in GetCardSortList, or it returns
        /// null.
        /// </summary>
        private static List<Models.Card> GetSortAttributeDefenseShadow(List<Models.Card> list, eSortOrder sortOrder)
        {
            List<Models.Card> _WorkList = null;
            if (list != null)
            {
                switch (sortOrder)
                {
                    case eSortOrder.ASCENDING:
                        _WorkList = list.OrderBy(value => value.defenseDark).ToList();

                        break;
                    case eSortOrder.DESCENDING:
                        _WorkList = list.OrderByDescending(value => value.defenseDark).ToList();
                        break;
                }
            }
            // Null here means either a null input list or an unhandled sortOrder. Callers cannot
            // tell the two apart from the result.
            return _WorkList;
        }
    }
}
