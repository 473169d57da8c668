/*
 * Revives, applies bad states and debuffs, and heals one unit in a single initialize step, then
 * finishes at once; positive heals also show a popup and a green tint, which OnFinish turns back
 * to white.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandRecovery : Command
	{
		private readonly int charaIndex;

		private readonly bool revive;

		private readonly int value;

		private readonly JsonCollection states;

		private readonly JsonCollection debuffs;

		private readonly string soundName;

		private BattleUnit unit;

		public CommandRecovery(JsonDictionary raw)
			: base(raw)
		{
			m_breakType = BREAKTYPE_MANUAL;
			m_frameMax = 10f;
			charaIndex = (int)raw["chara"];
			revive = (raw.ContainsKey("revive") ? ((bool)raw["revive"]) : false);
			value = (raw.ContainsKey("value") ? ((int)raw["value"]) : 0);
			states = (JsonCollection)(raw.ContainsKey("states") ? raw["states"] : null);
			debuffs = (JsonCollection)(raw.ContainsKey("debuffs") ? raw["debuffs"] : null);
			soundName = (raw.ContainsKey("sound_name") ? ((string)raw["sound_name"]) : string.Empty);
			// The unit is looked up while the command is built, and a revive is simulated at that
			// point, before the visible Revive in OnInitialize.
			unit = engine.UnitManager.Get(charaIndex);
			if (revive)
			{
				unit.SimulateRevive();
			}
		}

		protected override void OnDispose()
		{
			unit = null;
		}

		protected override void OnInitialize()
		{
			if (revive)
			{
				unit.Revive();
			}
			if (states != null)
			{
				// Each JSON entry is converted to its string form before it reaches the unit.
				unit.SetBadStates(states.ConvertAll((JsonObject i) => i.ToString()));
			}
			if (debuffs != null)
			{
				unit.SetDebuffs(debuffs.ConvertAll((JsonObject i) => i.ToString()));
			}
			// CalcLife runs even when value is 0; only positive values spawn the popup, log and
			// change the color.
			unit.CalcLife(value);
			if (value > 0)
			{
				SingletonComponent<DamageSpawner>.Instance.SpawnRecovery(unit.GameObject.transform.position, value);
				DebugPanel.LogRecovery(unit, value);
				unit.ChangeColor("green");
			}
			// soundName is an empty string when 'sound_name' is absent and is passed on as it is.
			engine.Resources.LoadAndPlaySound(soundName);
			unit.UpdateIndicator();
			Finish();
		}

		protected override void OnFinish()
		{
			// Only a positive heal tinted the unit green, so only then is the color reset.
			if (value > 0)
			{
				unit.ChangeColor("white");
			}
		}
	}
}
