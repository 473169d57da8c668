/*
 * Parses the result of a card synthesis into a Diff of changed stats and a Card holding the latest
 * card data. Each part is built only when its key exists and is non-null, so either one can stay
 * null. Diff copies the stat values and, when a skills array is present, builds one Skill from
 * each element by passing it to the Skill constructor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Synthesize {
		/// <summary>
		/// 変更点クラス
		/// </summary>
		public Diff diff;
		
		/// <summary>
		/// 最新のカード情報
		/// </summary>
		public Card card;
		
		public Synthesize(JsonDictionary raw){
			if(raw == null)
				return;
			// The null check leaves diff itself null for a null value, rather than producing a
			// Diff whose fields are all 0.
			if(raw.ContainsKey("diff") && raw["diff"] != null){
				JsonDictionary diffJsonDictionary = (JsonDictionary)raw["diff"];
				this.diff = new Diff(diffJsonDictionary);
			}
			
			if(raw.ContainsKey("card") && raw["card"] != null){
				JsonDictionary cardJsonDictionary = (JsonDictionary)raw["card"];
				this.card = new Card(cardJsonDictionary);
			}
		}
		
		public class Diff
		{
			/// <summary>カードシーケンスID</summary>
			public long cardSeqId;
			/// <summary>経験値</summary>
			public long exp;
			/// <summary>レベル</summary>
			public long level;
			/// <summary>MAX HP</summary>
			public long maxHp;
			/// <summary>STR</summary>
			public long str;
			/// <summary>INT</summary>
			public long inte;
			/// <summary>VIT</summary>
			public long vit;
			/// <summary>AGI</summary>
			public long agi;
			/// <summary>PIE</summary>
			public long pie;
			/// <summary>LUK</summary>
			public long luk;
			/// <summary>スキル</summary>
			public List<Skill> skillList;
			
			public Diff(JsonDictionary jsonDictionary){
				if(jsonDictionary == null)
					return;
				this.cardSeqId = jsonDictionary.GetValue("card_seq_id", 0L);
				this.level = jsonDictionary.GetValue("level", 0L);
				this.exp = jsonDictionary.GetValue("exp", 0L);
				this.maxHp = jsonDictionary.GetValue("max_hp", 0L);
				this.str = jsonDictionary.GetValue("str", 0L);
				this.inte = jsonDictionary.GetValue("inte", 0L);
				this.vit = jsonDictionary.GetValue("vit", 0L);
				this.agi = jsonDictionary.GetValue("agi", 0L);
				this.pie = jsonDictionary.GetValue("pie", 0L);
				this.luk = jsonDictionary.GetValue("luk", 0L);
				// skillList stays null when the skills key is absent or null, and is an empty list
				// only when the array is empty.
				if(jsonDictionary.ContainsKey("skills") && jsonDictionary["skills"] != null){
					this.skillList = new List<Skill>();
					JsonCollection skillCollection = (JsonCollection)jsonDictionary["skills"];
					skillCollection.ForEach((dictionary) => {
						skillList.Add(new Skill((JsonDictionary)dictionary));
					});
				}
			}
		}
	}
}
