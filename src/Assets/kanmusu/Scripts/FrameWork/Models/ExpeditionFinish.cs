/*
 * Holds the result of a finished expedition, read once from a server dictionary in the
 * constructor. Scalar fields are read directly, and each optional section (base and bonus
 * resources, item prizes, a dropped card, a user-level change, card growth entries) is fetched
 * with GetObject and passed to its own model's constructor only when present. Absent sections stay
 * null, except the prize and growth lists, which are always created, possibly empty, once the
 * dictionary is non-null. Constants names result ids 1 to 3.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class ExpeditionFinish
    {
        public string expeditionId;
        public string expeditionName;
        public int deckIndex;
        public int resultId;
        public long questId;
        public long playerExp;
        public long cardExp;

        /// <summary>
        /// 基本報酬
        /// </summary>
        public Resource prizeResource;

        /// <summary>
        /// ボーナス報酬
        /// </summary>
        public Resource bonusResource;

        /// <summary>
        /// アイテム報酬
        /// </summary>
        public List<Prize> getPrizes;
        /// <summary>
        /// Typed as QuestFinish.UserLevel, which is a separate type from the UserLevel class nested
        /// in this class.
        /// </summary>
        public QuestFinish.UserLevel userLevel;
        public DropCard dropCard;

        /// <summary>
        /// 艦娘の成長通知先リスト
        /// </summary>
        public List<GrowthCard> growthCardList;

        public ExpeditionFinish(JsonDictionary jsonDictionary)
        {
            // With a null dictionary every field keeps its default, so this is the only case in
            // which getPrizes and growthCardList are null.
            if (jsonDictionary == null) return;

            // The id is kept as a string, and its default is the text "0", not an empty string.
            expeditionId = jsonDictionary.GetValue("expedition_id", "0");
            expeditionName = jsonDictionary.GetValue("expedition_name", string.Empty);
            // The long from GetValue is narrowed with an explicit cast, which in the default
            // unchecked context drops the high bits instead of throwing; resultId is narrowed the
            // same way.
            deckIndex = (int)jsonDictionary.GetValue("deck_index", 0L);
            resultId = (int)jsonDictionary.GetValue("result_id", 0L);
            playerExp = jsonDictionary.GetValue("player_exp", 0L);
            cardExp = jsonDictionary.GetValue("card_exp", 0L);

            /// 基本報酬(リソース)
            var prizeResourceObj = jsonDictionary.GetObject("prize_resource");
            if (prizeResourceObj != null)
            {
                // Left null when prize_resource is absent, and bonusResource is left null the same
                // way.
                prizeResource = new Resource(prizeResourceObj.dictionary);
            }

            /// ボーナス報酬(リソース)
            var bonusResourceObj = jsonDictionary.GetObject("bonus_resource");
            if (bonusResourceObj != null)
            {
                bonusResource = new Resource(bonusResourceObj.dictionary);
            }

            /// 報酬リスト
            getPrizes = new List<Prize>();
            // Each element of prize_item becomes a Prize in array order; when the key is missing
            // the list stays empty.
            var prizeItemObj = jsonDictionary.GetObject("prize_item");
            if (prizeItemObj != null)
            {
                prizeItemObj.collection.ForEach((JsonObject i) =>
                {
                    var prize = new Prize(i.dictionary);
                    getPrizes.Add(prize);
                });
            }

            /// 出会い
            var dropCardObj = jsonDictionary.GetObject("drop_card");
            // dropCard stays null when no card was found.
            if (dropCardObj != null)
            {
                dropCard = new DropCard(dropCardObj.dictionary);
            }

            /// ユーザーレベル
            var ulObj = jsonDictionary.GetObject("user_level");
            if (ulObj != null)
            {
                // The user level section is parsed by QuestFinish's model.
                userLevel = new QuestFinish.UserLevel(ulObj.dictionary);
            }

            /// 艦娘の成長通知先リスト
            growthCardList = new List<GrowthCard>();
            // Growth entries follow the same pattern as prizes: the list is always created and is
            // filled in array order.
            var growthCardsObj = jsonDictionary.GetObject("growth_cards");
            if (growthCardsObj != null)
            {
                growthCardsObj.collection.ForEach((JsonObject i) =>
                {
                    growthCardList.Add(new GrowthCard(i.dictionary));
                });
            }
        }

        /// <summary>
        /// Four numbered resource amounts, each 0 when its key is missing or the dictionary is
        /// null.
        /// </summary>
        public class Resource
        {
            public long resource1;
            public long resource2;
            public long resource3;
            public long resource4;

            public Resource(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                resource1 = jsonDictionary.GetValue("resource_1", 0L);
                resource2 = jsonDictionary.GetValue("resource_2", 0L);
                resource3 = jsonDictionary.GetValue("resource_3", 0L);
                resource4 = jsonDictionary.GetValue("resource_4", 0L);
            }
        }

        public class UserLevel
        {
            public int diffUserLevel;
            public bool isResourceLimit;

            public UserLevel(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                // diff_user_level is narrowed to int, and is_resource_limit is read as a bool with
                // false as its default.
                diffUserLevel = (int)jsonDictionary.GetValue("diff_user_level", 0L);
                isResourceLimit = jsonDictionary.GetValue("is_resource_limit", false);
            }
        }

        public class Prize
        {
            public long itemId;
            public string itemName;
            public long iconId;
            public long quantity;

            public Prize(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                itemId = jsonDictionary.GetValue("item_id", 0L);
                itemName = jsonDictionary.GetValue("item_name", string.Empty);
                iconId = jsonDictionary.GetValue("icon_id", 0L);
                // The count comes from the item_quantity key, not a plain quantity key.
                quantity = jsonDictionary.GetValue("item_quantity", 0L);
            }
        }

        /// <summary>
        /// Names the three resultId values, rising from failure (1) to great success (3).
        /// </summary>
        public static class Constants
        {
            public const int ExpeditionResultFailure = 1;
            public const int ExpeditionResultSuccess = 2;
            public const int ExpeditionResultGreatSuccess = 3;
        }
    }
}
