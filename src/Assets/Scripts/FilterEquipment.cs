/*
 * Narrows a list of Equipments to one selected condition: the job id it belongs to, whether
 * cardSeqId links it to a card, or its equipmentLevel. GetFilterList turns each eFilterType value
 * into a predicate, and GetFilter applies it with LINQ, returning a new list in source order. Job
 * ids come from the nested Constants class, and NameList gives one label per eFilterType value at
 * the same index.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;


namespace Quavibex {
    public class FilterEquipment
    {
        /// <summary>
        /// 15 labels; entry i names eFilterType value i, from TypeNone at 0 to Level_03 at 14.
        /// </summary>
        public static readonly string[] NameList = {
            "絞り込みなし",
            "剣士",
            "鬼人",
            "侍",
            "天将",
            "楽士",
            "巫覡",
            "星詠み",
            "忍",
            "装備中",
            "未装備",
            "型なし",
            "壱",
            "弐",
            "参以上",
        };

        /// <summary>
        /// 装備一覧を各指定条件（フィルター）で絞り込みます
        /// </summary>
        public static List<Equipments> GetFilterList(List<Equipments> list, eFilterType type) {
            switch (type) {
                case eFilterType.TypeNone:          // なし
                    // ToList returns a fresh copy even when no filter applies, so callers can
                    // alter the result without touching list.
                    return list.ToList();
                case eFilterType.TypeKenshi:        // 剣士
                    // Compares job_id with the long constants below, 101 to 108, one case per job.
                    return GetFilter( list, i => i.job_id == Constants.JobIdKenshi );
                case eFilterType.TypeKijin:         // 鬼人
                    return GetFilter( list, i => i.job_id == Constants.JobIdKijin );
                case eFilterType.TypeSamurai:       // 侍
                    return GetFilter( list, i => i.job_id == Constants.JobIdSamurai );
                case eFilterType.TypeTensho:        // 天将
                    return GetFilter( list, i => i.job_id == Constants.JobIdTensho );
                case eFilterType.TypeGakushi:       // 楽士
                    return GetFilter( list, i => i.job_id == Constants.JobIdGakushi );
                case eFilterType.TypeMiko:          // 巫覡
                    return GetFilter( list, i => i.job_id == Constants.JobIdMiko );
                case eFilterType.TypeHoshiYomi:     // 星詠み
                    return GetFilter( list, i => i.job_id == Constants.JobIdHoshiYomi );
                case eFilterType.TypeShinobi:       // 忍
                    return GetFilter( list, i => i.job_id == Constants.JobIdShinobi );
                case eFilterType.IsEquipped:        // 装備中
                    // A positive cardSeqId counts as equipped and exactly 0 as not; a negative id
                    // falls into neither list.
                    return GetFilter( list, i => i.cardSeqId > 0 );
                case eFilterType.IsNotEquipped:     // 未装備
                    return GetFilter( list, i => i.cardSeqId == 0 );
                case eFilterType.Level_00:          // 型なし
                    return GetFilter( list, i => i.equipmentLevel == 0 );
                case eFilterType.Level_01:          // 壱
                    return GetFilter( list, i => i.equipmentLevel == 1 );
                case eFilterType.Level_02:          // 弐
                    return GetFilter( list, i => i.equipmentLevel == 2 );
                case eFilterType.Level_03:          // 参以上
                    // Level_03 is open-ended: levels 3, 4 and anything higher all match, while
                    // levels 0 to 2 each match only exactly.
                    return GetFilter( list, i => i.equipmentLevel >= 3 );
                default: // 無効
                    // An unlisted value returns null rather than an empty list, so callers have to
                    // test the result before using it.
                    return null;
            }
        }


        /// <summary>
        /// 指定の条件で装備一覧を絞り込みます
        /// </summary>
        static List<Equipments> GetFilter(List<Equipments> list, System.Func<Equipments, bool> filterFunc) {
            // ToList runs the query at once, so later edits to the source list do not show up in
            // the result.
            return list.Where(filterFunc).ToList();
        }


        /// <summary>
        /// 装備一覧絞込み指定
        /// </summary>
        public static class Constants {
            /// <summary>
            /// Job ids used by the job filters; they are the same numbers FilterCard compares jobId
            /// against.
            /// </summary>
            public const long JobIdKenshi      = 101;   // 剣士
            public const long JobIdKijin       = 102;   // 鬼人
            public const long JobIdSamurai     = 103;   // 侍
            public const long JobIdTensho      = 104;   // 天将
            public const long JobIdGakushi     = 105;   // 楽士
            public const long JobIdMiko        = 106;   // 巫覡
            public const long JobIdHoshiYomi   = 107;   // 星詠み
            public const long JobIdShinobi     = 108;   // 忍
        }


        /// <summary>
        /// 装備一覧絞込みの列挙型
        /// </summary>
        public enum eFilterType {
            // 絞込み条件（システム）
            TypeNone = 0,           // なし
            TypeKenshi,             // 剣士
            TypeKijin,              // 鬼人
            TypeSamurai,            // 侍
            TypeTensho,             // 天将
            TypeGakushi,            // 楽士
            TypeMiko,               // 巫覡
            TypeHoshiYomi,          // 星詠み
            TypeShinobi,            // 忍
            IsEquipped,             // 装備中
            IsNotEquipped,          // 未装備
            Level_00,               // 型なし
            Level_01,               // 壱
            Level_02,               // 弐
            Level_03,               // 参以上
        }
    } 
}
