/*
 * Sorts expedition entries by difficulty in either direction, with GetSortList choosing the key
 * and GetSortDifficulty doing the LINQ ordering into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;

namespace Quavibex
{
    public class SortExpedition
    {
        public enum eConditionType
        {
            TypeDifficulty = 0,
        }

        public enum eOrderType
        {
            TypeAscending = 0,
            TypeDescending,
        }

        /// <summary>
        /// 名前リスト
        /// </summary>
        public static readonly string[] NameList = new string[] {
            "難易度",
        };

        /// <summary>
        /// ソートされたリストを取得
        /// </summary>
        /// <param name="list">一覧</param>
        /// <param name="conditionType">条件</param>
        /// <param name="orderType">昇順・降順</param>
        /// <returns>ソートされたリスト</returns>
        public static List<ExpeditionModel> GetSortList(List<ExpeditionModel> list, eConditionType conditionType, eOrderType orderType)
        {
            // Stays empty if conditionType matches no case, so an unknown condition gives an empty
            // list rather than null.
            List<ExpeditionModel> retList = new List<ExpeditionModel>();

            switch (conditionType)
            {
                case eConditionType.TypeDifficulty:
                    retList = GetSortDifficulty(list, orderType);
                    break;
            }

            return (retList);
        }

        /// <summary>
        /// 難易度でソート
        /// </summary>
        /// <param name="list">一覧</param>
        /// <param name="orderType">昇順・降順</param>
        /// <returns>ソートされたリスト</returns>
        private static List<ExpeditionModel> GetSortDifficulty(List<ExpeditionModel> list, eOrderType orderType)
        {
            List<ExpeditionModel> retList = null;

            // A null input list leaves retList null, so GetSortList can return null even though it
            // starts from an empty list; an orderType outside the enum also gives null.
            if (list != null)
            {
                switch (orderType)
                {
                    case eOrderType.TypeAscending:
                        // Stable ordering: entries with equal difficulty keep their input order.
                        retList = list.OrderBy(value => value.difficulty).ToList();
                        break;

                    case eOrderType.TypeDescending:
                        retList = list.OrderByDescending(value => value.difficulty).ToList();
                        break;
                }
            }

            return (retList);
        }
    }
}
