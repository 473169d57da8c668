/*
 * Narrows a list of Card objects to those meeting one chosen condition, such as deck membership,
 * soul and location, lock flag, equipment, generation, tribe or job id. GetFilterCard maps each
 * eFilterType value to a predicate and passes it to GetFilter, which collects the matches into a
 * new list in source order. NameList gives one display label per eFilterType value, at the same
 * index as that value. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quavibex.Models;


namespace Quavibex {
    public class FilterCard
    {
        /// <summary>
        /// 28 labels: entry i names eFilterType value i, from TypeNone at 0 to Job_108 at 27, so
        /// the two must be edited together.
        /// </summary>
        public static readonly string[] NameList = {
            "絞り込みなし",
            "編成中",
            "編成可能",
            "転身可能",
            "基本職",
            "上級職",
            "施錠あり",
            "施錠なし",
            "装備あり",
            "装備なし",
            "配属可能",
            "配属不可能",
            "指名可能",
            "指名不可能",
            "戦闘不能",
            "桜代",
            "双代",
            "神",
            "人",
            "妖",
            "剣士",
            "鬼人",
            "侍",
            "天将",
            "楽士",
            "巫覡",
            "星詠み",
            "忍",
        };

        /// <summary>
        /// カードリストを各指定条件（フィルター）で絞り込みます
        /// </summary>
        public static List<Card> GetFilterCard(List<Card> cardList, eFilterType type) {
            // Several cases share conditions, so one card can match many filters: a card with soul
            // 3 at location 0 passes TypeFormation, TypeAssignment and TypeAppoint, while the same
            // card at location 1 passes only TypeFormation.
            switch (type) {
                case eFilterType.TypeNone:          // 絞り込みなし
                    // Hands back the caller's own list rather than a copy, unlike the filtering
                    // cases, so changes to the result also change the input.
                    return cardList;
                case eFilterType.TypeNowDeck:       // 表示中の部隊に編成されているカード
                    // Any deckIndex other than -1 counts, including other negative values.
                    return GetFilter(cardList, card => card.deckIndex != -1);
                case eFilterType.TypeFormation:     // 編成可能カード
                    return GetFilter(cardList, card => 0 < card.soul && (card.location == 0 || card.location == 1));
                case eFilterType.TypeCanPromoto:    // 転身可能カード
                    return GetFilter(cardList, card => card.canPromoto);
                case eFilterType.TypeJobBase:       // 基本職
                    return GetFilter(cardList, card => card.jobRank == 1);
                case eFilterType.TypeJobSenior:     // 上級職
                    // Ranks 2 and 3 both count as senior and rank 1 as base; any other rank
                    // matches neither filter.
                    return GetFilter(cardList, card => card.jobRank == 2 || card.jobRank == 3);
                case eFilterType.TypeLocked:        // 施錠中
                    return GetFilter(cardList, card => card.locked);
                case eFilterType.TypeNoLocked:      // 施錠なし
                    return GetFilter(cardList, card => !card.locked);
                case eFilterType.TypeEquipmnets:    // 装備中のものがある
                    // Decided only by whether equipmentList is non-null, whatever it holds;
                    // TypeNoEquipmnets takes exactly the rest.
                    return GetFilter(cardList, card => card.equipmentList != null);
                case eFilterType.TypeNoEquipmnets:  // 装備中のものがない
                    return GetFilter(cardList, card => card.equipmentList == null);
                case eFilterType.TypeAssignment:    // 配置可能
                    return GetFilter(cardList, card => 0 < card.soul && card.location == 0);
                case eFilterType.TypeNoAssignment:  // 配置不可能
                    // Exact complement of the TypeAssignment test, so every card lands in one of
                    // the pair; TypeAppoint and TypeNoAppoint use the same two tests.
                    return GetFilter(cardList, card => card.soul <= 0 || card.location != 0);
                case eFilterType.TypeAppoint:       // 指名可能
                    return GetFilter(cardList, card => 0 < card.soul && card.location == 0);
                case eFilterType.TypeNoAppoint:     // 指名不可能
                    return GetFilter(cardList, card => card.soul <= 0 || card.location != 0);
                case eFilterType.TypeNoSoul:        // 戦闘不能（全滅中）
                    // Location is ignored here, so a card with soul 0 at location 1 appears under
                    // TypeNoSoul and TypeNoAssignment but not under TypeFormation.
                    return GetFilter(cardList, card => card.soul <= 0);
                case eFilterType.Generation_02:     // 桜代
                    return GetFilter(cardList, card => card.generation == 2);
                case eFilterType.Generation_03:     // 双代
                    return GetFilter(cardList, card => card.generation == 3);
                case eFilterType.Tribe_01:          // 神
                    return GetFilter(cardList, card => card.tribe == 1);
                case eFilterType.Tribe_02:          // 人
                    return GetFilter(cardList, card => card.tribe == 2);
                case eFilterType.Tribe_03:          // 妖
                    return GetFilter(cardList, card => card.tribe == 3);
                case eFilterType.Job_101:           // 剣士
                    return GetFilter(cardList, card => card.jobId == 101);
                case eFilterType.Job_102:           // 鬼人
                    return GetFilter(cardList, card => card.jobId == 102);
                case eFilterType.Job_103:           // 侍
                    return GetFilter(cardList, card => card.jobId == 103);
                case eFilterType.Job_104:           // 天将
                    return GetFilter(cardList, card => card.jobId == 104);
                case eFilterType.Job_105:           // 楽士
                    return GetFilter(cardList, card => card.jobId == 105);
                case eFilterType.Job_106:           // 巫覡
                    return GetFilter(cardList, card => card.jobId == 106);
                case eFilterType.Job_107:           // 星詠み
                    return GetFilter(cardList, card => card.jobId == 107);
                case eFilterType.Job_108:           // 忍
                    return GetFilter(cardList, card => card.jobId == 108);
                default: // 無効
                    // An integer cast to a value outside the enum reaches this branch and gets the
                    // input list back unchanged, as with TypeNone.
                    return cardList;
            }
        }


        /// <summary>
        /// 指定の条件でカードリストを絞り込みます
        /// </summary>
        static List<Card> GetFilter(List<Card> cardList, Func<Card, bool> filterFunc) {
            // ToList runs the lazy Where query at once, so the result keeps source order and does
            // not follow later changes to cardList; a null cardList makes Where throw
            // ArgumentNullException.
            return cardList.Where(filterFunc).ToList();
        }


        /// <summary>
        /// カードリスト絞込み指定の列挙体
        /// </summary>
        public enum eFilterType {
            // 絞込み条件（システム）
            TypeNone = 0,           // 絞り込みなし
            TypeNowDeck,            // 表示中の部隊に編成されているカード
            TypeFormation,          // 編成可能カード
            TypeCanPromoto,         // 転身可能カード

            // 状態
            TypeJobBase,            // 基本職
            TypeJobSenior,          // 上級職
            TypeLocked,             // 施錠中
            TypeNoLocked,           // 施錠なし
            TypeEquipmnets,         // 装備中のものがある
            TypeNoEquipmnets,       // 装備中のものがない
            TypeAssignment,         // 配置可能
            TypeNoAssignment,       // 配置不可能
            TypeAppoint,            // 指名可能
            TypeNoAppoint,          // 指名不可能
            TypeNoSoul,             // 戦闘不能（全滅中）

            // 種別（世代）
            Generation_02,          // 桜代
            Generation_03,          // 双代

            // 種族
            Tribe_01,               // 神
            Tribe_02,               // 人
            Tribe_03,               // 妖

            // 職種
            Job_101,                // 剣士
            Job_102,                // 鬼人
            Job_103,                // 侍
            Job_104,                // 天将
            Job_105,                // 楽士
            Job_106,                // 巫覡
            Job_107,                // 星詠み
            Job_108,                // 忍
        }
    }
}
