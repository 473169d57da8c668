/*
 * Extends a facility building with the garden's seedbeds and the seeds that can be planted. Both
 * lists stay null until setSeedbeds and setSeeds are called with their arrays, and each call
 * replaces the whole list. Seedbed parses one plot, including its timer and an optional FinishItem
 * for the produce, while Seed describes a plantable item. The copy constructor lets a
 * FacilityBuilding that is already parsed become a garden that shares its sections.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class FacilityGarden : FacilityBuilding
    {
        public List<Seedbed> seedbeds;
        public List<Seed> seeds;

        public FacilityGarden(JsonDictionary raw) : base(raw)
        {       
        }

        public FacilityGarden(FacilityBuilding building) : base(building)
        {       
        }

        /// <summary>
        /// Always leaves a new list, empty when raw is null, so after any call seedbeds is non-null
        /// and earlier entries are dropped.
        /// </summary>
        public void setSeedbeds(JsonCollection raw)
        {
            seedbeds = new List<Seedbed>();
            if (raw != null)
            {
                raw.ForEach((JsonObject i) =>
                {
                    Seedbed seedbed = new Seedbed(i.dictionary);
                    seedbeds.Add(seedbed);
                });
            }
        }

        /// <summary>
        /// Has the same replace-all behaviour as setSeedbeds, for seeds.
        /// </summary>
        public void setSeeds(JsonCollection raw)
        {
            seeds = new List<Seed>();
            if (raw != null)
            {
                raw.ForEach((JsonObject i) =>
                {
                    Seed seed = new Seed(i.dictionary);
                    seeds.Add(seed);
                });
            }
        }

        /// <summary>
        /// 栽培種モデル
        /// </summary>
        public class Seedbed
        {
            public int seedbedNumber;
            public int seedbedState;
            public bool emissionFlg;
            public int workState;
            public string seedItemId;
            public string finishItemId;
            public string imageId;
            public int quantity;
            public string itemName;
            public string iconId;
            public DateTime completeAt;
            public long needTime;
            public int restTime;

            public FinishItem finishItem;

            public Seedbed(JsonDictionary raw)
            {

                // A null row leaves seedbedState at 0 and emissionFlg false, unlike the -1 and
                // true used when those keys are merely missing.
                if (raw == null)
                {
                    return;
                }
                seedbedNumber = (int)raw.GetValue("seedbed_number", 0L);
                seedbedState = (int)raw.GetValue("seedbed_state", -1L);
                // Any non-zero value gives true, and so does a missing key through its default of
                // 1; only an explicit 0 gives false.
                emissionFlg = (int)raw.GetValue("emission_flg", 1L) == 0 ? false : true;
                workState = (int)raw.GetValue("work_state", 0L);
                seedItemId = raw.GetValue("seed_item_id", "0");
                finishItemId = raw.GetValue("finish_item_id", "0");
                imageId = raw.GetValue("image_id", "0");
                // quantity defaults to 1, while needTime defaults to 0.
                quantity = (int)raw.GetValue("quantity", 1L);
                itemName = raw.GetValue("item_name", string.Empty);
                iconId = raw.GetValue("icon_id", "0");
                needTime = raw.GetValue("need_time", 0L);

                // Follows the same timestamp rule as FacilityBuilding.Current: a missing value
                // means now, and a present one is parsed with DateTime.Parse.
                var completeAtRaw = raw.GetValue("complete_at", (string)null);
                if (completeAtRaw == null)
                {
                    completeAt = DateTime.Now;
                }
                else
                {
                    completeAt = DateTime.Parse(completeAtRaw);
                }
                restTime = (int)raw.GetValue("rest_time", 0L);

                // finishItem stays null when finish_item is absent or holds no dictionary; this
                // early return is the last step, so no field is skipped.
                var finishRaw = raw.GetObject("finish_item");
                if (finishRaw == null)
                {
                    return;
                }
                finishItem = finishRaw.dictionary != null ? new FinishItem(finishRaw.dictionary) : null;
            }
        }

        /// <summary>
        /// 栽培品モデル
        /// </summary>
        public class Seed
        {
            public string itemId;
            public string itemName;
            public string description;
            public string iconId;
            public int quantity;
            public long needTime;

            public Seed(JsonDictionary raw)
            {
                // A null row leaves every field at its type's default.
                if (raw == null)
                {
                    return;
                }
                itemId = raw.GetValue("item_id", "0");
                itemName = raw.GetValue("item_name", string.Empty);
                description = raw.GetValue("description", string.Empty);
                iconId = raw.GetValue("icon_id", "0");
                quantity = (int)raw.GetValue("quantity", 0L);
                needTime = raw.GetValue("need_time", 0L);
            }
        }

        /// <summary>
        /// 出荷品モデル
        /// </summary>
        public class FinishItem
        {
            public string itemId;
            public string itemName;
            public string description;
            public string iconId;

            /// <summary>
            /// Has no null check, so raw must be non-null, which the Seedbed caller ensures;
            /// description defaults to "0".
            /// </summary>
            public FinishItem(JsonDictionary raw)
            {
                itemId = raw.GetValue("item_id", "0");
                itemName = raw.GetValue("item_name", string.Empty);
                description = raw.GetValue("description", "0");
                iconId = raw.GetValue("icon_id", "0");
            }
        }
    }
}
