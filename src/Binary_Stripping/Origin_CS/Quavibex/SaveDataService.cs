/*
 * Keeps user settings in two Hashtables: saveData, synced with the server through Load and Save,
 * and saveDataSp, which holds device-local keys stored in PlayerPrefs on iOS and Android builds
 * when the config reports SP. Reset fills defaults and, on SP, seeds the local table from them.
 * Load merges server JSON and then overlays PlayerPrefs. GetValue and SetValue go to saveDataSp
 * whenever it holds the key, so changes to those keys never reach the server payload.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using UnityEngine;

namespace Quavibex
{
	public class SaveDataService : SingletonComponent<SaveDataService>
	{
		public SaveDataService()
		{
			saveData = new Hashtable ();
			saveDataSp = new Hashtable ();
			
			// サーバーのデータと重複しないように、「-」「,」を基本的に使わない。使う場合はここから指定する
			spLocalKeys = new List<string> ();
			spLocalKeys.Add(SaveDataKeys.BgmVolume);
			spLocalKeys.Add(SaveDataKeys.SeVolume);
			spLocalKeys.Add(SaveDataKeys.VoiceVolume);
			spLocalKeys.Add(SaveDataKeys.EnableSound);
		}

		protected override void OnInitialize()
		{
			Reset ();
		}

		/// <summary>
		/// Overwrites only the keys listed; keys added earlier by Load and not listed here keep
		/// their values.
		/// </summary>
		public void Reset()
		{
			saveData ["BgmVolume"] = 0.5f;
			saveData ["SeVolume"] = 0.5f;
			saveData ["VoiceVolume "] = 0.5f;
			saveData ["EnableHomeVoice"] = 1;
			saveData ["EnableSound"] = 1;
			saveData ["EnableSpecialSkillEffect"] = 1;
			saveData ["EnableDeadEffect"] = 1;

			saveData ["EnableNavigation"] = 1;

			saveData ["SelectKeyQuestTab"] = 0;
			saveData ["SelectKeyQuestPart"] = null;
			saveData ["SelectKeyQuestChapter"] = null;
			saveData ["SelectKeyQuestStage"] = null;
			saveData ["SelectKeyQuestWindow"] = 0;
			saveData ["SelectKeyWeekPart"] = null;
			saveData ["SelectKeyWeekStage"] = null;
			saveData ["SelectKeyWeekWindow"] = 0;
			saveData ["SelectKeyFestivalPart"] = null;
			saveData ["SelectKeyFestivalChapter"] = null;
			saveData ["SelectKeyFestivalStage"] = null;
			saveData ["SelectKeyFestivalWindow"] = 0;
			saveData ["SelectKeyDeckSelectTab"] = 0;
			saveData ["SelectKeyDeckSelectSkip"] = 0;

			saveData ["QuestFailedPopupSkip"] = false;
			saveData ["BattleFastforward"] = false;

			saveData ["SelectFilterSortInventoryEquipment"] = 220;
			saveData ["SelectFilterSortInventoryBooster"] = 30;
			saveData ["SelectFilterSortInventoryMaterial"] = 30;
			saveData ["SelectFilterSortInventorySupply"] = 30;
			saveData ["SelectFilterSortInventoryFurniture"] = 30;
			saveData ["SelectFilterSortWorshipFurniture"] = 30;
			saveData ["SelectFilterSortLoreCard"] = 300;
			saveData ["SelectFilterSortCardSale"] = 300;
			saveData ["SelectFilterSortCardGift"] = 300;
			saveData ["SelectFilterSortCardLove"] = 300;
			saveData ["SelectFilterSortCardAssign"] = 300;
			saveData ["SelectFilterSortCardOniwaban"] = 300;
			saveData ["SelectFilterSortCardPavilion"] = 300;
			saveData ["SelectFilterSortStrategy"] = 0;
			saveData ["SelectFilterSortCardFormation"] = 300;
			saveData ["SelectFilterSortCardGacha"] = 300;
			saveData ["SelectFilterSortCardSynthesis"] = 300;
			saveData ["SelectFilterSortCardAllUnit"] = 300;
			saveData ["SelectFilterSortCardAllUnitEquipment"] = 220;

			saveData["SpAppReview"] = 0;
			saveData["SpNotificationAll"] = 1;
			saveData["SpNotificationRuby"] = 1;
			saveData["SpNotificationExpedition"] = 1;
			saveData["SpNotificationOniwaban"] = 1;
			saveData["SpNotificationPavilion"] = 1;
			saveData ["SpNotificationGarden"] = 1;
			saveData["SpNotificationStorage"] = 1;

			// SP用にSPのデータでオーバーライドする
			if (ConfigService.Instance.General.IsSP()) {
				// Runs after the defaults are set, so the local table starts from them; LoadSp may
				// replace them later.
				foreach (string localKey in spLocalKeys) {
					saveDataSp[localKey] = this.saveData[localKey];
				}
			}
		}
		
		/// <summary>
		/// Server values overwrite the defaults. A null or non-dictionary input is ignored, but
		/// LoadSp still runs.
		/// </summary>
		public void Load(JsonObject raw)
		{
			if (raw != null && raw.IsDictionary) {
				foreach (var pair in raw.dictionary) {
					this.saveData [pair.Key] = pair.Value;
				}
			}

			LoadSp ();
		}
		
		/// <summary>
		/// Returns the CallWait coroutine so a caller can yield until the server replies; the
		/// PlayerPrefs write happens at once, not after that reply.
		/// </summary>
		public Coroutine Save() {
			JsonDictionary dictionary = new JsonDictionary (this.saveData);
			string settings = Json.Serialize (dictionary);
			Coroutine coroutine = SingletonComponent<RpcService>.Instance.CallWait (Commands.User.SetUserSettings (settings));

			SaveSp ();
			return coroutine;
		}

		/// <summary>
		/// A key in neither table gives null from the Hashtable indexer.
		/// </summary>
		public JsonObject GetValue(string key)
		{
			if (this.saveDataSp.Contains(key)) {
				return JsonObject.Create(this.saveDataSp[key]);
			}
			return JsonObject.Create (this.saveData [key]);
		}
		
		public void SetValue(string key, object value)
		{
			if (this.saveDataSp.Contains(key)) {
				this.saveDataSp[key] = value;
			} else {
				this.saveData[key] = value;
			}
		}

		/// <summary>
		/// Calls to it are removed unless UNITY_IOS or UNITY_ANDROID is defined; prefs that don't
		/// parse as a dictionary are ignored, leaving the Reset values.
		/// </summary>
		[Conditional("UNITY_IOS")]
		[Conditional("UNITY_ANDROID")]
		protected void LoadSp() {
			if (!ConfigService.Instance.General.IsSP()) {
				return;
			}

			if (PlayerPrefs.HasKey (prefsKey)) {
				string settings = PlayerPrefs.GetString (prefsKey);
				JsonObject dict = Json.Deserialize (settings);
				if (dict == null || !dict.IsDictionary) {
					return;
				}
				foreach (var pair in dict.dictionary) {
					this.saveDataSp [pair.Key] = pair.Value;
				}
			}
		}

		[Conditional("UNITY_IOS")]
		[Conditional("UNITY_ANDROID")]
		protected void SaveSp() {
			if (!ConfigService.Instance.General.IsSP()) {
				return;
			}

			JsonDictionary dictionary = new JsonDictionary (this.saveDataSp);
			string settings = Json.Serialize (dictionary);
			PlayerPrefs.SetString (prefsKey, settings);
		}

		private const string prefsKey = "SaveDataSp";
		private Hashtable saveData;
		private Hashtable saveDataSp;
		private List<string> spLocalKeys;
	}
}
