/*
 * Narrows a list of ExpeditionModel to the expeditions of one difficulty. GetFilter maps the
 * chosen eFilterType to difficulty 1 to 4 and OnFilter copies matching items into a new list in
 * source order; NameList holds one label per enum value at the same index.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;


namespace Quavibex {
    public class FilterExpedition
    {
        public static readonly string[] NameList = {
            "絞り込みなし",
            "難易度：易",
            "難易度：普",
            "難易度：難",
            "難易度：極",
        };

        public static List<ExpeditionModel> GetFilter(List<ExpeditionModel> list, eFilterType type) {
            // Starts empty so that an unlisted eFilterType value skips every case and returns an
            // empty list, never null.
            List<ExpeditionModel> res = new List<ExpeditionModel>();

            switch (type) {                         // 対象とする遠征の絞り込み分岐
                case eFilterType.TypeNone:          // なし
                    res = list.ToList();
                    break;
                case eFilterType.TypeEasy:          // 易
                    // Difficulty numbers equal the enum values, so TypeEasy (1) asks for
                    // difficulty 1 and TypeVery (4) for 4.
                    res = OnFilter(list, 1);
                    break;
                case eFilterType.TypeNormal:        // 普
                    res = OnFilter(list, 2);
                    break;
                case eFilterType.TypeDifficult:     // 難
                    res = OnFilter(list, 3);
                    break;
                case eFilterType.TypeVery:          // 極
                    res = OnFilter(list, 4);
                    break;
            }
            return res;
        }


        /// <summary>
        /// 指定の難易度で遠征一覧を絞り込みます
        /// </summary>
        static List<ExpeditionModel> OnFilter(List<ExpeditionModel> list, int difficulty) {
            List<ExpeditionModel> res = new List<ExpeditionModel>();

            foreach (ExpeditionModel item in list) {
                // Only exact matches pass; an expedition with difficulty 0 or above 4 shows up
                // only under TypeNone.
                if (item.difficulty != difficulty) { continue; }
                res.Add(item);
            }
            return res;
        }


        public enum eFilterType {
            // 絞込み条件（システム）
            TypeNone = 0,           // なし
            TypeEasy,               // 易
            TypeNormal,             // 普
            TypeDifficult,          // 難
            TypeVery,               // 極
        }
    } 
}
