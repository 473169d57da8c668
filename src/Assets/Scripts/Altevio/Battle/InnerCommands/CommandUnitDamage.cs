/*
 * Command that applies and shows one hit on a unit. The constructor copies the JSON node into
 * fields, resolves the unit, and queues the damage sprite sheet and the attribute effect for
 * loading, so those assets are requested when the tree is built rather than when the hit plays.
 * OnInitialize then shows the damage number and picks a voice. It reduces life and soul, and
 * applies states, buffs and debuffs. It plays the damage motion, red tint and shake, then plays
 * the sound and handles any drop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Battle.InnerCommands
{
    public class CommandUnitDamage : Command
    {
        readonly int charaIndex;
        readonly int value;
        readonly int soul;
        readonly bool critical;
        readonly List<string> states;
        readonly List<string> buffs;
        readonly List<string> debuffs;
        readonly string attribute;
        readonly int attributeBonus;
        BattleUnit unit;
        readonly string soundName;
        readonly JsonObject drop;

        public CommandUnitDamage(JsonDictionary raw) : base(raw)
        {
            m_breakType = BREAKTYPE_MANUAL;
            // Shake below receives m_frameMax / 30f, so 6 frames give 0.2.
            m_frameMax = 6;

            this.charaIndex = (int)raw["chara"];
            this.value = (int)raw["value"];
            // Optional keys default as follows: soul 0 (no soul loss), attribute empty (no hit
            // effect), attribute_bonus 1, sound_name empty, drop null. "critical" is read with no
            // default.
            this.soul = raw.ContainsKey("soul") ? (int)raw["soul"] : 0;
            this.critical = (bool)raw["critical"];

            // states, buffs and debuffs stay null when their key is absent, and a null list makes
            // OnInitialize skip applying it. Each element is stored through ToString.
            var stateCollection = (JsonCollection)(raw.ContainsKey("states") ? raw["states"] : null);
            if (stateCollection != null)
            {
                this.states = stateCollection.ConvertAll<string>((i) => i.ToString());
            }

            var buffCollection = (JsonCollection)(raw.ContainsKey("buffs") ? raw["buffs"] : null);
            if (buffCollection != null)
            {
                this.buffs = buffCollection.ConvertAll<string>((i) => i.ToString());
            }

            var debuffCollection = (JsonCollection)(raw.ContainsKey("debuffs") ? raw["debuffs"] : null);
            if (debuffCollection != null)
            {
                this.debuffs = debuffCollection.ConvertAll<string>((i) => i.ToString());
            }

            unit = BattleEngine.Instance.UnitManager.Get(charaIndex);
            SingletonComponent<SpriteSheetService>.Instance.AddLoadable(unit.model, "damage");
            EffectSpawner.Instance.PreLoad("BattleImages/Lwf/attribute_effect/attribute_effect");

            this.attribute = raw.ContainsKey("attribute") ? (string)raw["attribute"] : string.Empty;
            this.attributeBonus = raw.ContainsKey("attribute_bonus") ? (int)raw["attribute_bonus"] : 1;

            this.soundName = raw.ContainsKey("sound_name") ? (string)raw["sound_name"] : string.Empty;

            this.drop = raw.ContainsKey("drop") ? raw["drop"] : null;
        }

        protected override void OnDispose()
        {
            unit = null;
        }

        protected override void OnInitialize()
        {
            DamageSpawner.Instance.SpawnDamage(unit.GameObject.transform.position, value, critical);

            // Life here is still the pre-hit value because CalcLife runs further down. The dying
            // voice takes precedence, and the plain damage voice is tried only when that check
            // fails.
            if (BattleRules.CanPlayDyingVoice(unit.nowLife, unit.maxLife, value))
            {
                engine.Resources.LoadAndPlayVoice(unit.cardId, "_10060007");
            }
            else if (BattleRules.CanPlayDamageVoice()) {
                engine.Resources.LoadAndPlayVoice(unit.cardId, "_10060006");
            }

            if (!string.IsNullOrEmpty(attribute))
            {
                EffectSpawner.Instance.SpawnHitEffect(unit.footPosition, attribute, attributeBonus);
            }

            // Life drops by value. When the command comes from CommandDamage, value is at least 1.
            unit.CalcLife(-value);

            // Soul is reduced, with its effect and number shown, only for a positive soul amount.
            if (soul > 0)
            {
                unit.CalcSoul(-soul);
                EffectSpawner.Instance.SpawnSoulEffect(unit.footPosition);
                DamageSpawner.Instance.SpawnSoulDamage(unit.GameObject.transform.position, 1);
            }

            if (this.states != null)
            {
                unit.AddBadStates(this.states);
            }

            if (this.buffs != null)
            {
                unit.SetBuffs(buffs);
            }

            if (this.debuffs != null)
            {
                unit.SetDebuffs(debuffs);
            }

            // UpdateIndicator runs after life, soul, states, buffs and debuffs have all been
            // changed.
            unit.UpdateIndicator();
            unit.PlayMotion("damage", 0, false);
            unit.ChangeColor("red");
            unit.Shake(this.m_frameMax / 30f);

            engine.Resources.LoadAndPlaySound(this.soundName);

            DebugPanel.LogDamage(unit, value, critical, states);

            // The drop value is converted to long for the drop effect and to int for AddBox.
            if(drop != null)
            {
                var item = (JsonObject)drop;
                EffectSpawner.Instance.SpawnDropEffect(unit.footPosition, (long)item);
                this.engine.AddBox((int)item);
            }
        }
    }
}
