/*
 * Parses a server response into an age type and a list of shop lineup entries, each entry read
 * from its own dictionary by the nested Lineup constructor. Every value is read with GetValue and
 * a default given beside its key: zero for numbers, an empty string for text.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class Event17010101List
    {
        /// <summary>
        /// Compared against the values in Constants; the 0 default for a missing age_type is the
        /// same value as AgeTypeNone.
        /// </summary>
        public long ageType;
        public List<Lineup> lineupList;

        public Event17010101List(JsonDictionary jsonDictionary)
        {
            // A null dictionary leaves ageType at 0 and lineupList null, so callers must handle a
            // null list as well as an empty one.
            if (jsonDictionary == null) return;

            ageType = jsonDictionary.GetValue("age_type", 0L);
            lineupList = new List<Lineup>();
            // When lineup is absent or null the list stays empty; otherwise entries are added in
            // the order of the JSON array.
            if (jsonDictionary.ContainsKey("lineup")
                && jsonDictionary["lineup"] != null)
            {
                JsonCollection lineup = (JsonCollection)jsonDictionary["lineup"];
                lineup.ForEach((JsonObject prize) =>
                {
                    lineupList.Add(new Lineup((JsonDictionary)prize));
                });
            }
        }

        public class Lineup
        {
            public string magicShopId;
            public long quantity;
            public long price;
            public string name;
            public string description;
            public string dmmImageUrl;
            public string skuId;
            public long buyLimit;
            public long soldOutFlg;
            public string product_id;

            public Lineup(JsonDictionary jsonDictionary)
            {
                // As in the outer constructor, a null dictionary leaves every string null rather
                // than empty and every number 0.
                if (jsonDictionary == null) return;

                magicShopId = jsonDictionary.GetValue("magic_shop_id", string.Empty);
                quantity = jsonDictionary.GetValue("quantity", 0L);
                price = jsonDictionary.GetValue("price", 0L);
                name = jsonDictionary.GetValue("name", string.Empty);
                description = jsonDictionary.GetValue("description", string.Empty);
                dmmImageUrl = jsonDictionary.GetValue("dmm_image_url", string.Empty);
                skuId = jsonDictionary.GetValue("sku_id", string.Empty);
                buyLimit = jsonDictionary.GetValue("buy_limit", 0L);
                // Kept as the raw long flag, not converted to a bool.
                soldOutFlg = jsonDictionary.GetValue("sold_out_flg", 0L);
                product_id = jsonDictionary.GetValue("product_id", string.Empty);
            }
        }

        public static class Constants
        {
            /// <summary>
            /// どちらでもない
            /// </summary>
            public const long AgeTypeNone = 0;

            /// <summary>
            /// 20歳未満
            /// </summary>
            public const long AgeTypeBelow = 1;

            /// <summary>
            /// 20歳以上
            /// </summary>
            public const long AgeTypeAbove = 2;
        }
    }
}
