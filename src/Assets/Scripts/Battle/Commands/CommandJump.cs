/*
 * Lifts a unit along a half sine arc as the command's ratio advances, then sets its height back to
 * zero on finish.
 */
using System;
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle.Commands
{
	public class CommandJump : Command
	{
		private readonly int charaIndex;
		private readonly float height;

		private BattleUnit unit;

		public CommandJump(JsonDictionary raw)
			: base(raw)
		{
			charaIndex = (int)raw["chara"];
			height = (float)raw["height"] * 0.09784999f;
		}

		protected override void OnDispose()
		{
			unit = null;
		}

		protected override void OnInitialize()
		{
			unit = engine.UnitManager.Get(charaIndex);
		}

		protected override void OnUpdate()
		{
			// If ratio runs from 0 to 1, the height peaks at ratio 0.5, where sin(π/2) is 1, and
			// is 0 at both ends.
			float num = Mathf.Sin(ratio * (float)Math.PI);
			unit.SetHeight(height * num);
			// Moving to the unchanged grid position re-places the unit so the new height takes
			// effect.
			unit.Move(unit.gridPosition);
		}

		protected override void OnFinish()
		{
			unit.SetHeight(0f);
			unit.Move(unit.gridPosition);
		}
	}
}
