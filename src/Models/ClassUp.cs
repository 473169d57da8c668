/*
 * Parses a class-up offer: a cost, two required items each with id, icon, name, needed and held
 * quantity, plus an optional Diff block and an optional simulate_card parsed as a full Card. Diff
 * holds a card sequence id, seven stat values and a skill list built from "delete_skills". Nested
 * blocks are built only when their key holds a non-null value.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class ClassUp
	{
		public long cost;
		public long classItemId;
		public long classItemIconId;
		public string classItemName;
		public long classItemNeedQuantity;
		public long classItemQuantity;
		public long chaosLawItemId;
		public long chaosLawItemIconId;
		public string chaosLawItemName;
		public long chaosLawItemNeedQuantity;
		public long chaosLawItemQuantity;
		public Diff diff;
		public Card simulateCard;

		public ClassUp(JsonDictionary jsonDictionary)
		{
			// A null dictionary leaves all fields at defaults, with diff and simulateCard null.
			if (jsonDictionary == null) return;

			cost = jsonDictionary.GetValue("cost", 0L);
			classItemId = jsonDictionary.GetValue("class_item_id", 0L);
			classItemIconId = jsonDictionary.GetValue("class_item_icon_id", 0L);
			classItemName = jsonDictionary.GetValue("class_item_name", string.Empty);
			classItemNeedQuantity = jsonDictionary.GetValue("class_item_need_quantity", 0L);
			classItemQuantity = jsonDictionary.GetValue("class_item_quantity", 0L);
			chaosLawItemId = jsonDictionary.GetValue("chaos_law_item_id", 0L);
			chaosLawItemIconId = jsonDictionary.GetValue("chaos_law_item_icon_id", 0L);
			chaosLawItemName = jsonDictionary.GetValue("chaos_law_item_name", string.Empty);
			chaosLawItemNeedQuantity = jsonDictionary.GetValue("chaos_law_item_need_quantity", 0L);
			chaosLawItemQuantity = jsonDictionary.GetValue("chaos_law_item_quantity", 0L);

			// diff and simulateCard stay null whenever their key is missing or null.
			if (jsonDictionary.ContainsKey("diff") && jsonDictionary["diff"] != null)
			{
				var diffRaw = (JsonDictionary)jsonDictionary["diff"];
				diff = new Diff(diffRaw);
			}

			if (jsonDictionary.ContainsKey("simulate_card") && jsonDictionary["simulate_card"] != null)
			{
				var simulateCardRaw = (JsonDictionary)jsonDictionary["simulate_card"];
				// simulateCard goes through Card's full Update path, including the jobId fallback
				// taken from cardId.
				simulateCard = new Card(simulateCardRaw);
			}
		}

		/// <summary>
		/// Stat values plus skills listed under "delete_skills", keyed by card_seq_id.
		/// </summary>
		public class Diff
		{
			public long cardSeqId;
			public long maxHp;
			public long str;
			public long inte;
			public long vit;
			public long agi;
			public long pie;
			public long luk;
			public List<Skill> skillList;

			public Diff(JsonDictionary jsonDictionary)
			{
				if (jsonDictionary == null) return;

				cardSeqId = jsonDictionary.GetValue("card_seq_id", 0L);
				maxHp = jsonDictionary.GetValue("max_hp", 0L);
				str = jsonDictionary.GetValue("str", 0L);
				inte = jsonDictionary.GetValue("inte", 0L);
				vit = jsonDictionary.GetValue("vit", 0L);
				agi = jsonDictionary.GetValue("agi", 0L);
				pie = jsonDictionary.GetValue("pie", 0L);
				luk = jsonDictionary.GetValue("luk", 0L);

				// skillList is created before the check, so it is empty rather than null when
				// "delete_skills" is absent.
				skillList = new List<Skill>();
				if (jsonDictionary.ContainsKey("delete_skills") && jsonDictionary["delete_skills"] != null)
				{
					((JsonCollection)jsonDictionary["delete_skills"]).ForEach(skill => skillList.Add(new Skill((JsonDictionary)skill)));
				}
			}
		}
	}
}
