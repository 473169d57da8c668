/*
 * Resets the battle camera, then shakes it on all three axes by the scaled 'value' entry for the
 * command's frame count divided by 30.
 */
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle.Commands
{
	public class CommandShake : Command
	{
		private readonly float range;

		public CommandShake(JsonDictionary raw)
			: base(raw)
		{
			range = (float)raw["value"] * 0.0033f;
		}

		protected override void OnInitialize()
		{
			SingletonComponent<BattleCamera>.Instance.Reset();
			SingletonComponent<BattleCamera>.Instance.Shake(Vector3.one * range, m_frameMax / 30f);
		}
	}
}
