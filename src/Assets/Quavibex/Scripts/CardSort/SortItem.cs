/*
 * Sorts item boxes and ornaments by a chosen condition and direction. Each public method maps the
 * condition to a key field and passes it to GetSort, which returns a new ordered list through
 * LINQ. The enum and NameList are shared with the item sort/filter bar, which stores the condition
 * by its number.
 */
using Quavibex.Models;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
    public class SortItem
    {
        public enum eConditionType
        {
            TypeGet,
            TypePrice,
            TypeQuantity,
            TypeBase
        }

        public enum eOrderType
        {
            TypeAscending,
            TypeDescending
        }

        /// <summary>
        /// Positions match eConditionType, because labels are looked up by the condition's number;
        /// for example, TypeQuantity (2) shows the third name.
        /// </summary>
        public static readonly string[] NameList = { "入手", "売却単価", "所持数", "種類" };

        public static List<ItemBox> GetItemSortList(List<ItemBox> list, eConditionType conditionType, eOrderType orderType)
        {
            // Null input returns null; an empty list sorts to a new empty list.
            if (list == null)
            {
                return null;
            }
            switch (conditionType)
            {
                case eConditionType.TypeGet:
                    return GetSort(list, orderType,
                        i => i.getAt);

                case eConditionType.TypePrice:
                    return GetSort(list, orderType,
                        i => i.price);

                case eConditionType.TypeQuantity:
                    return GetSort(list, orderType,
                        i => i.quantity);

                case eConditionType.TypeBase:
                    return GetSort(list, orderType,
                        i => i.itemId);
            }

            // Reached only for a condition value outside the enum, and returns the input list
            // itself.
            return list;
        }

        /// <summary>
        /// Ornaments have no price case, so TypePrice falls through and returns the same list
        /// instance, unsorted.
        /// </summary>
        public static List<Ornament> PalaceGetSortList(List<Ornament> list, eConditionType conditionType, eOrderType orderType)
        {
            if (list == null)
            {
                return null;
            }
            switch (conditionType)
            {
                case eConditionType.TypeGet:
                    return GetSort(list, orderType,
                        i => i.getAt);

                case eConditionType.TypeQuantity:
                    return GetSort(list, orderType,
                        i => i.quantity);

                case eConditionType.TypeBase:
                    return GetSort(list, orderType,
                        i => i.itemId);
            }

            return list;
        }

        /// <summary>
        /// OrderBy and OrderByDescending are stable, so equal keys keep their input order. For
        /// example, quantities 3, 1, 3 sorted descending give 3, 3, 1, with the two 3s in their
        /// original order. An order value outside the enum returns the input list as it is.
        /// </summary>
        private static List<TClass> GetSort<TClass, TOrder>(List<TClass> list, eOrderType orderType, System.Func<TClass, TOrder> sortFunc)
        {
            switch (orderType)
            {
                case eOrderType.TypeAscending:
                    return list.OrderBy(sortFunc).ToList();

                case eOrderType.TypeDescending:
                    return list.OrderByDescending(sortFunc).ToList();
            }

            return list;
        }
    }
}
