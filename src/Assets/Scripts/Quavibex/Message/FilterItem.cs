/*
 * Narrows item and ornament lists to the entries that match a chosen filter. GetFilterItem maps
 * each eFilterType to a predicate on ItemBox.subCategory codes, and PalaceGetFilterList maps the
 * placement types to predicates on Ornament.objectType and Ornament.type. Both pass the predicate
 * to GetFilter, which builds the result list. No state is kept between calls, and the input list
 * is never modified. NameList supplies one label per filter type.
 */
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;

namespace Quavibex
{
    public class FilterItem
    {
        /// <summary>
        /// Subcategory codes compared with ItemBox.subCategory. The codes from 3301 to 3501 must
        /// stay inside that numeric range, because SupplyEtc selects them by range rather than by
        /// listing each one.
        /// </summary>
        public static class Constants
        {
            public const long SubCategoryBaikyaku           = 1001;   // 売却素材
            public const long SubCategoryRenkin             = 1101;   // 錬金素材
            public const long SubCategoryRensei             = 1201;   // 錬成素材
            public const long SubCategoryKokuin             = 1301;   // 刻印素材
            public const long SubCategoryFacility           = 1401;   // 施設
            public const long SubCategorySeisei             = 1501;   // 生成
            public const long SubCategoryGift               = 1601;   // 贈収  
            public const long SubCategoryTenshin            = 1701;   // 陰陽転身素材 
            public const long SubCategoryInko               = 3001;   // 陰昆
            public const long SubCategorySumi               = 3101;   // 炭
            public const long SubCategoryHondenHaikei       = 3201;   // 本殿の背景絵巻
            public const long SubCategoryYashiroHaikei      = 3202;   // 社の背景絵巻   
            public const long SubCategoryHaidenHaikei       = 3203;   // 拝殿の背景絵巻 
            public const long SubCategorySinansho           = 3301;   // 指南書        
            public const long SubCategoryExpBoost           = 3402;   // 経験値ブースト  
            public const long SubCategoryCoinBoost          = 3403;   // コインブースト   
            public const long SubCategoryKaxakun            = 3501;   // 錬金釜        
            public const long SubCategorySechi              = 4001;   // 設置型
            public const long SubCategoryYuka               = 4002;   // 床型
            public const long SubCategoryUe                 = 4003;   // 上置型
            public const long SubCategoryMove               = 4004;   // 移動型
            public const long SubCategoryToumyou            = 5001;   // 灯明
            public const long SubCategoryEtc                = 5002;   // その他
            /// <summary>
            /// OrnamentTypeSechi and OrnamentTypeYuka are compared with Ornament.objectType, while
            /// OrnamentTypeUe and OrnamentTypeMove are compared with Ornament.type.
            /// </summary>
            public const int OrnamentTypeSechi              = 1;      // 設置型
            public const int OrnamentTypeYuka               = 2;      // 床型
            public const int OrnamentTypeUe                 = 3;      // 上置型
            public const int OrnamentTypeMove               = 4;      // 移動型
        }

        /// <summary>
        /// Members run in the same order as NameList, which has one label per member (20 each), so
        /// a member's position picks its label. Adding or reordering members means editing NameList
        /// and both switch statements as well.
        /// </summary>
        public enum eFilterType //絞り込みの増減で要調整
        {
            TypeNone,
            TypeBaikyaku,   // 売却素材
            TypeRenkin,     // 錬金素材
            TypeFacility,   // 施設
            TypeSeisei,     // 生成
            TypeGift,       // 贈物
            TypeTenshin,    // 陰陽転身素材
            TypeKokuin,     // 刻印
            TypeSumi,       // 炭
            TypeInko,       // 陰昆
            TypeHaikeiEmaki,// 背景絵巻
            TypeSechi,      // 設置型
            TypeYuka,       // 床型
            TypeUe,         // 上置型
            TypeMove,       // 移動型
            TypeToumyou,    // 灯明
            TypeEtc,        // その他
            MaterialEtc,
            SupplyRenkin,
            SupplyEtc
        }

        /// <summary>
        /// Several labels repeat, so a label cannot be mapped back to a unique filter type.
        /// </summary>
        public static readonly string[] NameList = new[] { "絞り込みなし", "売却素材", "錬金素材", "施設素材", "生成素材", "贈物", "陰陽転身素材", "刻印", "炭", "印粉", "背景絵巻", "設置型", "床型", "上置型", "移動型", "灯明", "その他", "その他", "錬金道具", "その他" };

