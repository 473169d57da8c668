/*
 * Carries per-quest script state between components: raw command data, scene names, battle flags,
 * deck choice and four box counters. Each constructor starts Boxes with keys 1–4 at 0. The second
 * takes commands and an optional battle scenario directly; the third unpacks a response with a
 * nested base object. Fields a constructor does not set keep their defaults.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;


namespace Quavibex.Models{

	public class QuestShared {
		public JsonDictionary Raw;
		public int ScriptsProcessingPosition;
		public string BackgroundName;
		public string BgmName;
		public bool IsBattle;
		public bool IsLose;
		public bool HasNext;
		public string QuestTitle;
		public int BattleGroup;
		public int Viality;
		public int QuestType;
		public bool Skip {
			get;
			set;
		}

		public int SelectDeckIndex {
			get;
			set;
		}

		private JsonDictionary specialSkills;
		/// <summary>
		/// The setter copies entries into a new dictionary with underscores removed from each key,
		/// so special_skill_a is stored as specialskilla; null clears the field.
		/// </summary>
		public JsonDictionary SpecialSkills {
			get {
				return this.specialSkills;
			}
			set {
				if (value==null) {
					this.specialSkills=null;
				}else{	
					this.specialSkills = (JsonDictionary)Json.Deserialize("{}");
					foreach(KeyValuePair<string,JsonObject> kvp in value)
						this.specialSkills.AddObject(kvp.Key.Replace("_",""), kvp.Value);
				}
			}
		}

		public Dictionary<int, int> Boxes;
		public JsonCollection Commands;
		public JsonCollection BeforeSelectionCommands;
		public JsonCollection AfterSelectionCommands;

		public bool IsChecker;

		public bool IsDemo;
		public bool IsDemoCollection;
		public int DemoCount;

		public QuestShared()
		{
			this.Boxes = new Dictionary<int, int> ()
			{
				{1,0},
				{2,0},
				{3,0},
				{4,0}
			};
		}

		public QuestShared(JsonDictionary raw, bool skip, int selectDeckIndex, JsonObject battleScenario = null)
		{
			this.Boxes = new Dictionary<int, int> ()
			{
				{1,0},
				{2,0},
				{3,0},
				{4,0}
			};

			this.Raw = raw;
			this.Skip = skip;
			this.SelectDeckIndex = selectDeckIndex;

			this.Commands = (JsonCollection)raw["commands"];

			if (battleScenario != null) {
				// args index 1 is the background name and index 2 the BGM name; without a scenario
				// both stay null.
				this.BackgroundName = (string)battleScenario ["args"] [1];
				this.BgmName = (string)battleScenario ["args"] [2];
			}
		}

		public QuestShared(JsonDictionary raw) {
			this.Boxes = new Dictionary<int, int> ()
			{
				{1,0},
				{2,0},
				{3,0},
				{4,0}
			};
			// Most values come from raw.base, but the battle flags, battle_count and
			// battle_scenario come from the top level of raw; skip defaults to false and Commands
			// to null when missing from base.
			JsonDictionary Base= raw["base"].dictionary;

			this.Raw = Base;
			this.Skip = Base.ContainsKey("skip") ? (bool)Base["skip"]: false ;
			this.SelectDeckIndex = 0;

			this.Commands = (JsonCollection)(Base.ContainsKey("commands") ? Base["commands"]:null);

			this.IsBattle = (bool)raw ["is_battle"];
			this.IsLose = (bool)raw ["lose"];
			this.QuestTitle = (string)Base ["quest_name"];

			this.BattleGroup = (int)raw ["battle_count"];

			if (raw.ContainsKey("battle_scenario")) {
				var battleScenario = raw["battle_scenario"];	
				this.BackgroundName = (string)battleScenario ["args"] [1];
				this.BgmName = (string)battleScenario ["args"] [2];
			}
		}
	}
}
