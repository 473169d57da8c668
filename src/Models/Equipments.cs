/*
 * Parses one equipment piece: identity and level, elemental attack and defense values, flat stats,
 * slot and part placement, image and price data, plus an optional owning card, its runes and an
 * optional simulated card. Every scalar is read through GetValue with a fallback, and nested
 * objects are built only when their key holds a non-null value. Constants names the codes read
 * into partSlot and partType.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Equipments
	{
		public long userId;
		public long equipmentSeqId;
		public long equipmentId;
		public string equipmentName;
		public string equipmentLevelName;
		public int equipmentLevel;
		public int maxLevel;
		public long cardId;
		public long rarity;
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
		public long attack;
		public long defense;
		public long mattack;
		public long mdefense;
		public long evasion;
		public long critical;
		public long hp;
		public long str;
		public long inte;
		public long vit;
		public long dex;
		public long agi;
		public long luk;
		public long partType;
		public long partSlot;
		public int slotCount;
		public long job_id;
		public long cardSeqId;
		public string description;
		public long equipmentType;
		public long iconId;
		public string imageId;
		public long commonImaged;
		public long favoriteNum;
		public long price;
		public bool newFlg;
		public Card card;
		public List<Rune> runeList;
		public Card simulateCard;

		public Equipments(JsonDictionary jsonDictionary)
		{
			// A null dictionary leaves every field at its default, and runeList stays null too,
			// since it is only created after this check.
			if (jsonDictionary == null) return;

			userId = jsonDictionary.GetValue("user_id", 0L);
			equipmentSeqId = jsonDictionary.GetValue("equipment_seq_id", 0L);
			equipmentId = jsonDictionary.GetValue("equipment_id", 0L);
			equipmentName = jsonDictionary.GetValue("equipment_name", string.Empty);
			equipmentLevelName = jsonDictionary.GetValue("equipment_level_name", string.Empty);
			// equipmentLevel, maxLevel and slotCount are read as long and narrowed to int.
			equipmentLevel = (int)jsonDictionary.GetValue("equipment_level", 0L);
			// Falls back to 1, not 0, so a missing key still gives a level cap of one.
			maxLevel = (int)jsonDictionary.GetValue("max_level", 1L);
			cardId = jsonDictionary.GetValue("card_id", 0L);
			rarity = jsonDictionary.GetValue("rarity", 0L);
			attackFire = jsonDictionary.GetValue("attack_fire", 0L);
			attackWater = jsonDictionary.GetValue("attack_water", 0L);
			attackWind = jsonDictionary.GetValue("attack_wind", 0L);
			attackThunder = jsonDictionary.GetValue("attack_thunder", 0L);
			attackEarth = jsonDictionary.GetValue("attack_earth", 0L);
			attackHoly = jsonDictionary.GetValue("attack_holy", 0L);
			attackDark = jsonDictionary.GetValue("attack_dark", 0L);
			defenseFire = jsonDictionary.GetValue("defense_fire", 0L);
			defenseWater = jsonDictionary.GetValue("defense_water", 0L);
			defenseWind = jsonDictionary.GetValue("defense_wind", 0L);
			defenseThunder = jsonDictionary.GetValue("defense_thunder", 0L);
			defenseEarth = jsonDictionary.GetValue("defense_earth", 0L);
			defenseHoly = jsonDictionary.GetValue("defense_holy", 0L);
			defenseDark = jsonDictionary.GetValue("defense_dark", 0L);
			attack = jsonDictionary.GetValue("attack", 0L);
			defense = jsonDictionary.GetValue("defense", 0L);
			mattack = jsonDictionary.GetValue("mattack", 0L);
			mdefense = jsonDictionary.GetValue("mdefense", 0L);
			evasion = jsonDictionary.GetValue("evasion", 0L);
			critical = jsonDictionary.GetValue("critical", 0L);
			// Unlike Card and Base, the HP key here is "hp", and this model reads "dex" where Card
			// reads "pie".
			hp = jsonDictionary.GetValue("hp", 0L);
			str = jsonDictionary.GetValue("str", 0L);
			inte = jsonDictionary.GetValue("inte", 0L);
			vit = jsonDictionary.GetValue("vit", 0L);
			dex = jsonDictionary.GetValue("dex", 0L);
			agi = jsonDictionary.GetValue("agi", 0L);
			luk = jsonDictionary.GetValue("luk", 0L);
			partType = jsonDictionary.GetValue("part_type", 0L);
			partSlot = jsonDictionary.GetValue("part_slot", 0L);
			slotCount = (int)jsonDictionary.GetValue("slot_count", 0L);
			// The field job_id keeps the snake-case name of its key.
			job_id = jsonDictionary.GetValue("job_id", 0L);
			cardSeqId = jsonDictionary.GetValue("card_seq_id", 0L);
			description = jsonDictionary.GetValue("description", string.Empty);
			equipmentType = jsonDictionary.GetValue("equipment_type", 0L);
			iconId = jsonDictionary.GetValue("icon_id", 0L);
			imageId = jsonDictionary.GetValue("image_id", string.Empty);
			// commonImaged is a long here, while Card's weaponCommonImaged is a bool parsed from
			// the string "1".
			commonImaged = jsonDictionary.GetValue("common_imaged", 0L);
			// favoriteNum reads the key "favorite_number".
			favoriteNum = jsonDictionary.GetValue("favorite_number", 0L);
			price = jsonDictionary.GetValue("price", 0L);
			newFlg = jsonDictionary.GetValue("new", false);

			// card is a full Card from the nested "card" block, and Card in turn can hold a list
			// of Equipments, so the two types nest inside each other.
			if (jsonDictionary.ContainsKey("card") && jsonDictionary["card"] != null)
			{
				var cardRaw = (JsonDictionary)jsonDictionary["card"];
				card = new Card(cardRaw);
			}

			// runeList is created before the check, so it is empty rather than null when "runes"
			// is absent, unlike Card.runesList.
			runeList = new List<Rune>();
			if (jsonDictionary.ContainsKey("runes") && jsonDictionary["runes"] != null)
			{
				((JsonCollection)jsonDictionary["runes"]).ForEach(rune => runeList.Add(new Rune((JsonDictionary)rune)));
			}

			if (jsonDictionary.ContainsKey("simulate_card") && jsonDictionary["simulate_card"] != null)
			{
				var simulateCardRaw = (JsonDictionary)jsonDictionary["simulate_card"];
				simulateCard = new Card(simulateCardRaw);
			}
		}

		/// <summary>
		/// PartSlot has two accessory codes, 2 and 3, while PartType has one, 2, so the two code
		/// sets match only for weapon and armor.
		/// </summary>
		public static class Constants
		{
			public const long PartSlotWeapon = 0; //武器スロット
			public const long PartSlotArmor = 1; //防具スロット
			public const long PartSlotAccessory1 = 2; //アクセサリスロット1
			public const long PartSlotAccessory2 = 3; //アクセサリスロット2
			public const long PartTypeWeapon = 0; //武器
			public const long PartTypeArmor = 1; //防具
			public const long PartTypeAccessory = 2; //アクセサリ
		}
	}
}
