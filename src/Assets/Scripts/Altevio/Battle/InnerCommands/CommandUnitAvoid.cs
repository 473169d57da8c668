/*
 * Command that shows a dodge on one unit. It spawns the avoid indicator at the unit's position,
 * plays a voice line when BattleRules allows it, logs the dodge and finishes.
 */
using UnityEngine;

namespace Quavibex.Battle.InnerCommands
{
    public class CommandUnitAvoid : Command
    {
        BattleUnit unit;

        public CommandUnitAvoid(JsonDictionary raw) : base(raw)
        {
            m_breakType = BREAKTYPE_MANUAL;

            var charaIndex = (int)raw["chara"];
            // The unit is resolved in the constructor, which runs while the tree is built, and the
            // reference is released in OnDispose.
            unit = BattleEngine.Instance.UnitManager.Get(charaIndex);
        }

        protected override void OnDispose()
        {
            unit = null;
        }

        protected override void OnInitialize()
        {
            DamageSpawner.Instance.SpawnAvoid(unit.GameObject.transform.position);

            if (BattleRules.CanPlayAvoidVoice())
            {
                engine.Resources.LoadAndPlayVoice(unit.cardId, "_10060009");
            }

            DebugPanel.LogAvoid(unit);

            Finish();
        }
    }
}
