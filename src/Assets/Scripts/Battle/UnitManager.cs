/*
 * Owns the list of battle units for the current scene. Create builds each unit from JSON through
 * UnitFactory, decides once whether the battle runs at high speed, and then initializes every unit
 * with that flag; Reload disposes the old units first. The lookup methods search by list index, by
 * side and slot, or by the leader flag.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Battle
{
	// バトル中の主役
	public class UnitManager
	{
		private List<BattleUnit> units;

		public UnitManager()
		{
			this.units = new List<BattleUnit>();
		}

		public void Create(JsonCollection unitsJson)
		{
			BattleEngine engine = BattleEngine.Instance;
			engine.BattleUI.Reset();
			// High speed starts on in demo mode once DemoCount exceeds 2; the loop below can also
			// switch it on.
			bool isHighSpeed = BattleEngine.Instance.Shared.IsDemo && BattleEngine.Instance.Shared.DemoCount > 2;
			for(int i=0; i < unitsJson.Count; i++)
			{
				BattleUnit unit = UnitFactory.CreateUnit((JsonDictionary)unitsJson[i]);
				this.units.Add(unit);

                // 図鑑デモのゴリラ戦だったら高速化する
                if(unit.model.jobId == 502) {
                    isHighSpeed = true;
                }
			}

            if(isHighSpeed) {
                BattleCamera.Instance.Zoom(0.78f);
            }

			// Initialization is a second pass because a unit with jobId 502 late in the list can
			// still switch high speed on for the units created before it.
			for(int i=0; i < this.units.Count; i++)
			{
				this.units[i].Initialize(isHighSpeed);
			}
		}

		public void Reload(JsonCollection units)
		{
			Clear();
			Create(units);
		}

		/// <summary>
		/// Only units whose isLeft is false are reset; left-side units keep their state.
		/// </summary>
		public void Reset()
		{
			units.ForEach(unit=>{
				if(!unit.isLeft)
				{
					unit.Reset();
				}
			});
		}

		public void Clear()
		{
			units.RemoveAll(unit=>{
				unit.Dispose();
				return true;
			});
		}

		#region 取得系
		public bool Contains(string side, long slot)
		{
			return units.Find(unit=>{
				return unit.side == side && unit.slot == slot;
			}) != null;
		}

		public BattleUnit[] GetAll()
		{
			return this.units.ToArray();
		}
		public BattleUnit[] GetAll(string side)
		{
			List<BattleUnit> results = units.FindAll(unit=>{
				return unit.side == side;
			});
			return results.ToArray();
		}
		/// <summary>
		/// An index of zero or less, or at or past the count, falls back to the first unit; index 3
		/// of five units returns units[3].
		/// </summary>
		public BattleUnit Get(int index)
		{
			if(index <= 0 || index >= units.Count)
			{
				return units[0];
			}
			return this.units[index];
		}
		/// <summary>
		/// Returns null when no unit has both the given side and slot.
		/// </summary>
		public BattleUnit Get(string side, long slot)
		{
			return units.Find(unit => {
				return unit.side == side && unit.slot == slot;
			});
		}
		public int GetIndex(BattleUnit unit)
		{
			return this.units.IndexOf(unit);
		}
		/// <summary>
		/// Defaults to the right side and returns null if that side has no leader.
		/// </summary>
		public BattleUnit GetLeader(string side = "right")
		{
			return units.Find(unit=>{
				return unit.side == side && unit.leader;
			});
		}
		#endregion

		public void HideUnits()
		{
		}
		public void ShowEnemyNames()
		{
		}

		public void SetColorMatrix(float[] matrix)
		{
		}
	}
}
