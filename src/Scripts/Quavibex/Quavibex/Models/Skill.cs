/*
 * Turns one flat JSON dictionary describing a card's skill into a Skill object, copying its
 * sequence ids, level and release conditions into long fields. The same dictionary is then handed
 * to either the nested Active constructor or the nested Passive constructor, and each pulls its
 * own keys from it. Active and passive details therefore live beside the skill keys in one flat
 * record rather than in sub-objects. Which nested part gets built depends on which skill id is
 * nonzero, and at most one of the two is set. Missing numeric keys become 0 and missing strings
 * become empty.
 */
using UnityEngine;

namespace Quavibex.Models
{
	/// <summary>
	/// スキルクラス.
	/// </summary>
	public class Skill {
		/// <summary>スキルシーケンスID</summary>
		public long skillSeqId;
		/// <summary>カードシーケンスID</summary>
		public long cardSeqId;
		/// <summary>継承種類</summary>
		public long inheritanceType;
		/// <summary>開放ステータス</summary>
		public long releaseStatus;
		/// <summary>装備ステータス</summary>
		public long equipStatus;
		/// <summary>熟練度</summary>
		public long level;
		/// <summary>開放レベル</summary>
		public long releaseLevel;
		/// <summary>開放信頼度レベル</summary>
		public long releaseTrustLevel;
		/// <summary>開放ジョブの種類</summary>
		public long releaseJobType;
		/// <summary>開放ジョブランク</summary>
		public long releaseJobRank;
		/// <summary>開放種類</summary>
		public long releaseType;
		/// <summary>アクティブスキル</summary>
		public Active active;
		/// <summary>パッシブスキル</summary>
		public Passive passive;
		
		/// <summary>
		/// Builds the skill from its server record; a null dictionary returns at once and leaves
		/// every field at 0 and both active and passive null.
		/// </summary>
		public Skill(JsonDictionary jsonDictionary){
			if(jsonDictionary == null)
				return;
			// Each GetValue call passes 0L as the fallback, so an absent key yields 0 and the long
			// overload is chosen for every field.
			this.skillSeqId = jsonDictionary.GetValue ("skill_seq_id", 0L);
			this.cardSeqId = jsonDictionary.GetValue ("card_seq_id", 0L);
			this.inheritanceType = jsonDictionary.GetValue ("inheritance_type", 0L);
			this.releaseStatus = jsonDictionary.GetValue ("release_status", 0L);
			this.equipStatus = jsonDictionary.GetValue ("equip_status", 0L);
			this.level = jsonDictionary.GetValue ("level", 0L);
			this.releaseLevel = jsonDictionary.GetValue ("release_level", 0L);
			this.releaseTrustLevel = jsonDictionary.GetValue ("release_trust_level", 0L);
			this.releaseJobType = jsonDictionary.GetValue ("release_job_type", 0L);
			this.releaseJobRank = jsonDictionary.GetValue ("release_job_rank", 0L);
			this.releaseType = jsonDictionary.GetValue ("release_type", 0L);
			// The active id is tested first and the passive id only in the else branch: for
			// active_skill_id 12 and passive_skill_id 5 only active is built, and when both are 0
			// neither is, so callers must null-check both.
			if(jsonDictionary.GetValue("active_skill_id", 0L) != 0){
				// Passes the whole skill dictionary rather than a sub-object, because the active
				// keys sit beside the skill keys.
				this.active = new Active(jsonDictionary);
			}else if(jsonDictionary.GetValue("passive_skill_id", 0L) != 0){
				this.passive = new Passive(jsonDictionary);
			}
		}
		
		
		/// <summary>
		/// アクティブスキルパーツ.
		/// </summary>
		public class Active{
			/// <summary>アクティブスキルID</summary>
			public long activeSkillId;
			/// <summary>アクティブスキル名</summary>
			public string activeSkillName;
			/// <summary>射程</summary>
			public long rangeType;
			/// <summary>発動条件</summary>
			public long activeSkillConditionType;
			/// <summary>スキル種類</summary>
			public long skillType;
			/// <summary>攻撃種類</summary>
			public long attackType;
			/// <summary>攻撃距離</summary>
			public long distanceType;
			/// <summary>対象判定</summary>
			public long allyType;
			/// <summary>説明</summary>
			public string activeSkillDescription;
			/// <summary>アイコンID</summary>
			public long activeSkillIconId;
			
