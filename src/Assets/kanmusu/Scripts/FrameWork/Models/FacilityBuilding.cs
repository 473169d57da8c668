/*
 * Models one facility of the player's base: an id plus six optional sections (current state,
 * next-level requirements, assigned cards, guard cards, strategy data, pavilion data). Each
 * section is built by its nested class only when the server dictionary contains it. Initialize
 * fills all the sections, while UpdateStrategy later replaces just the strategy section. CopyData
 * and the copy constructor share every section with another instance, which is how the garden,
 * smithy and pavilion subclasses take over a building that has already been parsed. Constants
 * gathers the numeric codes for skips, purchases, beds, equipment slots and room states.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class FacilityBuilding : Model
    {
        public string buildingId;
        /// <summary>
        /// All six sections start null and stay null when their key is absent, so each must be
        /// checked before use.
        /// </summary>
        public Current current = null;
        public Next next = null;
        public Assign assign = null;
        public Guard guard = null;
        public StrategyData strategyData = null;
        public PavilionData pavilionData = null;

        public FacilityBuilding(JsonDictionary raw) : base(raw)
        {
        }

        /// <summary>
        /// Takes no dictionary: it implicitly calls Model's parameterless constructor and then
        /// copies the fields of an existing building through CopyData.
        /// </summary>
        public FacilityBuilding(FacilityBuilding building)
        {
            CopyData(building);
        }

        protected override void Initialize(JsonDictionary raw)
        {
            buildingId = raw.GetValue("building_id", string.Empty);
            // The GetObject result is cast to JsonDictionary; the nested constructors have no null
            // checks, so the null test before each one is required.
            var currentRaw = (JsonDictionary)raw.GetObject("current");
            if (currentRaw != null)
            {
                current = new Current(currentRaw);
            }
            var nextRaw = (JsonDictionary)raw.GetObject("next");
            if (nextRaw != null)
            {
                next = new Next(nextRaw);
            }
            var assignRaw = (JsonDictionary)raw.GetObject("assign");
            if (assignRaw != null)
            {
                assign = new Assign(assignRaw);
            }
            var guardRaw = (JsonDictionary)raw.GetObject("guard");
            if (guardRaw != null)
            {
                guard = new Guard(guardRaw);
            }
            var strategyRaw = (JsonDictionary)raw.GetObject("strategy_data");
            if (strategyRaw != null)
            {
                strategyData = new StrategyData(strategyRaw);
            }
            var pavilionRaw = (JsonDictionary)raw.GetObject("pavilion_data");
            if (pavilionRaw != null)
            {
                pavilionData = new PavilionData(pavilionRaw);
            }
        }

        /// <summary>
        /// Replaces only strategyData, and only when strategy_data is present; otherwise the old
        /// data stays. raw itself must be non-null, and no other section is touched.
        /// </summary>
        public void UpdateStrategy(JsonDictionary raw)
        {
            var strategyRaw = (JsonDictionary)raw.GetObject("strategy_data");
            if (strategyRaw != null)
            {
                strategyData = new StrategyData(strategyRaw);
            }
        }

        /// <summary>
        /// Assigns references, not copies, so both instances then point to the same Current, Next
        /// and other section objects, and a change made through one shows in the other. building
        /// must be non-null.
        /// </summary>
        public void CopyData(FacilityBuilding building)
        {
            buildingId = building.buildingId;
            current = building.current;
            next = building.next;
            assign = building.assign;
            guard = building.guard;
            strategyData = building.strategyData;
            pavilionData = building.pavilionData;
        }

        /// <summary>
        /// Levels, timers and texts for the facility's present state; it has no null check, so raw
        /// must be non-null.
        /// </summary>
        public class Current
        {
            public int level;
            public string state;
            public string needTime;
            public string restTime;
            public int skipMagic;
            public int maxLevel;
            public string name;
            public string description;
            public string descriptionLvup;
            public string abilityText;
            public string abilityText2;
            public int assignCapacity;
            public int guardCapacity;
            public int strategyPointIfLevelupCompleted;
            public int fullSpecFlg;

            public DateTime completeAt;

            public Current(JsonDictionary raw)
            {
                level = (int)raw.GetValue("level", 0L);
                // state is kept as a string with a default of "0", and the two timer fields are
                // also strings.
                state = raw.GetValue("state", "0");
                needTime = raw.GetValue("need_time", string.Empty);
                restTime = raw.GetValue("rest_time", string.Empty);
                skipMagic = (int)raw.GetValue("skip_magic", 0L);
                // maxLevel defaults to 1, not 0, when max_level is missing.
                maxLevel = (int)raw.GetValue("max_level", 1L);

                name = raw.GetValue("name", string.Empty);
                description = raw.GetValue("description", string.Empty);
                descriptionLvup = raw.GetValue("description_lvup", string.Empty);

                abilityText = raw.GetValue("ability_text", string.Empty);
                abilityText2 = raw.GetValue("ability_text_2", string.Empty);

                assignCapacity = (int)raw.GetValue("assign_capacity", 0L);
                guardCapacity = (int)raw.GetValue("guard_capacity", 0L);
                strategyPointIfLevelupCompleted = (int)raw.GetValue("strategy_point_if_levelup_completed", 0L);
                fullSpecFlg = (int)raw.GetValue("full_spec_flg", 0L);

                // A missing complete_at becomes the clock time at parsing, so a building without a
                // timestamp reads as due at once. A present value goes through DateTime.Parse with
                // the current culture, which throws FormatException on text it cannot read.
                var completeAtRaw = raw.GetValue("complete_at", (string)null);
                if (completeAtRaw == null)
                {
                    completeAt = DateTime.Now;
                }
                else
                {
                    completeAt = DateTime.Parse(completeAtRaw);
                }
            }
        }

        public class Next
        {
            public int level;
            public int needCompanyLevel;
            public long needMoney;
            public int needResource1;
            public int needResource2;
            public int needResource3;
            public int needResource4;
            public string needMaterialId;
            public string needMaterialName;
            public int materialQuantity;
            public int materialOwned;
            public string materialIconId;
            public string needTime;
            public string ability;

            public Next(JsonDictionary raw)
            {
                level = (int)raw.GetValue("level", 0L);
                needCompanyLevel = (int)raw.GetValue("need_company_level", 0L);
                needMoney = raw.GetValue("need_money", 0L);
                needResource1 = (int)raw.GetValue("need_resource_1", 0L);
                needResource2 = (int)raw.GetValue("need_resource_2", 0L);
                needResource3 = (int)raw.GetValue("need_resource_3", 0L);
                needResource4 = (int)raw.GetValue("need_resource_4", 0L);

                // The material id, name and icon default to the text "0" rather than to empty.
                needMaterialId = raw.GetValue("need_material_id", "0");
                needMaterialName = raw.GetValue("need_material_name", "0");
                materialQuantity = (int)raw.GetValue("material_quantity", 0L);
                materialOwned = (int)raw.GetValue("material_owned", 0L);
                materialIconId = raw.GetValue("material_icon_id", "0");

                needTime = raw.GetValue("need_time", string.Empty);
                ability = raw.GetValue("ability", string.Empty);
            }
        }

        public class Assign
        {
            public List<Card> assignCards;
            public string ability;
            public int assignCapacity;
            public int needMagicNextAssignCapacity;

            /// <summary>
            /// Builds assignCards from assign_cards in array order; the list is never null, but raw
            /// must be non-null.
            /// </summary>
            public Assign(JsonDictionary raw)
            {
                assignCards = new List<Card>();
                var arrayJson = (JsonCollection)raw.GetObject("assign_cards");
                if (arrayJson != null)
                {
                    arrayJson.ForEach((JsonObject i) =>
                    {
                        var card = new Card((JsonDictionary)i);
                        assignCards.Add(card);
                    });
                }

                ability = raw.GetValue("ability", string.Empty);
                // Both the capacity and the magic cost of the next capacity step default to 1
                // rather than 0.
                assignCapacity = (int)raw.GetValue("assign_capacity", 1L);
                needMagicNextAssignCapacity = (int)raw.GetValue("need_magic_next_assign_capacity", 1L);
            }
        }

        public class Guard
        {
            public List<Card> guardCards;
            public string ability;

            /// <summary>
            /// Follows the same pattern as Assign, for guard_cards, and has no capacity fields.
            /// </summary>
            public Guard(JsonDictionary raw)
            {
                guardCards = new List<Card>();
                var arrayJson = (JsonCollection)raw.GetObject("guard_cards");
                if (arrayJson != null)
                {
                    arrayJson.ForEach((JsonObject i) =>
                    {
                        var card = new Card((JsonDictionary)i);
                        guardCards.Add(card);
                    });
                }
                ability = raw.GetValue("ability", string.Empty);
            }
        }

        public class StrategyData
        {
            public int strategyPoint;
            public int maxExpandableCardCapacity;
            public int maxExpandableCardTimes;
            public int nowExpandedCardCapacity;
            public int nowExpandedCardTimes;
            public int needMagicExpandCard;
            public int updateCardCapacity;
            public int maxExpandableDeckCapacity;
            public int maxExpandableDeckTimes;
            public int nowExpandedDeckCapacity;
            public int nowExpandedDeckTimes;
            public int needMagicExpandDeck;
            public int updateDeckCapacity;

            /// <summary>
            /// Cards and decks carry parallel sets of values: the maximum and current expanded
            /// capacity, the maximum and current number of expansions, the magic cost and the
            /// update capacity. All of them default to 0.
            /// </summary>
            public StrategyData(JsonDictionary raw)
            {
                strategyPoint = (int)raw.GetValue("strategy_point", 0L);
                maxExpandableCardCapacity = (int)raw.GetValue("max_expandable_card_capacity", 0L);
                maxExpandableCardTimes = (int)raw.GetValue("max_expandable_card_times", 0L);
                nowExpandedCardCapacity = (int)raw.GetValue("now_expanded_card_capacity", 0L);
                nowExpandedCardTimes = (int)raw.GetValue("now_expanded_card_times", 0L);
                needMagicExpandCard = (int)raw.GetValue("need_magic_expand_card", 0L);
                updateCardCapacity = (int)raw.GetValue("update_card_capacity", 0L);
                maxExpandableDeckCapacity = (int)raw.GetValue("max_expandable_deck_capacity", 0L);
                maxExpandableDeckTimes = (int)raw.GetValue("max_expandable_deck_times", 0L);
                nowExpandedDeckCapacity = (int)raw.GetValue("now_expanded_deck_capacity", 0L);
                nowExpandedDeckTimes = (int)raw.GetValue("now_expanded_deck_times", 0L);
                needMagicExpandDeck = (int)raw.GetValue("need_magic_expand_deck", 0L);
                updateDeckCapacity = (int)raw.GetValue("update_deck_capacity", 0L);
            }
        }

        public class PavilionData
        {
            public bool roomCompleted;

            public PavilionData(JsonDictionary raw)
            {
                // Read as a bool, false when room_completed is missing.
                roomCompleted = raw.GetValue("room_completed", false);
            }
        }

        /// <summary>
        /// Uses of Constants inside FacilityBuilding and its subclasses resolve to this class, and
        /// FacilityPavilion and FacilitySmithy still qualify it as FacilityBuilding.Constants. The
        /// bed status values, from -1 for locked through 2 for complete, are what
        /// FacilityPavilion.Room reads to derive its roomStatus.
        /// </summary>
        public new static class Constants
        {
            /// <summary>
            /// Skip types run from 1 to 7, each a distinct code.
            /// </summary>
            public const int SkipTypeLvUp = 1;
            public const int SkipTypeOniwaban = 2;
            public const int SkipTypeGarden = 3;
            public const int SkipTypeSoul = 4;
            public const int SkipTypeEquipment = 5;
            public const int SkipTypeJewel = 6;
            public const int SkipTypeExpedition = 7;

            /// <summary>
            /// Purchase types reuse 1 to 7 as a separate numbering, so a skip type and a purchase
            /// type with the same number are different codes.
            /// </summary>
            public const int PurchaseTypeAssignExpand = 1;
            public const int PurchaseTypeAddNursery = 2;
            public const int PurchaseTypeAddBed = 3;
            public const int PurchaseTypeBedSilver = 4;
            public const int PurchaseTypeBedGold = 5;
            public const int PurchaseTypeStrage = 6;
            public const int PurchaseTypeRepair = 7;

            /// <summary>
            /// 使用不可
            /// </summary>
            public const int StatusBedLock = -1;

            /// <summary>
            /// 空き
            /// </summary>
            public const int StatusBedFree = 0;

            /// <summary>
            /// 休息中
            /// </summary>
            public const int StatusBedRecovery = 1;

            /// <summary>
            /// 休息完了
            /// </summary>
            public const int StatusBedCompletion = 2;

            /// <summary>
            /// Equipment slot codes 0 to 2 match the part values FacilitySmithy uses to sort
            /// recipes.
            /// </summary>
            public const int TypeEquipmentWeapon = 0;
            public const int TypeEquipmentProtector = 1;
            public const int TypeEquipmentAccessory = 2;
            /// <summary>
            /// 3 is the count of the slot codes above, one past the last of them.
            /// </summary>
            public const int TYpeEquipmentMax = 3;

            /// <summary>
            /// 通常ベッドの番号
            /// </summary>
            public const int BedLevelNormal = 1;

            /// <summary>
            /// 銀ベッドの番号
            /// </summary>
            public const int BedLevelSilver = 2;

            /// <summary>
            /// 金ベッド
            /// </summary>
            public const int BedLevelGold = 3;

            /// <summary>
            /// 使用可能
            /// </summary>
            public const int RoomStatusFree = 0;

            /// <summary>
            /// 休息中
            /// </summary>
            public const int RoomStatusRecovery = 1;

            /// <summary>
            /// 休息完了
            /// </summary>
            public const int RoomStatusCompletion = 2;
        }
    }
}
