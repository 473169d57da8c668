/*
 * Extends Card with battle state for one unit: life and soul counters, side, skill id, effect
 * lists and a layout proportion, read in Initialize after Card's own fields. Battle code then
 * changes this state through CalcLife and CalcSoul, which clamp the counters, and through the
 * effect setters. isStun and isDeath are derived from the counters, and in a demo battle CalcLife
 * keeps the left-side leader at 1 life.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Unit : Card
	{
		private static Converter<JsonObject, string> _achive = (i) => { return i.ToString();};
		private static Converter<JsonObject, string> _addBuff = (i) => { return i.ToString();};
		private static Converter<JsonObject, string> _addDebuff = (i) => { return i.ToString();};
		private static Converter<JsonObject, string> _addBadState = (i) => { return i.ToString();};

		public Unit(JsonDictionary raw) : base(raw) { }
		public string[] animations { get; private set; }
		public long maxLife { get; private set; }
		public long nowLife { get; private set; }
		public long nowSoul { get; private set; }
		public string side { get; private set; }
		public long skillId { get; private set; }
		public bool civilian { get; private set; }
		public long attribute { get; private set; }
		public List<string> buffs { get; private set; }
		public List<string> debuffs { get; private set; }
		public List<string> badStates { get; private set; }

		public Proportion proportion { get; private set; }
		public Vector2 center { get { return new Vector2 ((float)proportion.x, (float)proportion.y); } }
		public Vector2 size { get { return new Vector2 ((float)proportion.width, (float)proportion.height); } }

		public bool isLeft { get { return this.side == "left"; } }
		public bool isStun { get { return this.nowLife <= 0; } }
		/// <summary>
		/// isStun is true once life reaches 0, while isDeath also needs soul at 0, so a stunned
		/// unit with soul left is not dead.
		/// </summary>
		public bool isDeath { get { return this.nowLife <= 0 && this.nowSoul <= 0; } }

		protected override void Initialize (JsonDictionary raw)
		{
			base.Initialize (raw);

			// animations is null when its key is absent, whereas the three effect lists below are
			// always created and stay empty if their key is missing.
			this.animations = raw.ContainsKey ("animations") ? ((JsonCollection)raw["animations"]).ConvertAll<string>(_achive).ToArray() : null;
			this.maxLife = raw.ContainsKey ("max_life") ? (int)raw["max_life"] : 1;
			this.nowLife = raw.ContainsKey ("now_life") ? (int)raw["now_life"] : 1;
			this.maxSoul = raw.ContainsKey ("max_soul") ? (int)raw["max_soul"] : 1;
			this.nowSoul = raw.ContainsKey ("now_soul") ? (int)raw["now_soul"] : 1;
			this.side = raw.ContainsKey ("side") ? (string)raw["side"] : string.Empty;
			// A positive skill id held by LWFBundleLoader takes precedence over the record's
			// skill_id; otherwise a missing or null skill_id gives 0.
			if(LWFBundleLoader.skillId > 0) {
				this.skillId = LWFBundleLoader.skillId;
			} else {
				this.skillId = raw.ContainsKey ("skill_id") && raw["skill_id"] != null ? (int)raw["skill_id"] : 0;
			}
			this.civilian = raw.ContainsKey ("civilian") ? (bool)raw["civilian"] : false;
			this.attribute = raw.ContainsKey ("attribute") ? (int)raw["attribute"] : 0;
			this.buffs = new List<string>();
			if (raw.ContainsKey ("buffs")) {
				this.buffs.AddRange(((JsonCollection)raw["buffs"]).ConvertAll<string>(_addBuff));
			}
			this.debuffs = new List<string>();
			if (raw.ContainsKey ("debuffs")) {
				this.debuffs.AddRange(((JsonCollection)raw["debuffs"]).ConvertAll<string>(_addDebuff));
			}
			this.badStates = new List<string>();
			if (raw.ContainsKey ("states")) {
				this.badStates.AddRange(((JsonCollection)raw["states"]).ConvertAll<string>(_addBadState));
			}
			this.proportion = new Proportion ((JsonDictionary)(raw.ContainsKey ("proportion") ? raw ["proportion"] : null));
		}

		/// <summary>
		/// Restores life to maxLife and clears all effects through Revive; soul is left unchanged.
		/// </summary>
		public void Reset()
		{
			this.nowLife = this.maxLife;
			Revive();
		}

		public void Revive()
		{
			ClearEffects ();
		}

		public void ClearEffects()
		{
			this.buffs.Clear ();
			this.debuffs.Clear ();
			this.badStates.Clear ();
		}

		/// <summary>
		/// Adds value and clamps the result to the range 0 to maxLife: with maxLife 100 and nowLife
		/// 30, a value of -50 gives 0 and clears all effects, while +90 gives 100.
		/// </summary>
		public void CalcLife(long value)
		{
			this.nowLife += value;
			if(this.nowLife >= this.maxLife) {
				this.nowLife = this.maxLife;
			} else if(this.nowLife <= 0) {
				this.nowLife = 0;
				ClearEffects();
			}
			// デモバトルは味方のHP1を保障する
			if (SingletonComponent<BattleEngine>.Instance.Shared.IsDemo) {
				// This runs after the clamp and ClearEffects, so the left-side leader is set back
				// to 1 life but keeps no effects.
				if (this.nowLife == 0 && this.isLeft && this.leader)
					this.nowLife = 1;
			}
		}

		public void CalcSoul(long value)
		{
			// Soul has only a floor at 0; no upper cap is applied.
			this.nowSoul += value;
			if (this.nowSoul <= 0) {
				this.nowSoul = 0;
			}
		}

		public void SetBuffs(List<string> buffs)
		{
			// Stores the caller's list itself, so later changes to that list show up here, and
			// ClearEffects empties it.
			this.buffs = buffs;
		}

		public void SetDebuffs(List<string> debuffs)
		{
			this.debuffs = debuffs;
		}

		public void SetBadStates(List<string> badStates)
		{
			this.badStates = badStates;
		}

		public void AddBadStates(List<string> badStates)
		{
			this.badStates.AddRange (badStates);
		}
	}
}
