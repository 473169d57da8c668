/*
 * Expands one "damage" JSON node into a small command tree for a single unit. A value of zero or
 * less counts as a miss and yields a chain holding only a dodge command. A hit yields a chain
 * holding the damage command and hit effect, followed, when "stun" or "death" is set, by a second
 * chain with the death animation and possibly an erase. All of this happens at build time,
 * including setting the unit's playDeathAnimation flag, which BattleCommandBuilder reads to add
 * the KO cut-in turn.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex.Battle.InnerCommands
{
    using Quavibex.Battle.Commands;

    public class CommandDamage
    {
        public CommandDamage() { }

        /// <summary>
        /// ダメージなどのコマンドを生成します。
        /// </summary>
        /// <param name="raw">外部から供給されるJSONデータ</param>
        /// <returns>ダメージエフェクトコマンド</returns>
        public static Command Build(JsonDictionary raw)
        {
            var charaIndex = (int)raw["chara"];
            var value = (int)raw["value"];
            var isHit = value > 0;

            // The unit is fetched while the tree is being built, so the flag set further down
            // changes before any command plays.
            var unit = BattleEngine.Instance.UnitManager.Get(charaIndex);

            var commands = new CommandSet(Json.Deserialize("{}").dictionary);

            if (!isHit)
            {
                commands.Entry(new CommandUnitAvoid(raw));

                return CreateInterruptCommand(commands);
            }

            commands.Entry(new CommandUnitDamage(raw));
            commands.Entry(CreateHitEffectCommand(raw));

            var interruptCommand = new CommandChain(new Hashtable{
                { "break_type", "none" }
            }.ToJson());

            interruptCommand.Entry(commands);

            // Either flag leads to the death animation. "stun" alone plays that animation without
            // erasing the unit.
            var willDie = raw.ContainsKey("stun") ? (bool)raw["stun"] : false;
            var willDrop = raw.ContainsKey("death") ? (bool)raw["death"] : false;

            if (!willDie && !willDrop)
            {
                return interruptCommand;
            }

            var deadCommands = new CommandChain(new Hashtable{
                { "break_type", "none" }
            }.ToJson());

            deadCommands.Entry(new CommandAnimation(new Hashtable {
                { "animation_name", "death" },
                { "chara", charaIndex }
            }.ToJson()));

            // The erase is added only for "death" and only once per unit: the first node that
            // drops the unit sets playDeathAnimation, and later nodes for the same unit skip the
            // erase.
            if(willDrop && !unit.playDeathAnimation)
            {
                unit.playDeathAnimation = true;
                deadCommands.Entry(new CommandErase(charaIndex));
            }

            // The death chain is entered after the damage set in the same chain, so it comes after
            // the damage display.
            interruptCommand.Entry(deadCommands);

            return interruptCommand;
        }

        /// <summary>
        /// 割込コマンド（ダメージとEraseコマンド等）のコマンドを作成
        /// </summary>
        /// <param name="commands">ダメージ等を発生させるコマンド</param>
        /// <returns>割込コマンド</returns>
        private static Command CreateInterruptCommand(CommandSet commands)
        {
            // Only the miss path uses this helper. The hit path builds the same kind of chain
            // inline because it may add the death chain to it.
            var interrupt = new CommandChain(new Hashtable
            {
                { "break_type", "none" }
            }.ToJson());

            interrupt.Entry(commands);

            return interrupt;
        }

        /// <summary>
        /// ヒットエフェクト生成コマンド
        /// </summary>
        /// <param name="raw">エフェクト生成データ</param>
        /// <returns>エフェクト生成コマンド</returns>
        private static CommandEffect CreateHitEffectCommand(JsonDictionary raw)
        {
            // Optional keys fall back to defaults: effect_type "unit", blend_mode "normal",
            // critical false, and "to" falls back to the hit unit's "chara". effect_name is copied
            // exactly as given.
            return new CommandEffect(new Hashtable {
                { "break_type", "auto" },
                { "effect_type", raw.ContainsKey("effect_type") ? (string)raw["effect_type"] : "unit" },
                { "effect_name", raw["effect_name"] },
                { "blend_mode", raw.ContainsKey("blend_mode") ? (string)raw["blend_mode"] : "normal" },
                { "chara", raw["chara"] },
                { "to", raw.ContainsKey("to") ? raw["to"] : raw["chara"] },
                { "critical", raw.ContainsKey("critical") ? (bool)raw["critical"] : false }
            }.ToJson());
        }
    }
}
