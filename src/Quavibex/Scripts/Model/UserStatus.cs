/*
 * Holds the player's account snapshot read from a server JSON dictionary: profile and experience,
 * unlock and clear flags, box counts and capacities, event banners, badges, popups and points, BGM
 * choices, facility states and active effects. Initialize (the Model override) and Update both go
 * through SetStatus. SetStatus overwrites every scalar property from the dictionary and builds the
 * nested types, each of which parses one sub-object. Some collections are rebuilt on every call,
 * while others are replaced only when their key is present. HasEffect and GetEffect query the
 * effects collection, which SetStatus never leaves null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex.Models
{
	public class UserStatus : Model
	{
		/// <summary>
		/// Starts true, and SetStatus never touches it, so whatever the caller sets survives later
		/// Update calls.
		/// </summary>
		private bool _isFirstLogin = true;
		/// <summary>
		/// Replaced by a new list on every SetStatus call, so repeated updates do not pile up
		/// entries; it is empty when tutorial_ids is absent.
		/// </summary>
		public List<TutorialData> tutorialIds;
		/// <summary>
		/// Read by isLARGE_BOSS_RELEASE and isLARGE_BOSS_DEBUT.
		/// </summary>
		private LARGEBOSS_STATUS isLargeBossOpened;
		/// <summary>
		/// Read by isLARGE_BOSS_EVENT_OPEN.
		/// </summary>
		private LARGEBOSSEVENT_STATUS isLargeBossAvailable;
		public string nickName { get; private set; }
		/// <summary>
		/// Returns the same value as nickName, under a second name.
		/// </summary>
		public string commonName { get { return this.nickName; } }
		public int deckMax { get; private set; }
		public int deckCostMax { get; private set; }
		public long exp { get; private set; }
		public int level { get; private set; }
		public long startExp { get; private set; }
		public long nextExp { get; private set; }
		public bool isCardQuestOpened { get; private set; }
		public bool isExpeditionOpened { get; private set; }
		public bool isBattleFieldOpened { get; private set; }
		public bool isCardGiftOpened { get; private set; }
		public bool isMainQuestCleared { get; private set; }

		public bool isEventQuestCleared { get; private set; }
		public bool isCardQuestCleared { get; private set; }
		public bool isCouplingQuestCleared { get; private set;  }
		public int looksLevel { get; private set; }
		public int tutorialStage { get; private set; }
		public bool isTeritoryOpened { get; private set; }
		public int cardCount { get; private set; }
		public int maxCardCount { get; private set; }
		/// <summary>
		/// Taken directly from the payload rather than computed from cardCount and maxCardCount;
		/// the same holds for every other isOver flag below.
		/// </summary>
		public bool isOverCardBox { get; private set; }
		public int weaponCount { get; private set; }
		public int maxWeaponCount { get; private set; }
		public bool isOverWeaponBox { get; private set; }
		public int armorCount { get; private set; }
		public int maxArmorCount { get; private set; }
		public bool isOverArmorBox { get; private set; }
		public int accessoryCount { get; private set; }
		public int maxAccessoryCount { get; private set; }
		public bool isOverAccessoryBox { get; private set; }

		public int itemCount { get; private set; }
		public int furnitureCount { get; private set; }
		public int maxItemCount { get; private set; }
		public int maxMaterialCount { get; private set; }
		public int maxSupplyCount { get; private set; }
		public int maxFurnitureCount { get; private set; }
		public int maxBoosterCount { get; private set; }
		public bool isOverSupplyBox { get; private set; }
		public bool isOverMaterialBox { get; private set; }
		public bool isOverFurnitureBox { get; private set; }
		public bool isOverBoosterBox { get; private set; }
		public bool isUnreadLoginBonus { get; private set; }
		public string requestAt { get; private set; }
		public bool isFirstLogin { get { return this._isFirstLogin; } set { this._isFirstLogin = value; } }

		public JsonCollection effects { get; private set; }
		public JsonCollection events { get; private set; }
		/// <summary>
		/// The collections differ in lifetime. eventBanners, eventBadges, eventPopupList and
		/// eventFixBanner are replaced only when their key is present and non-null; otherwise they
		/// keep the previous payload's value, which is null before any payload has set them.
		/// eventPointList and bgmPlayerStatusList are rebuilt on every SetStatus call.
		/// </summary>
		public List<EventBanner> eventBanners { get; private set; }
		public EventBanner eventFixBanner { get; private set; }
		public List<EventBadge> eventBadges { get; private set; }
		public List<EventPopup> eventPopupList { get; private set; }
		public List<EventPoints> eventPointList { get; private set; }
		public List<BgmPlayerStatus> bgmPlayerStatusList { get; private set; }
		public JsonCollection eventAttains { get; private set; }
		public JsonObject eventPoints { get; private set; }
		public bool isTransmigrationOpened { get; private set; }
		public long mainCardId { get; private set; }
		public int mainCardTrustLevel { get; private set; }
		public bool isEventQuest { get; private set;  }
		/// <summary>
		/// All three backgrounds fall back to the same fixed ID when the payload omits them.
		/// </summary>
		public long background1 { get; private set;  }
		public long background2 { get; private set;  }
		public long background3 { get; private set;  }
		public int missionAttainsCount { get; private set;  }
		public MailBoxCount mailBoxCount { get; private set; }
		/// <summary>
		/// Set to -1 when magic_campaign_quantity is absent, which keeps a missing value apart from
		/// a reported zero.
		/// </summary>
		public long magicCampaignqQuantity { get; private set; }
		/// <summary>
		/// Each facility is reset to null and rebuilt on every SetStatus call, so null means the
		/// latest payload had no such object.
		/// </summary>
		public FacilityState strategy { get; private set; }
		public FacilityState smithy { get; private set; }
		public FacilityState garden { get; private set; }

		public enum LARGEBOSS_STATUS
		{
			BOSS_WAIT,
			BOSS_DEBUT,
			BOSS_NOT_DEBUT,
		}

		public enum LARGEBOSSEVENT_STATUS
		{
			BOSS_WAIT,
			BOSS_EVENT_TRUE,
			BOSS_EVENT_FALSE,
		}

		public class FacilityState
		{
			public string state;
			public FacilityState(JsonDictionary json)
			{
				// Null when the sub-object has no state key.
				this.state = json.GetValue("state", (string)null);
			}
		}

		public class TutorialData
		{
			public int tutorialId;
			public int tutorialStage;

			public TutorialData(JsonDictionary json)
			{
				// Missing keys give 0 for both the id and the stage.
				this.tutorialId = (int)json.GetValue("tutorial_id", 0);
				this.tutorialStage = (int)json.GetValue("tutorial_stage", 0);
			}
		}

		public class EventPopup
		{
			public int index;
			public string title;
			public string message;
			public EventPopup(JsonDictionary json)
			{
				// SetStatus sorts the popup list by this value.
				this.index = (int)json.GetValue("index", 0);
				this.title = json.GetValue("title", string.Empty);
				this.message = json.GetValue("message", string.Empty);
			}
		}

		/// <summary>
		/// イベント画像
		/// </summary>
		public class EventBanner
		{
			public static class Constants
			{
				public const int DispIdHome = 0;	// ホーム画面
				public const int DispIdWorship = 1;	// ホーム画面挨拶中
				public const int General1BadgeFuyunohi = 1;
			}
			public int dispId;
			public string imgHash;
			public string viewName;
			public bool clickable;
			public bool popup;

			public JsonDictionary args;
			public int generalId1;
			public int generalId2;

			public EventBanner(JsonDictionary jsonDictionary)
			{
				// A null dictionary leaves every field at its type default (0, null, false)
				// instead of failing.
				if (jsonDictionary == null) { return; }
				dispId = (int)jsonDictionary.GetValue("disp_id", 0);
				imgHash = jsonDictionary.GetValue("img_hash", String.Empty);
				viewName = jsonDictionary.GetValue("view_name", String.Empty);
				clickable = jsonDictionary.GetValue("clickable", false);
				popup = jsonDictionary.GetValue("popup", false);

				// Read with the indexer and a cast instead of GetValue, so args has no fallback
				// value.
				args = (JsonDictionary)jsonDictionary["args"];
				generalId1 = (int)jsonDictionary.GetValue("general_id_1", 0);
				generalId2 = (int)jsonDictionary.GetValue("general_id_2", 0);
			}
		}

		/// <summary>
		/// イベントバッジ
		/// </summary>
		public class EventBadge
		{
			/// <summary>
			/// コンスタント
			/// (ビューID、セットID、対象ID逆引きのため定数定義を行う)
			/// </summary>
			public static class Constants
			{
				// ビューID
				public const int ViewIdHome = 1;
				public const int ViewIdQuest = 2;
				public const int ViewIdQuestSelect = 3;
				public const int ViewIdSelectGift = 4;
				public const int ViewIdDeckSelect = 5;

				// ホームビュー関連
				public const int SetIdHomeQuest = 1;
				public const int SetIdHomeAllUnit = 2;
				public const int SetIdHomeFormation = 3;
				public const int SetIdHomeCollection = 4;
				public const int SetIdHomeGacha = 5;
				public const int SetIdHomeFacility = 6;
				/// <summary>
				/// General1 values restart in each group, so General1HomeTrust1 and
				/// General1HomeQuestAutumn are both 1.
				/// </summary>
				public const int General1HomeTrust1 = 1;
				public const int General1HomeTrust2 = 2;
				public const int General1HomeTrust3 = 3;
				public const int General1HomeQuestAutumn = 1;
				public const int General1HomeQuestKangeisai = 2;
				public const int General1HomeQuestManyFlower = 3;
				public const int General1HomeQuestMaizousenka2 = 4;
				public const int General1HomeQuesFuyunohi = 5;
				public const int General1HomeQuesChristmas2016 = 6;

				// クエストビュー関連
				public const int SetIdQuestUp = 4;
				/// <summary>
				/// Set IDs restart per view: 4 and 5 here are also home set IDs. Match setId
				/// together with viewId.
				/// </summary>
				public const int SetIdQuestFestival = 5;
				public const int General1QuestKangeisai = 1;

				// クエスト選択ビュー関連
				public const int SetIdQuestSelectMain = 1;
				public const int SetIdQuestSelectExpecition = 2;
				public const int SetIdQuestSelectLore = 3;
				public const int General1SelectQuestAutumn = 1;
				public const int General1SelectManyFlower = 2;
				public const int General1SelectMaizousenka2 = 3;
				public const int General1SelectFuyunohi = 4;
				public const int General1SelectChristmas2016 = 5;

				// ギフト選択ビュー関連
				public const int SetIdGiftCharacter = 1;

				// デッキ選択画面
				public const int SetIdDeckSelectStartLeft = 1;
			}

			public string eventId;
			public int viewId;
			public int setId;
			public int generalId1;
			public int generalId2;

			public EventBadge(JsonDictionary jsonDictionary)
			{
				// Same null guard as EventBanner: a null element yields a badge with default
				// fields.
				if (jsonDictionary == null) { return; }
				eventId = jsonDictionary.GetValue("event_id", string.Empty);
				viewId = (int)jsonDictionary.GetValue("view_id", 0);
				setId = (int)jsonDictionary.GetValue("set_id", 0);
				generalId1 = (int)jsonDictionary.GetValue("general_id_1", 0);
				generalId2 = (int)jsonDictionary.GetValue("general_id_2", 0);
			}
		}

		/// <summary>
		/// イベントポイント
		/// </summary>
		public class EventPoints
		{
			public string eventId;
			public string iconId;
			public Int64 quantity;

			public EventPoints( JsonDictionary jsonDictionary )
			{
				if (jsonDictionary == null) { return; }
				eventId = jsonDictionary.GetValue("event_id", string.Empty);
				iconId = jsonDictionary.GetValue("icon_id", string.Empty);
				// Stored as Int64; a missing key gives 0.
				quantity = jsonDictionary.GetValue("quantity", 0);
			}
		}

		/// <summary>
		/// UserStatusの中のmail_boxのデータ
		/// </summary>
		public class MailBoxCount
		{
			public int count;
			public int receivedCount;

			public MailBoxCount(JsonDictionary json)
			{
				// There is no null check here; SetStatus only constructs this when mail_box is
				// present.
				count = (int)json.GetValue("count", 0);
				receivedCount = (int)json.GetValue("received_count", 0);
			}
		}

		/// <summary>
		/// BGM取得情報
		/// </summary>
		public class BgmPlayerStatus
		{
			public static class Constants
			{
				public const int DispIdHome = 1;	// ホーム画面
				public const int DispIdBattle = 2;	// バトル画面
			}
			public int dispId;
			public string bgmFileName;

			public BgmPlayerStatus(JsonDictionary json)
			{
				dispId = (int)json.GetValue("disp_id", 0);
				// Falls back to bgm_001 when the entry names no file. A missing disp_id gives 0,
				// which matches neither DispId constant.
				bgmFileName = json.GetValue("bgm_file_name", "bgm_001");
			}
		}

		public UserStatus(JsonDictionary raw) : base(raw)
		{ }

		public bool isLARGE_BOSS_RELEASE()
		{
			// True for both BOSS_DEBUT and BOSS_NOT_DEBUT; only BOSS_WAIT counts as not released.
			if (isLargeBossOpened != LARGEBOSS_STATUS.BOSS_WAIT)
			{
				return true;
			}
			return false;
		}

		public bool isLARGE_BOSS_DEBUT()
		{
			// Narrower than isLARGE_BOSS_RELEASE: BOSS_NOT_DEBUT counts as released but not
			// debuted.
			if (isLargeBossOpened == LARGEBOSS_STATUS.BOSS_DEBUT)
			{
				return true;
			}
			return false;
		}

		public bool isLARGE_BOSS_EVENT_OPEN()
		{
			// Both BOSS_WAIT and BOSS_EVENT_FALSE give false.
			if (isLargeBossAvailable == LARGEBOSSEVENT_STATUS.BOSS_EVENT_TRUE)
			{
				return true;
			}
			return false;
		}

		protected override void Initialize(JsonDictionary raw)
		{
			this.SetStatus(raw);
		}

		public void Update(JsonDictionary raw)
		{
			// Expects the same full payload as the first load, because every key read with a
			// direct cast in SetStatus is read again.
			this.SetStatus(raw);
		}

		private void SetStatus(JsonDictionary raw)
		{
			// From here to request_at, keys are read with direct casts and no default, unlike the
			// GetValue reads further down, which supply fallbacks.
			this.nickName = (string)raw["nickname"];
			this.deckMax = (int)raw["deck_max"];
			this.deckCostMax = (int)raw["deck_cost_max"];
			this.level = (int)raw["level"];
			this.exp = (Int64)raw["exp"];
			this.startExp = (Int64)raw["start_exp"];
			this.nextExp = (Int64)raw["next_exp"];
			this.isCardQuestOpened = (Boolean)raw["is_card_quest_opened"];
			this.isExpeditionOpened = (Boolean)raw["is_expedition_opened"];
			this.isBattleFieldOpened = (Boolean)raw["is_battlefield_opened"];
			this.isCardGiftOpened = (Boolean)raw["is_card_gift_opened"];
			this.isMainQuestCleared = (Boolean)raw["is_main_quest_cleared"];
			this.isEventQuestCleared = (Boolean)raw["is_event_quest_cleared"];
			this.isCardQuestCleared = (Boolean)raw["is_card_quest_cleared"];
			this.isCouplingQuestCleared = (Boolean)raw["is_coupling_quest_cleared"];
			this.tutorialStage = (int)raw["tutorial_stage"];
			this.isEventQuest = (Boolean)raw["is_event_quest"];

			this.tutorialIds = new List<TutorialData>();
			JsonObject tutorialIdsRaw = raw.GetObject("tutorial_ids");
			if (tutorialIdsRaw != null)
			{
				// Each element's dictionary becomes one TutorialData, in payload order.
				tutorialIdsRaw.collection.ForEach(i =>
				{
					var tutorialData = new TutorialData(i.dictionary);
					this.tutorialIds.Add(tutorialData);
				});
			}

			this.cardCount = (int)raw["card_count"];
			this.maxCardCount = (int)raw["max_card_count"];
			this.isOverCardBox = (Boolean)raw["is_over_card_box"];
			this.weaponCount = (int)raw["weapon_count"];
			this.maxWeaponCount = (int)raw["max_weapon_count"];
			this.isOverWeaponBox = (Boolean)raw["is_over_weapon_box"];
			this.armorCount = (int)raw["armor_count"];
			this.maxArmorCount = (int)raw["max_armor_count"];
			this.isOverArmorBox = (Boolean)raw["is_over_armor_box"];
			this.accessoryCount = (int)raw["accessory_count"];
			this.maxAccessoryCount = (int)raw["max_accessory_count"];
			this.isOverAccessoryBox = (Boolean)raw["is_over_accessory_box"];

			this.itemCount = (int)raw["item_count"];
			this.furnitureCount = (int)raw["furniture_count"];
			this.maxItemCount = (int)raw["max_item_count"];
			this.maxMaterialCount = (int)raw["max_material_count"];
			this.maxSupplyCount = (int)raw["max_supply_count"];
			this.maxFurnitureCount = (int)raw["max_furniture_count"];
			this.maxBoosterCount = (int)raw["max_booster_count"];
			this.isOverMaterialBox = (Boolean)raw["is_over_material_box"];
			this.isOverSupplyBox = (Boolean)raw["is_over_supply_box"];
			this.isOverFurnitureBox = (Boolean)raw["is_over_furniture_box"];
			this.isOverBoosterBox = (Boolean)raw["is_over_booster_box"];

			this.isUnreadLoginBonus = (Boolean)raw["unread_login_bonus"];

			this.background1 = raw.GetValue("background_1", 3203003L);
			this.background2 = raw.GetValue("background_2", 3203003L);
			this.background3 = raw.GetValue("background_3", 3203003L);
			this.missionAttainsCount = (int)raw.GetValue("mission_attains_count", 0);
			this.magicCampaignqQuantity = raw.GetValue("magic_campaign_quantity", -1);

			// 施設情報
			strategy = null;
			// Reset to null first, so a facility missing from this payload does not keep its old
			// state.
			var strategyRaw = raw.GetObject("strategy");
			if (strategyRaw != null)
			{
				strategy = new FacilityState(strategyRaw.dictionary);
			}
			smithy = null;
			var smithyRaw = raw.GetObject("smithy");
			if (smithyRaw != null)
			{
				smithy = new FacilityState(smithyRaw.dictionary);
			}
			garden = null;
			var gardenRaw = raw.GetObject("garden");
			if (gardenRaw != null)
			{
				garden = new FacilityState(gardenRaw.dictionary);
			}

			// Unlike the facilities, mailBoxCount is not reset when mail_box is missing, so the
			// previous count remains.
			var mailBoxCountRaw = raw.GetObject("mail_box");
			if (mailBoxCountRaw != null) {
				mailBoxCount = new MailBoxCount(mailBoxCountRaw.dictionary);
			}

			this.requestAt = (string)raw["request_at"];

			// Substitutes an empty collection for a null entry so GetEffect can always enumerate
			// it.
			effects = raw["effects"] != null ? (JsonCollection)raw["effects"] : new JsonCollection(null);
			// events and eventAttains, by contrast, stay null when absent.
			events = raw["events"] == null ? null : (JsonCollection)raw["events"];

			// イベント画像データ
			if (raw.ContainsKey("event_banners") && raw["event_banners"] != null)
			{
				// Each element is cast to JsonDictionary and wrapped. A null element yields a
				// banner with default fields, thanks to the EventBanner null guard.
				eventBanners = new List<EventBanner>();
				var dataList = (JsonCollection)raw["event_banners"];
				dataList.ForEach((dictionary) =>
				{
					this.eventBanners.Add(new EventBanner((JsonDictionary)dictionary));
				});
			}

			// イベントバッジデータ
			if (raw.ContainsKey("event_badge") && raw["event_badge"] != null)
			{
				eventBadges = new List<EventBadge>();
				var dataList = (JsonCollection)raw["event_badge"];
				dataList.ForEach((dictionary) =>
				{
					this.eventBadges.Add(new EventBadge((JsonDictionary)dictionary));
				});
			}

			// Created before the presence check, so the list is empty rather than null when
			// event_points is missing.
			this.eventPointList = new List<EventPoints>();
			if (raw.ContainsKey("event_points") && raw["event_points"] != null)
			{
				var dataList = (JsonCollection)raw["event_points"];
				dataList.ForEach((dictionary) =>
				{
					this.eventPointList.Add(new EventPoints((JsonDictionary)dictionary));
				});
			}

			// Same pattern as eventPointList, but BgmPlayerStatus has no null guard, so every
			// element must be a dictionary.
			this.bgmPlayerStatusList = new List<BgmPlayerStatus>();
			if (raw.ContainsKey("bgm_player_status") && raw["bgm_player_status"] != null)
			{
				var dataList = (JsonCollection)raw["bgm_player_status"];
				dataList.ForEach((dictionary) =>
				{
					this.bgmPlayerStatusList.Add(new BgmPlayerStatus((JsonDictionary)dictionary));
				});
			}

			eventAttains = raw["event_attains"] == null ? null : (JsonCollection)raw["event_attains"];

			if (raw.ContainsKey("event_popup") && raw["event_popup"] != null)
			{
				eventPopupList = new List<EventPopup>();
				JsonCollection popupInfoList = (JsonCollection)raw["event_popup"];
				popupInfoList.ForEach((dictionary) =>
				{
					this.eventPopupList.Add(new EventPopup((JsonDictionary)dictionary));
				});
				// Sorted ascending by index. OrderBy is stable, so popups with equal index keep
				// their payload order; for example, indexes 2, 0, 2 become 0, 2, 2.
				this.eventPopupList = this.eventPopupList.OrderBy((value) => value.index).ToList();
			}

			// パーティー情報
			this.mainCardId = raw.GetValue("main_card_id", 0);
			// Both party values fall back to 0 when absent.
			this.mainCardTrustLevel = (int)raw.GetValue("main_card_trust_level", 0);

			// イベント固定バナー
			if (raw.ContainsKey("event_fix_banner") && raw["event_fix_banner"] != null)
			{
				JsonDictionary constant = (JsonDictionary)raw["event_fix_banner"];
				if (null != constant)
				{
					// Replaced only when the key is present and non-null; otherwise the previous
					// fixed banner remains.
					this.eventFixBanner = new EventBanner(constant);
				}
			}

		}

		public bool HasEffect(int effectType)
		{
			// Delegates to GetEffect, so it is true exactly when some effect's effect_type equals
			// the argument.
			return this.GetEffect(effectType) != null;
		}

		public JsonDictionary GetEffect(int effectType)
		{
			// Returns the first effect whose effect_type equals the argument, or null when none
			// matches. For effects of types 2, 5, 5, asking for 5 returns the first type-5 entry.
			return (JsonDictionary)this.effects.Where(effect => (int)effect["effect_type"] == effectType).FirstOrDefault();
		}
	}
}
