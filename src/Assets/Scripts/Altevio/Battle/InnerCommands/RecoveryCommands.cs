/*
 * Command set for a "recovery" node. It always holds a CommandRecovery built from the node and,
 * when the node has "effect_name", a CommandEffect after it.
 */
using System.Collections;

namespace Quavibex.Battle.InnerCommands
{
    using Quavibex.Battle.Commands;

    public class RecoveryCommands : CommandSet
    {
        public RecoveryCommands(JsonDictionary raw) : base(raw)
        {
            this.Entry(new CommandRecovery(raw));

            // 回復のエフェクトがあるときだけエフェクトを追加
            if (raw.ContainsKey("effect_name"))
            {
                var json = CreateRecoveryHealJson(raw);
                // "to" is copied only when present, whereas the damage hit effect falls back to
                // "chara" when it is absent.
                if (raw.ContainsKey("to")) json.AddObject("to", raw["to"]);
                this.Entry(new CommandEffect(json));
            }
        }

        /// <summary>
        /// 回復エフェクトコマンド用のJSONディクショナリを作成
        /// </summary>
        /// <param name="raw">外部ファイルから与えられたディクショナリ</param>
        /// <returns>コマンドエフェクト用のJSONディクショナリ</returns>
        private static JsonDictionary CreateRecoveryHealJson(JsonDictionary raw)
        {
            // break_type defaults to BREAKTYPE_AUTO and effect_type defaults to "unit". blend_mode
            // and chara are copied directly with no default.
            var json = new Hashtable {
                    { "break_type", raw.ContainsKey("break_type") ? (string)raw["break_type"] : BREAKTYPE_AUTO },
				    { "effect_type", raw.ContainsKey("effect_type") ? (string)raw["effect_type"] : "unit" },
				    { "effect_name", raw["effect_name"] },
				    { "blend_mode", raw["blend_mode"] },
				    { "chara", raw["chara"] }
                };

            return json.ToJson();
        }
    }
}