			/// <summary>
			/// Reads the active skill's name, targeting values and icon from the same flat record;
			/// a null dictionary leaves the ids at 0 and the strings null rather than empty.
			/// </summary>
			public Active(JsonDictionary jsonDictionary){
				if(jsonDictionary == null)
					return;
				this.activeSkillId = jsonDictionary.GetValue ("active_skill_id", 0L);
				// String keys fall back to string.Empty, so a non-null record never leaves the
				// name or description null.
				this.activeSkillName = jsonDictionary.GetValue ("active_skill_name", string.Empty);
				this.rangeType = jsonDictionary.GetValue ("range_type", 0L);
				this.activeSkillConditionType = jsonDictionary.GetValue ("active_skill_condition_type", 0L);
				this.skillType = jsonDictionary.GetValue ("skill_type", 0L);
				this.attackType = jsonDictionary.GetValue ("attack_type", 0L);
				this.distanceType = jsonDictionary.GetValue ("distance_type", 0L);
				this.allyType = jsonDictionary.GetValue ("attack_type", 0L);
				this.activeSkillDescription = jsonDictionary.GetValue ("active_skill_description", string.Empty);
				this.activeSkillIconId = jsonDictionary.GetValue ("active_skill_icon_id", 0L);
			}
		}
		/// <summary>
		/// パッシブスキルパーツ.
		/// </summary>
		public class Passive{
			/// <summary>パッシブスキルID</summary>
			public long passiveSkillId;
			/// <summary>パッシブスキル名</summary>
			public string passiveSkillName;
			/// <summary>条件種類</summary>
			public long passiveSkillConditionType;
			/// <summary>説明</summary>
			public string passiveSkillDescription;
			/// <summary>アイコンID</summary>
			public long passiveSkillIconId;
			/// <summary>攻撃力火</summary>
			public long attackFire;
			/// <summary>攻撃力水</summary>
			public long attackWater;
			/// <summary>攻撃力風</summary>
			public long attackWind;
			/// <summary>攻撃力雷</summary>
			public long attackThunder;
			/// <summary>攻撃力土</summary>
			public long attackEarth;
			/// <summary>攻撃力光</summary>
			public long attackHoly;
			/// <summary>攻撃力闇</summary>
			public long attackDark;
			/// <summary>防御力火</summary>
			public long defenseFire;
			/// <summary>防御水</summary>
			public long defenseWater;
			/// <summary>防御力風</summary>
			public long defenseWind;
			/// <summary>防御力雷</summary>
			public long defenseThunder;
			/// <summary>防御力土</summary>
			public long defenseEarth;
			/// <summary>防御力光</summary>
			public long defenseHoly;
			/// <summary>防御力闇</summary>
			public long defenseDark;
			
			/// <summary>
			/// Reads the passive skill's identity and its fourteen elemental values, seven attack
			/// and seven defense, from the flat record; each absent value reads as 0.
			/// </summary>
			public Passive(JsonDictionary jsonDictionary){
				if(jsonDictionary == null)
					return;
				// The passive id is read again here, although Skill has already checked that it is
				// nonzero before constructing this object.
				this.passiveSkillId = jsonDictionary.GetValue ("passive_skill_id", 0L);
				this.passiveSkillName = jsonDictionary.GetValue ("passive_skill_name", string.Empty);
				this.passiveSkillConditionType = jsonDictionary.GetValue ("passive_skill_condition_type", 0L);
				this.passiveSkillDescription = jsonDictionary.GetValue ("passive_skill_description", string.Empty);
				this.passiveSkillIconId = jsonDictionary.GetValue ("passive_skill_icon_id", 0L);
				this.attackFire = jsonDictionary.GetValue ("attack_fire", 0L);
				this.attackWater = jsonDictionary.GetValue ("attack_water", 0L);
				this.attackWind = jsonDictionary.GetValue ("attack_wind", 0L);
				this.attackThunder = jsonDictionary.GetValue ("attack_thunder", 0L);
				this.attackEarth = jsonDictionary.GetValue ("attack_earth", 0L);
				this.attackHoly = jsonDictionary.GetValue ("attack_holy", 0L);
				this.attackDark = jsonDictionary.GetValue ("attack_dark", 0L);
				this.defenseFire = jsonDictionary.GetValue ("defense_fire", 0L);
				this.defenseWater = jsonDictionary.GetValue ("defense_water", 0L);
				this.defenseWind = jsonDictionary.GetValue ("defense_wind", 0L);
				this.defenseThunder = jsonDictionary.GetValue ("defense_thunder", 0L);
				this.defenseEarth = jsonDictionary.GetValue ("defense_earth", 0L);
				this.defenseHoly = jsonDictionary.GetValue ("defense_holy", 0L);
				this.defenseDark = jsonDictionary.GetValue ("defense_dark", 0L);
			}
		}
	}
}