        /// <summary>
        /// Returns null for a null list. Every named member has a case that returns a new list,
        /// with TypeNone returning an unfiltered copy. Only a value outside the enum reaches the
        /// final return, which hands back the caller's own list instance.
        /// </summary>
        public static List<ItemBox> GetFilterItem(List<ItemBox> itemList,eFilterType type)
        {
            if (itemList == null) { return null; }
            switch (type)
            {
                case eFilterType.TypeNone:
                {
                    return itemList.ToList();
                }
                case eFilterType.TypeBaikyaku: // 売却素材
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryBaikyaku);
                }
                case eFilterType.TypeRenkin: // 錬金素材
                {
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryRenkin);
                }
                case eFilterType.TypeFacility:// 施設
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryFacility);
                }
                case eFilterType.TypeSeisei:// 生成
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategorySeisei);
                }
                case eFilterType.TypeGift:// 贈物
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryGift);
                }
                case eFilterType.TypeTenshin:// 陰陽転身素材
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryTenshin);
                }
                case eFilterType.TypeKokuin:// 刻印
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryKokuin);
                }
                case eFilterType.TypeSumi:// 炭
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategorySumi);
                }
                case eFilterType.TypeInko:// 印粉
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryInko);
                }
                case eFilterType.TypeHaikeiEmaki: // 背景絵巻
                {   
                    // Codes 3201, 3202 and 3203 are all accepted together under this one filter.
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryHondenHaikei || i.subCategory == Constants.SubCategoryYashiroHaikei || i.subCategory == Constants.SubCategoryHaidenHaikei);
                }
                case eFilterType.TypeSechi:// 設置型
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategorySechi);
                }
                case eFilterType.TypeYuka:// 床型
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryYuka);
                }
                case eFilterType.TypeUe:// 上置型
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryUe);
                }
                case eFilterType.TypeMove:// 移動型
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryMove);
                }
                case eFilterType.TypeToumyou:// 灯明
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryToumyou);
                }
                case eFilterType.TypeEtc:// その他
                {   
                    return GetFilter(itemList, i => i.subCategory == Constants.SubCategoryEtc);
                }
                // Combines two single-code filters: an item with subCategory 1001 or 1401 passes.
                case eFilterType.MaterialEtc:// 素材(売却素材,施設素材)
                {   
                    return GetFilter(itemList, i => (i.subCategory == Constants.SubCategoryBaikyaku 
                        || i.subCategory == Constants.SubCategoryFacility));
                }
                case eFilterType.SupplyRenkin: // 支援錬金
                {   
                    // Gives the same items as TypeInko and TypeSumi combined, that is codes 3001
                    // and 3101.
                    return GetFilter(itemList, i => (i.subCategory == Constants.SubCategoryInko || i.subCategory == Constants.SubCategorySumi));
                }
                case eFilterType.SupplyEtc: // 支援その他
                {   
                    // Inclusive range from 3301 to 3501. It takes 3301, 3402, 3403 and 3501, and
                    // also any unnamed code in between, such as 3401. Codes like 3202 or 3502 fall
                    // outside.
                    return GetFilter(itemList, i => 
                        i.subCategory >= Constants.SubCategorySinansho && 
                        i.subCategory <= Constants.SubCategoryKaxakun);
                }
            }
            return itemList;
        }

        /// <summary>
        /// Only TypeNone and the four placement types have cases here. Any other member, such as
        /// TypeBaikyaku, falls to the final return and yields the caller's list unfiltered and
        /// uncopied. Returns null for a null list.
        /// </summary>
        public static List<Ornament> PalaceGetFilterList(
            List<Ornament> itemList,
            eFilterType type)
        {
            if (itemList == null) { return null; }
            switch (type)
            {
                case eFilterType.TypeNone:
                {
                    return itemList.ToList();
                }
                case eFilterType.TypeSechi:
                {
                    // Placed ornaments have objectType 1 and are split by type: type 1 or 2 counts
                    // as TypeSechi, 3 as TypeUe and 4 as TypeMove. An objectType 1 ornament with
                    // any other type, say 5, matches none of these filters.
                    return GetFilter(itemList, 
                        i => i.objectType == Constants.OrnamentTypeSechi 
                             && (i.type == 1 || i.type == 2));
                }
                case eFilterType.TypeYuka:
                {
                    // Floor ornaments are picked by objectType 2 alone, whatever their type.
                    return GetFilter(itemList, i => i.objectType == Constants.OrnamentTypeYuka);
                }
                case eFilterType.TypeUe:
                {
                    return GetFilter(itemList, 
                        i => i.objectType == Constants.OrnamentTypeSechi 
                             && i.type == Constants.OrnamentTypeUe);
                }
                case eFilterType.TypeMove:
                {
                    return GetFilter(itemList,
                        i => i.objectType == Constants.OrnamentTypeSechi 
                             && i.type == Constants.OrnamentTypeMove);
                }
            }
            return itemList;
        }
        

        /// <summary>
        /// Where keeps the source order, and ToList builds a fresh list holding the same element
        /// references. Reordering or removing items in the result therefore leaves the input list
        /// intact.
        /// </summary>
        private static List<TClass> GetFilter<TClass>(List<TClass> list, System.Func<TClass, bool> filterFunc)
        {
            return list.Where(filterFunc).ToList();
        }
    }
}
