/*
 * Reads the home screen report list and one separate navi report from a JsonDictionary. Initialize
 * always assigns a fresh reports list, which is empty when report_list is absent, and leaves
 * kaakunReport null unless navi is present. Each Report stores its destination as an int, and the
 * Constants class names those values.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class HomeReport : Model
    {
        public List<Report> reports;
        public Report kaakunReport;

        /// <summary>
        /// Only this constructor is declared, so a HomeReport is always built from raw data.
        /// </summary>
        public HomeReport(JsonDictionary raw) : base(raw)
        {
        }

        protected override void Initialize(JsonDictionary raw)
        {
            reports = new List<Report>();
            // Elements of report_list are read through their dictionary property, and reports
            // keeps the collection's order.
            var reportListObject = raw.GetObject("report_list");
            if (reportListObject != null)
            {
                reportListObject.collection.ForEach(i =>
                {
                    var newReport = new Report(i.dictionary);
                    reports.Add(newReport);
                });
            }

            // Assigned before the check, so a missing navi leaves the field null even if it held a
            // report before.
            kaakunReport = null;
            var kaakumObject = raw.GetObject("navi");
            if (kaakumObject != null)
            {
                kaakunReport = new Report(kaakumObject.dictionary);
            }
        }

        public class Report
        {
            public string reportId;
            public string message;
            public int destinationType;

            /// <summary>
            /// Report has no null check, so raw must be non-null. reportId defaults to "0" and
            /// destination defaults to 0.
            /// </summary>
            public Report(JsonDictionary raw)
            {
                reportId = raw.GetValue("report_id", "0");
                message = raw.GetValue("message", string.Empty);
                // The JSON key is destination, and its long value is narrowed to int.
                destinationType = (int)raw.GetValue("destination", 0L);
            }
        }

        /// <summary>
        /// One constant for each destination value from 1 through 41; the value 0 has no constant.
        /// </summary>
        public static class Constants
        {
            // 0:なし,1:adv_facility_list,2:adv_room_list,3:adv_garden_list,4:adv_smithy_list,5:adv_warehouse_menu,6:adv_plan_menu,7:adv_temple_menu,8:gacha_card,9:gacha_card_2,10:gacha_card_3,11:card_collection ,12:card_skill_level_up,13:like_and_dislike,14:gift_select,15:story_list,16:formation_list_3,17:quest_list_all ,18:quest_list_main,19:quest_list_week,20:quest_list_festivaltime,21:expedition_list ,22:lore_list ,23:missionList_0 ,24:missionList_2,25:missionList_3,26:inventory_weapon,27:inventory_guard,28:inventory_accessories,29:inventory_material,30:inventory_fitting,31:inventory_set,32:inventory_others,33:shop_list_0 ,34:shop_others,35:shop_interior,36:shop_background,37:option ,38:mail ,39:socialButton ,40:adv_castle_menu,41:adventureEventData
            public const int TypeDestinationFacility = 1;
            public const int TypeDestinationPavilion = 2;
            public const int TypeDestinationGarden = 3;
            public const int TypeDestinationSmity = 4;
            public const int TypeDestinationStorage = 5;
            public const int TypeDestinationStrategy = 6;
            public const int TypeDestinationWorship = 7;
            public const int TypeDestinationGacha = 8;
            public const int TypeDestinationGachaGeneration1 = 9;
            public const int TypeDestinationGachaGeneration2 = 10;
            public const int TypeDestinationCollectionMain = 11;
            public const int TypeDestinationCardCollection = 12;
            public const int TypeDestinationCardLove = 13;
            public const int TypeDestinationCardGift = 14;
            public const int TypeDestinationScenarioCollection = 15;
            public const int TypeDestinationFormation = 16;
            public const int TypeDestinationAllUnit = 17;
            public const int TypeDestinationQuestMain = 18;
            public const int TypeDestinationQuestWeek = 19;
            public const int TypeDestinationQuestFestival = 20;
            public const int TypeDestinationExpedition = 21;
            public const int TypeDestinationLore = 22;
            public const int TypeDestinationMissionDay = 23;
            public const int TypeDestinationMissionSpecial = 24;
            public const int TypeDestinationMissionSecret = 25;
            public const int TypeDestinationInventoryWeapon = 26;
            public const int TypeDestinationInventoryProtect = 27;
            public const int TypeDestinationInventoryAccessories = 28;
            public const int TypeDestinationInventoryMaterial = 29;
            public const int TypeDestinationInventoryFixtures = 30;
            public const int TypeDestinationInventoryFurniture = 31;
            public const int TypeDestinationInventoryItem = 32;
            public const int TypeDestinationShopResource = 33;
            public const int TypeDestinationShopItem = 34;
            public const int TypeDestinationShopFurniture = 35;
            public const int TypeDestinationShopBackGround = 36;
            public const int TypeDestinationOption = 37;
            public const int TypeDestinationMail = 38;
            public const int TypeDestinationMagic = 39;
            public const int TypeDestinationCastle = 40;
            public const int TypeDestinationEvent = 41;
        }
    }
}
