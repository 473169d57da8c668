/*
 * Formats an expiry date string as a deadline line with month, day, weekday kanji and time,
 * written after a leading newline into one Text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionLimitText : MonoBehaviour
    {
        private static class Constants
        {
            /// <summary>受取期限 表示用フォーマット</summary>
            public const string DeadlineMessageFormat = "受け取り期限:{0}/{1}({2}){3}:{4}";

            /// <summary>DayOfWeekの曜日表示文字</summary>
            public const string DayFormat = "日月火水木金土";
        }

        [SerializeField]
        private Text text;

        public void SetExpireDate(string expireDate)
        {
            DateTime expirationDate;
            if (!DateTime.TryParse(expireDate, out expirationDate))
            {
                // A date that does not parse returns early and leaves the text as it was.
                return;
            }

            // The numeric DayOfWeek, 0 for Sunday, indexes DayFormat; Saturday, 6, gives "土".
            string day = Constants.DayFormat.Substring(int.Parse(expirationDate.DayOfWeek.ToString("d")), 1);
            this.text.text = Environment.NewLine + string.Format(
                    Constants.DeadlineMessageFormat
                    , expirationDate.ToString("MM")
                    , expirationDate.ToString("dd")
                    , day
                    , expirationDate.ToString("HH")
                    , expirationDate.ToString("mm"));
        }
    }
}
