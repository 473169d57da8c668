/*
 * Sorts strategy lists for the strategy sort/filter bar. GetStrategySortList picks the sort key
 * for the chosen condition, which here is only strategyId. GetSort then orders by that key,
 * ascending or descending, into a new list.
 */
using Quavibex.Models;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
    public class SortStrategy
    {
        public enum eConditionType
        {
            TypeBase
        }

        public enum eOrderType
        {
            TypeAscending,
            TypeDescending
        }

        /// <summary>
        /// Indexed by eConditionType, so its entries must stay in the enum's order.
        /// </summary>
        public static readonly string[] NameList = { "種類" };

        public static List<Strategy> GetStrategySortList(List<Strategy> list, eConditionType conditionType, eOrderType orderType)
        {
            if (list == null)
            {
                // A null list yields null rather than an empty list.
                return null;
            }
            switch (conditionType)
            {
                case eConditionType.TypeBase:
                    return GetSort(list, orderType,
                        i => i.strategyId);
            }

            // Reached only for a condition value outside the enum, and returns the input list
            // itself, unsorted.
            return list;
        }

        private static List<TClass> GetSort<TClass, TOrder>(List<TClass> list, eOrderType orderType, System.Func<TClass, TOrder> sortFunc)
        {
            switch (orderType)
            {
                case eOrderType.TypeAscending:
                    // OrderBy is stable, so strategies with equal ids keep their input order; the
                    // result is a new list.
                    return list.OrderBy(sortFunc).ToList();

                case eOrderType.TypeDescending:
                    return list.OrderByDescending(sortFunc).ToList();
            }

            return list;
        }
    }
}
