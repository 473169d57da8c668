/*
 * Builds a Recipe from a JSON dictionary: equipment identifiers and costs, a list of per-level
 * Parameter records, and up to two required materials. Each element of level_parameters becomes a
 * Parameter. A Parameter turns the seven elemental attack keys and seven elemental defense keys
 * into Attribute lists that hold only the keys present, numbered with the types in Constants.
 * Materials are read slot by slot, and reading stops at the first empty slot.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Recipe : Model
	{
		public string recipeId;
		public string equipmentId;
		public string equipmentName;
		public int maxLevel;
		public int part;
		public string jobId;
		public string description;
		public string iconId;
		public string imageId;
		public int commonImaged;
		public int needMoney;
		public int needResource1;
		public int needResource2;
		public int needResource3;
		public int needResource4;
		public List<Parameter> levelParameters;
		public List<Material> needMaterials;

		public Recipe(JsonDictionary raw)
			: base(raw)
		{
		}

		/// <summary>
		/// level_parameters is read first and the materials last because the material step can end
		/// the method early. Any assignment placed after it would be skipped whenever a slot is
		/// empty.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			this.levelParameters = new List<Parameter>();
			JsonCollection jsonCollection = (JsonCollection)raw.GetObject("level_parameters");
			if (jsonCollection != null)
			{
				jsonCollection.ForEach(delegate(JsonObject i)
				{
					Parameter item = new Parameter(i.dictionary);
					this.levelParameters.Add(item);
				});
			}
			this.recipeId = raw.GetValue("recipe_id", "0");
			this.equipmentId = raw.GetValue("equipment_id", "0");
			this.equipmentName = raw.GetValue("equipment_name", string.Empty);
			this.part = (int)raw.GetValue("part", 0L);
			this.jobId = raw.GetValue("job_id", "0");
			this.description = raw.GetValue("description", string.Empty);
			this.iconId = raw.GetValue("icon_id", "0");
			this.imageId = raw.GetValue("image_id", "0");
			this.commonImaged = (int)raw.GetValue("common_imaged", 0L);
			this.needMoney = (int)raw.GetValue("need_money", 0L);
			this.needResource1 = (int)raw.GetValue("need_resource_1", 0L);
			this.needResource2 = (int)raw.GetValue("need_resource_2", 0L);
			this.needResource3 = (int)raw.GetValue("need_resource_3", 0L);
			this.needResource4 = (int)raw.GetValue("need_resource_4", 0L);
			this.needMaterials = new List<Material>();
			// A slot counts as empty when its id is missing or "0", and the first empty slot ends
			// the method, so slot 2 is never read when slot 1 is empty. Example: material_id_1 "0"
			// with material_id_2 "5" gives an empty needMaterials list.
			Material item2 = new Material();
			item2.materialId = raw.GetValue("material_id_1", null);
			if (item2.materialId == null || item2.materialId == "0")
			{
				return;
			}
			item2.materialName = raw.GetValue("material_name_1", null);
			item2.quantity = (int)raw.GetValue("quantity_1", 0L);
			item2.owned = (int)raw.GetValue("owned_1", 0L);
			// The slot is added only after its name, quantity and owned count are read. Missing
			// counts read as 0 and a missing name as null.
			this.needMaterials.Add(item2);
			Material item3 = new Material();
			item3.materialId = raw.GetValue("material_id_2", null);
			if (item3.materialId == null || item3.materialId == "0")
			{
				return;
			}
			item3.materialName = raw.GetValue("material_name_2", null);
			item3.quantity = (int)raw.GetValue("quantity_2", 0L);
			item3.owned = (int)raw.GetValue("owned_2", 0L);
			this.needMaterials.Add(item3);
		}

		public class Attribute
		{
			public int attributeType;
			public int value;
		}

		public class Material
		{
			public string materialId;
			public int quantity;
			public string materialName;
			public int owned;
		}

		public class Parameter
		{
			public List<Attribute> attributeAttackList;
			public List<Attribute> attributeDefenseList;
			public int equipmentLevel;
			public int hp;
			public int attack;
			public int defense;
			public int mattack;
			public int mdefense;
			public int evasion;
			public int critical;
			public int slotCount;
			public int initialRune;

			/// <summary>
			/// Each elemental key falls back to -1, which addAttribute treats as absent. The lists
			/// therefore hold one Attribute per key present, in type order 0 to 6. Example: only
			/// attack_fire 10 and attack_dark 4 give attributeAttackList [(0, 10), (6, 4)]. A -1
			/// sent in the JSON is dropped the same way.
			/// </summary>
			public Parameter(JsonDictionary raw)
			{
				this.attributeAttackList = new List<Attribute>();
				int fire = (int)raw.GetValue("attack_fire", -1L);
				this.addAttribute(this.attributeAttackList, 0, fire);
				int water = (int)raw.GetValue("attack_water", -1L);
				this.addAttribute(this.attributeAttackList, 1, water);
				int wood = (int)raw.GetValue("attack_wind", -1L);
				this.addAttribute(this.attributeAttackList, 2, wood);
				int gold = (int)raw.GetValue("attack_thunder", -1L);
				this.addAttribute(this.attributeAttackList, 3, gold);
				int soil = (int)raw.GetValue("attack_earth", -1L);
				this.addAttribute(this.attributeAttackList, 4, soil);
				int yang = (int)raw.GetValue("attack_holy", -1L);
				this.addAttribute(this.attributeAttackList, 5, yang);
				int yin = (int)raw.GetValue("attack_dark", -1L);
				this.addAttribute(this.attributeAttackList, 6, yin);
				this.attributeDefenseList = new List<Attribute>();
				int fire2 = (int)raw.GetValue("defense_fire", -1L);
				this.addAttribute(this.attributeDefenseList, 0, fire2);
				int water2 = (int)raw.GetValue("defense_water", -1L);
				this.addAttribute(this.attributeDefenseList, 1, water2);
				int wood2 = (int)raw.GetValue("defense_wind", -1L);
				this.addAttribute(this.attributeDefenseList, 2, wood2);
				int gold2 = (int)raw.GetValue("defense_thunder", -1L);
				this.addAttribute(this.attributeDefenseList, 3, gold2);
				int soil2 = (int)raw.GetValue("defense_earth", -1L);
				this.addAttribute(this.attributeDefenseList, 4, soil2);
				int yang2 = (int)raw.GetValue("defense_holy", -1L);
				this.addAttribute(this.attributeDefenseList, 5, yang2);
				int yin2 = (int)raw.GetValue("defense_dark", -1L);
				this.addAttribute(this.attributeDefenseList, 6, yin2);
				// Unlike the elemental keys, these plain stats fall back to 0, so they are always
				// set.
				this.equipmentLevel = (int)raw.GetValue("equipment_level", 0L);
				this.hp = (int)raw.GetValue("hp", 0L);
				this.attack = (int)raw.GetValue("attack", 0L);
				this.defense = (int)raw.GetValue("defense", 0L);
				this.mattack = (int)raw.GetValue("mattack", 0L);
				this.mdefense = (int)raw.GetValue("mdefense", 0L);
				this.evasion = (int)raw.GetValue("evasion", 0L);
				this.critical = (int)raw.GetValue("critical", 0L);
				this.slotCount = (int)raw.GetValue("slot_count", 0L);
				this.initialRune = (int)raw.GetValue("initial_rune", 0L);
			}

			/// <summary>
			/// Skips the sentinel -1. Any other value, including 0, is appended with the given type
			/// number.
			/// </summary>
			private void addAttribute(List<Attribute> attributeList, int attributeType, int value)
			{
				if (value == -1)
				{
					return;
				}
				Attribute item = new Attribute();
				item.attributeType = attributeType;
				item.value = value;
				attributeList.Add(item);
			}
		}

		/// <summary>
		/// The numbers 0 to 6 match the order in which Parameter passes the elemental keys to
		/// addAttribute.
		/// </summary>
		public static class Constants
		{
			public const int TypeAttributeFire = 0;
			public const int TypeAttributeWater = 1;
			public const int TypeAttributeWood = 2;
			public const int TypeAttributeGold = 3;
			public const int TypeAttributeSoil = 4;
			public const int TypeAttributeYang = 5;
			public const int TypeAttributeYin = 6;
		}
	}
}
