/*
 * Collects battle log lines into an on-screen text and the Unity console, keeping only the newest
 * text. The static helpers do nothing when no panel instance exists. Each message gets the unit's
 * side, slot and card name in front and its HP and SP figures after. Damage messages also list any
 * states. Lines for units not on the left are wrapped in red rich-text tags.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Battle
{
    public class DebugPanel : SingletonComponent<DebugPanel>
    {
        public class Constants
        {
            public const int MaxLogLength = 512;
        }

        [SerializeField]
        private Text debugTextUI;
        private StringBuilder stringBuilder;

        public static void Log(string message)
        {
            if (!SingletonComponent<DebugPanel>.Valid)
            {
                return;
            }
            SingletonComponent<DebugPanel>.Instance.InnerLog(message);
        }

        public static void LogDamage(BattleUnit unit, int value, bool critical, List<string> states)
        {
            if (!SingletonComponent<DebugPanel>.Valid)
            {
                return;
            }
            var message = string.Format("に {0} の {1}ダメージ。", value, critical ? "会心" : string.Empty);
            message = AddStats(message, unit);
            message = AddStates(message, states);
            message = AddColored(message, unit);
            Log(message);
        }

        public static void LogAvoid(BattleUnit unit)
        {
            if (!SingletonComponent<DebugPanel>.Valid)
            {
                return;
            }
            var message = "は 攻撃 を 回避。";
            message = AddStats(message, unit);
            message = AddColored(message, unit);
            Log(message);
        }

        public static void LogRecovery(BattleUnit unit, int value)
        {
            if (!SingletonComponent<DebugPanel>.Valid)
            {
                return;
            }
            var message = string.Format("は {0} 回復。", value);
            message = AddStats(message, unit);
            message = AddColored(message, unit);
            Log(message);
        }

        private static string AddStats(string message, BattleUnit unit)
        {
            // Produces "side:slot name message HP:now/max SP:now/max", for example "left:2 name
            // message HP:80/100 SP:3/5".
            return string.Format("{0}:{1} {2} {3} HP:{4}/{5} SP:{6}/{7}", unit.side, unit.slot, unit.cardName, message, unit.nowLife, unit.maxLife, unit.nowSoul, unit.maxSoul);
        }

        /// <summary>
        /// A null or empty state list leaves the message unchanged.
        /// </summary>
        private static string AddStates(string message, List<string> states)
        {
            if (states != null && states.Count > 0)
            {
                message += " 効果:";
                for (int i = 0, n = states.Count; i < n; i++)
                {
                    message += " " + states[i];
                }
            }
            return message;
        }

        private static string AddColored(string message, BattleUnit unit)
        {
            if (!unit.isLeft)
            {
                message = string.Format("<color=red>{0}</color>", message);
            }
            return message;
        }

        /// <summary>
        /// The builder is created on first use. After each append, text beyond 512 characters is
        /// cut from the front so the newest lines survive. A 600-character buffer loses its first
        /// 88 characters, possibly in the middle of a line.
        /// </summary>
        private void InnerLog(string message)
        {
            if (stringBuilder == null)
            {
                stringBuilder = new StringBuilder(Constants.MaxLogLength);
            }
            stringBuilder.AppendLine(message);
            if (stringBuilder.Length > Constants.MaxLogLength)
            {
                stringBuilder.Remove(0, stringBuilder.Length - Constants.MaxLogLength);
            }
            debugTextUI.text = stringBuilder.ToString();
            Debug.Log(message);
        }
    }

}
