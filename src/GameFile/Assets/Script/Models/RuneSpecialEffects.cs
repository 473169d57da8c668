/*
 * Holds one special rune effect copied from a JSON dictionary. It has fourteen rune ids, a hand
 * name, an effect name, a description, seven elemental attack values, seven elemental defense
 * values, max HP and six stats. The keys and fallbacks match RuneEffects, with description added.
 * The constructor only copies values, so callers read the fields directly.
 */
namespace Quavibex.Models
{
	public class RuneSpecialEffects
	{
		public long runeId1;
		public long runeId2;
		public long runeId3;
		public long runeId4;
		public long runeId5;
		public long runeId6;
		public long runeId7;
		public long runeId8;
		public long runeId9;
		public long runeId10;
		public long runeId11;
		public long runeId12;
		public long runeId13;
		public long runeId14;
		public string handName;
		public string effectName;
		public string description;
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
		/// <summary>
		/// Holds the defense_earth value; the field name differs from the key, so trace this stat
		/// by its key.
		/// </summary>
		public long defensEarth;
		public long defenseHoly;
		public long defenseDark;
		public long maxHp;
		public long str;
		public long inte;
		public long vit;
		public long pie;
		public long agi;
		public long luk;

		/// <summary>
		/// Numbers fall back to 0 and text to an empty string. A null dictionary returns before any
		/// assignment, leaving the numbers 0 but handName, effectName and description null, so
		/// readers must handle both null and empty text.
		/// </summary>
		public RuneSpecialEffects(JsonDictionary jsonDictionary)
		{
			if (jsonDictionary == null)
			{
				return;
			}
			// rune_id1 to rune_id14 fill runeId1 to runeId14 in order, and an absent slot reads as
			// 0.
			this.runeId1 = jsonDictionary.GetValue("rune_id1", 0L);
			this.runeId2 = jsonDictionary.GetValue("rune_id2", 0L);
			this.runeId3 = jsonDictionary.GetValue("rune_id3", 0L);
			this.runeId4 = jsonDictionary.GetValue("rune_id4", 0L);
			this.runeId5 = jsonDictionary.GetValue("rune_id5", 0L);
			this.runeId6 = jsonDictionary.GetValue("rune_id6", 0L);
			this.runeId7 = jsonDictionary.GetValue("rune_id7", 0L);
			this.runeId8 = jsonDictionary.GetValue("rune_id8", 0L);
			this.runeId9 = jsonDictionary.GetValue("rune_id9", 0L);
			this.runeId10 = jsonDictionary.GetValue("rune_id10", 0L);
			this.runeId11 = jsonDictionary.GetValue("rune_id11", 0L);
			this.runeId12 = jsonDictionary.GetValue("rune_id12", 0L);
			this.runeId13 = jsonDictionary.GetValue("rune_id13", 0L);
			this.runeId14 = jsonDictionary.GetValue("rune_id14", 0L);
			this.handName = jsonDictionary.GetValue("hand_name", string.Empty);
			this.effectName = jsonDictionary.GetValue("effect_name", string.Empty);
			this.description = jsonDictionary.GetValue("description", string.Empty);
			this.attackFire = jsonDictionary.GetValue("attack_fire", 0L);
			this.attackWater = jsonDictionary.GetValue("attack_water", 0L);
			this.attackWind = jsonDictionary.GetValue("attack_wind", 0L);
			this.attackThunder = jsonDictionary.GetValue("attack_thunder", 0L);
			this.attackEarth = jsonDictionary.GetValue("attack_earth", 0L);
			this.attackHoly = jsonDictionary.GetValue("attack_holy", 0L);
			this.attackDark = jsonDictionary.GetValue("attack_dark", 0L);
			this.defenseFire = jsonDictionary.GetValue("defense_fire", 0L);
			this.defenseWater = jsonDictionary.GetValue("defense_water", 0L);
			this.defenseWind = jsonDictionary.GetValue("defense_wind", 0L);
			this.defenseThunder = jsonDictionary.GetValue("defense_thunder", 0L);
			this.defensEarth = jsonDictionary.GetValue("defense_earth", 0L);
			this.defenseHoly = jsonDictionary.GetValue("defense_holy", 0L);
			this.defenseDark = jsonDictionary.GetValue("defense_dark", 0L);
			this.maxHp = jsonDictionary.GetValue("max_hp", 0L);
			this.str = jsonDictionary.GetValue("str", 0L);
			this.inte = jsonDictionary.GetValue("inte", 0L);
			this.vit = jsonDictionary.GetValue("vit", 0L);
			this.pie = jsonDictionary.GetValue("pie", 0L);
			this.agi = jsonDictionary.GetValue("agi", 0L);
			this.luk = jsonDictionary.GetValue("luk", 0L);
		}
	}
}
