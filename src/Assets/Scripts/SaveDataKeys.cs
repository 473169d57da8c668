/*
 * Supplies fixed string names for saved settings, screen selections, review prompts and
 * notification switches, grouped by comments into config, bool, int and notification sets. The
 * class only holds names and never reads or writes a value itself. Every value is distinct from
 * all the others, so no two constants can resolve to the same stored entry. Because the fields are
 * const, each string is copied into calling code at compile time, so editing one means those
 * callers must be rebuilt.
 */
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// Static with only const members, so it has no instance and no state to initialize or share.
	/// </summary>
	public static class SaveDataKeys
	{
		//config
		public const string PlatformId = "PlatformId";
		public const string BgmVolume = "BgmVolume";
		public const string SeVolume = "SeVolume";
		public const string VoiceVolume = "VoiceVolume ";
		public const string EnableHomeVoice = "EnableHomeVoice";
		public const string EnableSound = "EnableSound";
		public const string EnableSpecialSkillEffect = "EnableSpecialSkillEffect";
		public const string EnableDeadEffect = "EnableDeadEffect";
		public const string EnableNavigation = "EnableNavigation";

		// bool
		public const string SelectKeyQuestTab = "SelectKeyQuestTab";
		public const string SelectKeyQuestPart = "SelectKeyQuestPart";
		public const string SelectKeyQuestChapter = "SelectKeyQuestChapter";
		public const string SelectKeyQuestStage = "SelectKeyQuestStage";
		public const string SelectKeyQuestWindow = "SelectKeyQuestWindow";
		public const string SelectKeyWeekPart = "SelectKeyWeekPart";
		public const string SelectKeyWeekStage = "SelectKeyWeekStage";
		public const string SelectKeyWeekWindow = "SelectKeyWeekWindow";
		public const string SelectKeyFestivalPart = "SelectKeyFestivalPart";
		public const string SelectKeyFestivalChapter = "SelectKeyFestivalChapter";
		public const string SelectKeyFestivalStage = "SelectKeyFestivalStage";
		public const string SelectKeyFestivalWindow = "SelectKeyFestivalWindow";
		public const string SelectKeyDeckSelectTab = "SelectKeyDeckSelectTab";
		public const string SelectKeyDeckSelectSkip = "SelectKeyDeckSelectSkip";
		public const string QuestFailedPopupSkip = "QuestFailedPopupSkip";
		public const string BattleFastforward = "BattleFastforward";

		// int
		public const string SelectFilterSortInventoryEquipment = "SelectFilterSortInventoryEquipment";
		public const string SelectFilterSortInventoryBooster = "SelectFilterSortInventoryBooster";
		public const string SelectFilterSortInventoryMaterial = "SelectFilterSortInventoryMaterial";
		public const string SelectFilterSortInventorySupply = "SelectFilterSortInventorySupply";
		public const string SelectFilterSortInventoryFurniture = "SelectFilterSortInventoryFurniture";
		public const string SelectFilterSortWorshipFurniture = "SelectFilterSortWorshipFurniture";
		public const string SelectFilterSortLoreCard = "SelectFilterSortLoreCard";
		public const string SelectFilterSortCardSale = "SelectFilterSortCardSale";
		public const string SelectFilterSortCardGift = "SelectFilterSortCardGift";
		public const string SelectFilterSortCardLove = "SelectFilterSortCardLove";
		public const string SelectFilterSortCardAssign = "SelectFilterSortCardAssign";
		public const string SelectFilterSortCardOniwaban = "SelectFilterSortCardOniwaban";
		public const string SelectFilterSortCardPavilion = "SelectFilterSortCardPavilion";
		public const string SelectFilterSortStrategy = "SelectFilterSortStrategy";
		public const string SelectFilterSortCardFormation = "SelectFilterSortCardFormation";
		public const string SelectFilterSortCardGacha = "SelectFilterSortCardGacha";
		public const string SelectFilterSortCardSynthesis = "SelectFilterSortCardSynthesis";
		public const string SelectFilterSortCardAllUnit = "SelectFilterSortCardAllUnit";
		public const string SelectFilterSortAllUnitEquipment = "SelectFilterSortCardAllUnitEquipment";
		/// <summary>
		/// The SpAppReview entries fall under the int label even though they share the Sp prefix
		/// with the notification keys.
		/// </summary>
		public const string SpAppReview = "SpAppReview";
		public const string SpAppReviewGetCard = "SpAppReviewGetCard";
		public const string SpAppReviewQuestClear = "SpAppReviewQuestClear";
		public const string SpAppReviewCardQuestClear = "SpAppReviewCardQuestClear";
		public const string SpAppReviewCardLove = "SpAppReviewCardLove";

		// Notification
		public const string SpNotificationAll = "SpNotificationAll";
		public const string SpNotificationRuby = "SpNotificationRuby";
		public const string SpNotificationExpedition = "SpNotificationExpedition";
		public const string SpNotificationOniwaban = "SpNotificationOniwaban";
		public const string SpNotificationPavilion = "SpNotificationPavilion";
		public const string SpNotificationGarden = "SpNotificationGarden";
		public const string SpNotificationStorage = "SpNotificationStorage";
	}
}
