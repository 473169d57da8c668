/*
 * Describes one expedition offered to the player: its cost, duration, area, conditions and two
 * prize tables, one for success and one for great success. Initialize overrides the Model hook
 * that receives the raw dictionary; it reads scalars with defaults and turns three arrays into
 * lists. Each prize row is parsed by SuccessPrize, which accepts a null dictionary.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class ExpeditionModel : Model
    {
        public string expeditionId;
        public string expeditionName;
        public int badge;
        public int difficulty;
        public int tabId;
        public long needMoney;
        public long needTime;
        public string areaName;
        public string mapImage;
        /// <summary>
        /// The field is spelled discription, but it is filled from the description key.
        /// </summary>
        public string discription;
        public List<string> conditions;
        public List<SuccessPrize> greatSuccessPrizes;
        public List<SuccessPrize> successPrizes;

        public ExpeditionModel(JsonDictionary raw) : base(raw)
        {
        }

        protected override void Initialize(JsonDictionary raw)
        {
            // The id and the map image default to the text "0"; the other strings default to
            // empty.
            expeditionId = raw.GetValue("expedition_id", "0");
            expeditionName = raw.GetValue("expedition_name", string.Empty);
            badge = (int)raw.GetValue("badge", 0L);
            difficulty = (int)raw.GetValue("difficulty", 0L);
            tabId = (int)raw.GetValue("tab_id", 0L);
            needMoney = raw.GetValue("need_money", 0L);
            needTime = raw.GetValue("need_time", 0L);
            areaName = raw.GetValue("area_name", string.Empty);
            mapImage = raw.GetValue("map_image", "0");
            discription = raw.GetValue("description", string.Empty);

            conditions = new List<string>();
            var conditionsObj = raw.GetObject("conditions");
            // Each of the three lists is created before its array is read, so it is non-null after
            // Initialize; when the object has no collection, the list stays empty.
            if (conditionsObj.collection != null)
            {
                conditionsObj.collection.ForEach((JsonObject i) =>
                {
                    // Each condition element is cast straight to string.
                    var c = (string)i;
                    conditions.Add(c);
                });
            }

            greatSuccessPrizes = new List<SuccessPrize>();
            var greatSuccessPrizeObj = raw.GetObject("great_success_prize");
            if (greatSuccessPrizeObj.collection != null)
            {
                greatSuccessPrizeObj.collection.ForEach((JsonObject i) =>
                {
                    var p = new SuccessPrize(i.dictionary);
                    greatSuccessPrizes.Add(p);
                });
            }

            successPrizes = new List<SuccessPrize>();
            var successPrizeObj = raw.GetObject("success_prize");
            if (successPrizeObj.collection != null)
            {
                successPrizeObj.collection.ForEach((JsonObject i) =>
                {
                    var p = new SuccessPrize(i.dictionary);
                    successPrizes.Add(p);
                });
            }
        }

        /// <summary>
        /// 成功時報酬モデル
        /// </summary>
        public class SuccessPrize
        {
            /// <summary>
            /// displayOrder is read, but the lists are not sorted by it here; rows keep their array
            /// order.
            /// </summary>
            public int displayOrder;
            public int resourceNumber;
            public string itemId;
            public string iconId;
            public int resourceQuantity;
            public int itemQuantity;
            public string itemName;

            public SuccessPrize(JsonDictionary raw)
            {
                // A null row leaves numbers at 0 and strings null, unlike the "0" defaults used
                // when only a key is missing.
                if (raw == null)
                {
                    return;
                }
                displayOrder = (int)raw.GetValue("display_order", 0L);
                resourceNumber = (int)raw.GetValue("resource_number", 0L);
                itemId = raw.GetValue("item_id", "0");
                iconId = raw.GetValue("icon_id", "0");
                resourceQuantity = (int)raw.GetValue("resource_quantity", 0L);
                itemQuantity = (int)raw.GetValue("item_quantity", 0L);
                // A missing name becomes the text "0", not an empty string.
                itemName = raw.GetValue("item_name", "0");
            }
        }
    }
}
