/*
 * Turns a card dictionary into flat fields, plus child lists of equipment, skills, runes and rune
 * effects and a nested Base block. All the parsing lives in Update, which Initialize calls, so the
 * same object can be refreshed later by calling Update with a new dictionary. Scalar fields are
 * overwritten on every Update, each with its fallback, while each child list and the Base block
 * are replaced only when their key is present and non-null. Constants and the two enums name the
 * numeric codes stored in location.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
	/// <summary>
	/// The constructor adds nothing; the fields are filled by the Initialize override that Model
	/// declares.
	/// </summary>
	public class Card : Model
	{
		public long cardSeqId;
		public long cardId;
		public string cardName;
		public string hush;
		public string imageDir;
		public long rarity;
		public long deckIndex;
		public bool leader;
		public bool newFlg;
		public long jobId;
		public long jobRank;
		public long jobType;
		public long law;
		public long maxLaw;
		public long chaos;
		public long maxChaos;
		public long exp;
		public long startExp;
		public long nextExp;
		public long level;
		public long maxLevel;
		public long generation;
		public long tribe;
		public long parentTribe1;
		public long parentTribe2;
		public long soul;
		public long maxSoul;
		public long trustLevel;
		public long trustExp;
		public long startTrustExp;
		public long nextTrustExp;
		public long specialSkillId;
		public long location;
		/// <summary>
		/// Starts as false; Update overwrites it from "can_promote" with the same fallback.
		/// </summary>
		public bool canPromoto = false;
		public bool isLvMax;
		public long attack;
		public long defense;
		public long mattack;
		public long mdefense;
		public long evasion;
		public long critical;
		public long maxHp;
		public long str;
		public long inte;
		public long vit;
		public long pie;
		public long agi;
		public long luk;
		public long attackFire;
		public long attackWater;
		public long attackWind;
		public long attackThunder;
		public long attackEarth;
		public long attackHoly;
		public long attackDark;
		public long defenseFire;
		public long defenseWater;
		public long defenseWind;
		public long defenseThunder;
		public long defenseEarth;
		public long defenseHoly;
		public long defenseDark;
		public bool consumable;
		public List<Equipments> equipmentList;
		public List<Skill> skillList;
		public List<Rune> runesList;
		public List<RuneEffects> runeEffctsList;
		public List<RuneSpecialEffects> runeSpecialEffctsList;
		public Base baseParameter;
		public bool locked;
		public bool mainCard;
		public long slot;
		public string synthesisMessage;
		public long price;
		public long gender;
		public string weaponImageId;
		public bool weaponCommonImaged;
		public bool provisional;

		public Card(JsonDictionary raw) : base(raw) { }

		/// <summary>
		/// Delegates to Update so first parsing and later refreshes share one path.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			Update(raw);
		}

		/// <summary>
		/// Can be called again on a live card. A scalar key missing from the new dictionary resets
		/// its field to the fallback, but a missing list key leaves the earlier list in place; a
		/// list that was never sent stays null.
		/// </summary>
		public void Update(JsonDictionary raw)
		{
			// A null dictionary changes nothing and keeps the values the card already has.
			if (raw == null) return;

			cardSeqId = raw.GetValue("card_seq_id", 0L);
			cardId = raw.GetValue("card_id", 0L);
			cardName = raw.GetValue("card_name", string.Empty);
			// The field hush is filled from the "hash" key.
			hush = raw.GetValue("hash", string.Empty);
			imageDir = raw.GetValue("img_dir", string.Empty);
			rarity = raw.GetValue("rarity", 0L);
			// Falls back to -1 rather than 0.
			deckIndex = raw.GetValue("deck_index", -1L);
			leader = raw.GetValue("leader", false);
			newFlg = raw.GetValue("new", false);
			jobId = raw.GetValue("job_id", 0L);
			// With no job id sent, it is taken from the first three decimal digits of cardId: for
			// cardId 1234567 the substring is "123" and jobId becomes 123. cardId needs at least
			// three characters here, or Substring throws.
			if (jobId == 0)
			{
				jobId = Int64.Parse(cardId.ToString().Substring(0, 3));
			}
			jobRank = raw.GetValue("job_rank", 0L);
			jobType = raw.GetValue("job_type", 0L);
			law = raw.GetValue("law", 0L);
			maxLaw = raw.GetValue("max_law", 0L);
			chaos = raw.GetValue("chaos", 0L);
			maxChaos = raw.GetValue("max_chaos", 0L);
			exp = raw.GetValue("exp", 0L);
			startExp = raw.GetValue("start_exp", 0L);
			nextExp = raw.GetValue("next_exp", 0L);
			level = raw.GetValue("level", 0L);
			maxLevel = raw.GetValue("max_level", 0L);
			generation = raw.GetValue("generation", 0L);
			tribe = raw.GetValue("tribe", 0L);
			parentTribe1 = raw.GetValue("parent_tribe1", 0L);
			parentTribe2 = raw.GetValue("parent_tribe2", 0L);
			soul = raw.GetValue("soul", 0L);
			maxSoul = raw.GetValue("max_soul", 0L);
			trustLevel = raw.GetValue("trust_level", 0L);
			trustExp = raw.GetValue("trust_exp", 0L);
			startTrustExp = raw.GetValue("start_trust_exp", 0L);
			nextTrustExp = raw.GetValue("next_trust_exp", 0L);
			specialSkillId = raw.GetValue("special_skill_id", 0L);
			location = raw.GetValue("location", 0L);
			canPromoto = raw.GetValue("can_promote", false);
			isLvMax = raw.GetValue("is_lv_max", false);
			attack = raw.GetValue("attack", 0L);
			defense = raw.GetValue("defense", 0L);
			mattack = raw.GetValue("mattack", 0L);
			mdefense = raw.GetValue("mdefense", 0L);
			evasion = raw.GetValue("evasion", 0L);
			critical = raw.GetValue("critical", 0L);
			maxHp = raw.GetValue("max_hp", 0L);
			str = raw.GetValue("str", 0L);
			inte = raw.GetValue("inte", 0L);
			vit = raw.GetValue("vit", 0L);
			pie = raw.GetValue("pie", 0L);
			agi = raw.GetValue("agi", 0L);
			luk = raw.GetValue("luk", 0L);
			attackFire = raw.GetValue("attack_fire", 0L);
			attackWater = raw.GetValue("attack_water", 0L);
			attackWind = raw.GetValue("attack_wind", 0L);
			attackThunder = raw.GetValue("attack_thunder", 0L);
			attackEarth = raw.GetValue("attack_earth", 0L);
			attackHoly = raw.GetValue("attack_holy", 0L);
			attackDark = raw.GetValue("attack_dark", 0L);
			defenseFire = raw.GetValue("defense_fire", 0L);
			defenseWater = raw.GetValue("defense_water", 0L);
			defenseWind = raw.GetValue("defense_wind", 0L);
			defenseThunder = raw.GetValue("defense_thunder", 0L);
			defenseEarth = raw.GetValue("defense_earth", 0L);
			defenseHoly = raw.GetValue("defense_holy", 0L);
			defenseDark = raw.GetValue("defense_dark", 0L);
			consumable = raw.GetValue("consumable", false);
			price = raw.GetValue("price", 0L);
			provisional = raw.GetValue("provisional", false);

			// Each list is built anew, so entries from an earlier Update are not merged with the
			// new ones.
			if (raw.ContainsKey("equipments") && raw["equipments"] != null)
			{
				equipmentList = new List<Equipments>();
				((JsonCollection)raw["equipments"]).ForEach(dictionary => equipmentList.Add(new Equipments((JsonDictionary)dictionary)));
			}

			if (raw.ContainsKey("skills") && raw["skills"] != null)
			{
				skillList = new List<Skill>();
				((JsonCollection)raw["skills"]).ForEach(dictionary => skillList.Add(new Skill((JsonDictionary)dictionary)));
			}

			if (raw.ContainsKey("runes") && raw["runes"] != null)
			{
				runesList = new List<Rune>();
				((JsonCollection)raw["runes"]).ForEach(dictionary => runesList.Add(new Rune((JsonDictionary)dictionary)));
			}

			if (raw.ContainsKey("rune_effects") && raw["rune_effects"] != null)
			{
				runeEffctsList = new List<RuneEffects>();
				((JsonCollection)raw["rune_effects"]).ForEach(dictionary => runeEffctsList.Add(new RuneEffects((JsonDictionary)dictionary)));
			}

			if (raw.ContainsKey("rune_special_effects") && raw["rune_special_effects"] != null)
			{
				runeSpecialEffctsList = new List<RuneSpecialEffects>();
				((JsonCollection)raw["rune_special_effects"]).ForEach(dictionary => runeSpecialEffctsList.Add(new RuneSpecialEffects((JsonDictionary)dictionary)));
			}

			// baseParameter holds the separate "base" block parsed by Base, next to the top-level
			// stat fields read above.
			if (raw.ContainsKey("base") && raw["base"] != null)
			{
				var baseRaw = (JsonDictionary)raw["base"];
				baseParameter = new Base(baseRaw);
			}

			locked = raw.GetValue("locked", false);
			mainCard = raw.GetValue("main_card", false);

			synthesisMessage = raw.GetValue("synthesis_message", string.Empty);

			slot = raw.GetValue("slot", 0L);
			// gender is read by a direct int cast instead of GetValue and then widened to long; a
			// missing key gives 0.
			gender = raw.ContainsKey("gender") ? (int)raw["gender"] : 0;
			weaponImageId = raw.ContainsKey("weapon_image_id") ? (string)raw["weapon_image_id"] : string.Empty;
			// True only when the key exists and its value, cast to string, equals "1"; any other
			// string or a missing key gives false.
			weaponCommonImaged = raw.ContainsKey("weapon_common_imaged") ? (string)raw["weapon_common_imaged"] == "1" : false;
		}

		/// <summary>
		/// Named codes for the location field; the two enums below reuse them.
		/// </summary>
		public static class Constants
		{
			public const long LocationTypeNon = 0; //しまわれている
			public const long LocationTypeFormation = 1; //編成中
			public const long LocationTypeAssignSmithy = 2; //強化中
			public const long LocationTypeAssignGarden = 3; //ガーデンでリラックス中
			public const long LocationTypeOniwabanSmithy = 4; //鬼忍鋼とかつがわせ中
			public const long LocationTypeOniwabanGarden = 5; //鬼忍愛とかつがわせ中
			public const long LocationTypeHospital = 6; //入院中
			public const long LocationTypeExpedition = 7; //遠征中

		}

		/// <summary>
		/// 療養所で選べる居場所 (しまわれている・編成中・入院中)
		/// </summary>
		public enum LocationType
		{
			/// <summary>
			/// The casts from long to int keep each enum value equal to its Constants code.
			/// </summary>
			Box = (int)Constants.LocationTypeNon,
			Prev = (int)Constants.LocationTypeFormation,
			Record = (int)Constants.LocationTypeHospital,
		}

		/// <summary>
		/// Holds codes 2 through 7; code 6 also appears in LocationType, while codes 0 and 1 appear
		/// only there.
		/// </summary>
		public enum eLocationType
		{
			Kitchen = (int)Constants.LocationTypeAssignSmithy,
			Workshop = (int)Constants.LocationTypeAssignGarden,
			Jiro = (int)Constants.LocationTypeOniwabanSmithy,
			Wakaba = (int)Constants.LocationTypeOniwabanGarden,
			Recuperation = (int)Constants.LocationTypeHospital,
			Expedition = (int)Constants.LocationTypeExpedition,
		}

	}
}
