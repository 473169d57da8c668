/*
 * Sorts a list of Card models by one of 32 selectable criteria in either direction.
 * GetCardSortList maps the chosen criterion to a key selector over a Card field. GetSort then
 * applies LINQ ordering in the requested direction and copies the result into a new list. NameList
 * and OrderNameList hold Japanese labels that line up by position with eConditionType and
 * eOrderType. No state is kept between calls.
 */
using System.Linq;
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex
{
    public class SortCard
    {
        /// <summary>
        /// Holds 32 labels, one per eConditionType member, in declaration order. Position i here
        /// pairs with the enum value whose integer is i, so reordering either side shifts that
        /// pairing.
        /// </summary>
        public static readonly string[] NameList =
            { "入手", "五十音", "兵種", "世代", "種族", "Lv", "親愛度", "最大魂", "残り魂", "体力", "物攻", "魔攻", "物防", "魔防",
			"回避", "会心", "攻撃属性：火", "攻撃属性：水", "攻撃属性：木", "攻撃属性：金", "攻撃属性：土",
			"攻撃属性：陽", "攻撃属性：陰", "防御耐性火", "防御耐性水", "防御耐性木", "防御耐性金", "防御耐性土",
			"防御耐性陽", "防御耐性陰", "兵種", "部隊" };
        /// <summary>
        /// Two labels matching eOrderType by position: ascending at index 0, descending at index 1.
        /// </summary>
        public static readonly string[] OrderNameList = { "▲昇順", "▼降順" };

        /// <summary>
        /// Members take the implicit values 0 to 31. Inserting or moving one changes every later
        /// value and its NameList pairing.
        /// </summary>
        public enum eConditionType
        {
            TypeGet,
            TypeSyllabary,
            TypeJob,
            TypeGeneration,
            TypeTribe,
            TypeLevel,
            TypeTrust,
            TypeMaxSoul,
            TypeSoul,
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
            TypeId,
            TypeDeck,
        };

        public enum eOrderType
        {
            TypeAscending,
            TypeDescending,
        };

        /// <summary>
        /// カードソート
        /// </summary>
        /// <param name="conditionType">ソート条件種類.</param>
        public static List<Card> GetCardSortList(List<Card> cardList, eConditionType conditionType, eOrderType orderType)
        {

            // A null input yields null rather than an empty list, so callers must check the
            // result.
            if (cardList == null)
                return null;

            // Each case passes its own key selector, and the key type is inferred per case.
            // Numeric fields therefore compare numerically, and strings compare through the
            // default comparer for their type.
            switch (conditionType)
            {
                case eConditionType.TypeGet:
                    return GetSort(cardList, orderType, i => i.cardSeqId);
                case eConditionType.TypeSyllabary:
                    // Names compare with the default string comparer, which follows the current
                    // culture's rules rather than ordinal code points.
                    return GetSort(cardList, orderType, i => i.cardName);
                case eConditionType.TypeJob:
                    return GetSort(cardList, orderType, i => i.jobId);
                case eConditionType.TypeGeneration:
                    return GetSort(cardList, orderType, i => i.generation);
                case eConditionType.TypeTribe:
                    return GetSort(cardList, orderType, i => i.tribe);
                case eConditionType.TypeLevel:
                    return GetSort(cardList, orderType, i => i.level);
                case eConditionType.TypeTrust:
                    return GetSort(cardList, orderType, i => i.trustLevel);
                case eConditionType.TypeSoul:
                    return GetSort(cardList, orderType, i => i.soul);
                case eConditionType.TypeMaxSoul:
                    return GetSort(cardList, orderType, i => i.maxSoul);
                case eConditionType.TypeHp:
                    return GetSort(cardList, orderType, i => i.maxHp);
                case eConditionType.TypeAttack:
                    return GetSort(cardList, orderType, i => i.attack);
                case eConditionType.TypeMattack:
                    return GetSort(cardList, orderType, i => i.mattack);
                case eConditionType.TypeDefence:
                    return GetSort(cardList, orderType, i => i.defense);
                case eConditionType.TypeMdefence:
                    return GetSort(cardList, orderType, i => i.mdefense);
                case eConditionType.TypeEvasion:
                    return GetSort(cardList, orderType, i => i.evasion);
                case eConditionType.TypeCritical:
                    return GetSort(cardList, orderType, i => i.critical);
                case eConditionType.TypeAttackFire:
                    return GetSort(cardList, orderType, i => i.attackFire);
                case eConditionType.TypeAttackWater:
                    return GetSort(cardList, orderType, i => i.attackWater);
                case eConditionType.TypeAttackWind:
                    return GetSort(cardList, orderType, i => i.attackWind);
                case eConditionType.TypeAttackThunder:
                    return GetSort(cardList, orderType, i => i.attackThunder);
                case eConditionType.TypeAttackEarth:
                    return GetSort(cardList, orderType, i => i.attackEarth);
                case eConditionType.TypeAttackHoly:
                    return GetSort(cardList, orderType, i => i.attackHoly);
                case eConditionType.TypeAttackDark:
                    return GetSort(cardList, orderType, i => i.attackDark);
                case eConditionType.TypeDefenceFire:
                    return GetSort(cardList, orderType, i => i.defenseFire);
                case eConditionType.TypeDefenceWater:
                    return GetSort(cardList, orderType, i => i.defenseWater);
                case eConditionType.TypeDefenceWind:
                    return GetSort(cardList, orderType, i => i.defenseWind);
                case eConditionType.TypeDefenceThunder:
                    return GetSort(cardList, orderType, i => i.defenseThunder);
                case eConditionType.TypeDefenceEarth:
                    return GetSort(cardList, orderType, i => i.defenseEarth);
                case eConditionType.TypeDefenceHoly:
                    return GetSort(cardList, orderType, i => i.defenseHoly);
                case eConditionType.TypeDefenceDark:
                    return GetSort(cardList, orderType, i => i.defenseDark);
                case eConditionType.TypeId:
                    return GetSort(cardList, orderType, i => i.cardId);
                case eConditionType.TypeDeck:
                    // The key is deckIndex converted to ulong, so ordering follows the converted
                    // values.
                    return GetSort(cardList, orderType, i => (ulong)i.deckIndex);
            }
            // Reached only for a value outside the listed cases. The input list itself is
            // returned, not a copy, so later edits to the result also change the caller's list.
            return cardList;
        }

        /// <summary>
        /// カード系ソート
        /// </summary>
        private static List<TClass> GetSort<TClass, TOrder>(List<TClass> list, eOrderType orderType,System.Func<TClass,TOrder> sortFunc)
        {
            // OrderBy and OrderByDescending are stable, so equal keys keep their input order in
            // both directions. For example, levels [3a, 1, 3b] give [1, 3a, 3b] ascending and [3a,
            // 3b, 1] descending. ToList builds a new list, and the input list is left unchanged.
            switch (orderType)
            {
            case eOrderType.TypeAscending:
                return list.OrderBy (sortFunc).ToList ();
            case eOrderType.TypeDescending:
                return list.OrderByDescending (sortFunc).ToList ();
            }
            // Reached only for an undefined orderType; the input list is returned unsorted and
            // uncopied.
            return list;
        }
    }
}
