/*
 * Filters a Strategy list by the numeric band of each strategyId. GetFilterItem dispatches on
 * eFilterType to one helper per band. Each helper parses the string id and keeps ids in a
 * half-open range 100 wide, from 100–199 for cards up to 600–699. Results are new lists, and
 * NameList gives one label per filter type in enum order.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;

namespace Quavibex
{
    public class FilterStrategy
    {
        /// <summary>
        /// Each category value is the lower bound of its band. The helpers below use the same
        /// numbers as literals, so changing a value here alone does not move a band.
        /// </summary>
        public static class Constants
        {
            public const long StrategyCategoryCard          = 100;   // 英傑系
            public const long StrategyCategoryJob           = 200;   // 兵種系
            public const long StrategyCategoryAkuryou       = 300;   // 悪霊系
            public const long StrategyCategoryAttribute     = 400;   // 属性系
            public const long StrategyCategoryIjyou         = 500;   // 異常系
            public const long StrategyCategoryNouryoku      = 600;   // 能力系
        }

        public enum eFilterType //絞り込みの増減で要調整
        {
            TypeNone,
            TypeCard,       // 英傑系
            TypeJob,        // 兵種系
            TypeAkuryou,    // 悪霊系
            TypeAttribute,  // 属性系
            TypeIjyou,      // 異常系
            TypeNouryoku,   // 能力系
        }

        public static readonly string[] NameList = new[] { "絞り込みなし", "英傑系", "兵種系", "悪霊系", "属性系", "異常系", "能力系" };

        /// <summary>
        /// Starts from an empty list, so a value outside the enum returns an empty result rather
        /// than the input. TypeNone returns a copy, and every other member returns the helper's new
        /// list.
        /// </summary>
        public static List<Strategy> GetFilterItem(List<Strategy> list, eFilterType type)
        {
            List<Strategy> retList = new List<Strategy>();
            switch (type)
            {
                case eFilterType.TypeNone:
                {
                    retList = list.ToList();
                }break;
                case eFilterType.TypeCard:
                {
                    retList = FilterCard(list);
                }break;
                case eFilterType.TypeJob:
                {
                    retList = FilterJob(list);
                }break;
                case eFilterType.TypeAkuryou:
                {
                    retList = FilterAkuryou(list);
                }break;
                case eFilterType.TypeAttribute:
                {
                    retList = FilterAttribute(list);
                }break;
                case eFilterType.TypeIjyou:
                {
                    retList = FilterIjyou(list);
                }break;
                case eFilterType.TypeNouryoku:
                {
                    retList = FilterNouryoku(list);
                }break;
            }
            return retList;
        }

        /// <summary>
        /// strategyId is a string parsed as a long on each check, so a non-numeric id throws
        /// FormatException and aborts the whole filter. Example: "150" falls in 100–199 and is
        /// kept, while "200" is excluded here and belongs to FilterJob.
        /// </summary>
        private static List<Strategy> FilterCard(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (100 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 200)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps ids 200–299. The upper bound is exclusive, so 300 goes to FilterAkuryou.
        /// </summary>
        private static List<Strategy> FilterJob(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (200 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 300)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps ids 300–399.
        /// </summary>
        private static List<Strategy> FilterAkuryou(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (300 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 400)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps ids 400–499.
        /// </summary>
        private static List<Strategy> FilterAttribute(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (400 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 500)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps ids 500–599.
        /// </summary>
        private static List<Strategy> FilterIjyou(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (500 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 600)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps ids 600–699. Ids below 100 or of 700 and above match no band and appear only under
        /// TypeNone.
        /// </summary>
        private static List<Strategy> FilterNouryoku(List<Strategy> list)
        {
            List<Strategy> retList = new List<Strategy>();
            foreach (var i in list)
            {
                if (600 <= long.Parse(i.strategyId) && long.Parse(i.strategyId) < 700)
                {
                    retList.Add(i);
                }
            }
            return retList;
        }
    }
}
