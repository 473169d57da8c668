/*
 * Writes a deck's level summary into text fields and colors the average level when it exceeds the
 * quest's target. SetAverageLevelText formats the average and picks the default or over colors,
 * SetTotalLevelText writes the total from the probability data, and SetTextColor applies the
 * chosen colors to the text and its outlines. The current-level text is only exposed through a
 * property for callers to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// デッキ情報2クラス
    /// </summary>
    public class DeckInformation : MonoBehaviour
    {
        /// <summary>現在LV</summary>
        [SerializeField]
        private Text justLvText;

        /// <summary>部隊平均LVのテキスト</summary>
        [SerializeField]
        private Text deckAverageLvText;

        /// <summary>部隊合計LVのテキスト</summary>
        [SerializeField]
        private Text deckTotalLvText;

        /// <summary>文字色</summary>
        [SerializeField]
        private Color defaultFontColor;

        /// <summary>文字の縁色</summary>
        [SerializeField]
        private Color defaultOutlineColor;

        /// <summary>超過した時の文字色</summary>
        [SerializeField]
        private Color overFontColor;

        /// <summary>超過した時の文字の縁色</summary>
        [SerializeField]
        private Color overOutlineColor;


        /// <summary>現在LVのテキスト</summary>
        public Text JustLvText { get { return this.justLvText; } }

        /// <summary>部隊平均LVのテキスト</summary>
        public Text DeckAverageLvText { get { return this.deckAverageLvText; } }

        /// <summary>部隊合計LVのテキスト</summary>
        public Text DeckTotalLvText { get { return this.deckTotalLvText; } }


        /// <summary>
        /// 部隊平均LVのテキスト情報を設定する
        /// </summary>
        /// <param name="questData">クエスト情報</param>
        /// <param name="averageLevel">部隊平均LV</param>
        public void SetAverageLevelText(QuestStage questData, int averageLevel)
        {
            this.deckAverageLvText.text = string.Format("部隊Lv:{0}", averageLevel.ToString());

            Color fontColor = this.defaultFontColor;        // 従来の文字色
            Color outlineColor = this.defaultOutlineColor;  // 従来の文字の縁色
            // 条件に達しているなら文字色を変更する
            if (questData.targetLv > 0 && averageLevel > questData.targetLv)
            {
                // The over colors apply only when the quest has a positive target and the average
                // is strictly above it: with target 30, an average of 31 is over-colored while 30
                // keeps the defaults, and a target of 0 never triggers them.
                fontColor = this.overFontColor;
                outlineColor = this.overOutlineColor;
            }

            // Colors are applied on every call, so a later average at or below the target restores
            // the defaults.
            this.SetTextColor(this.deckAverageLvText, fontColor, outlineColor);
        }

        /// <summary>
        /// 部隊合計LVのテキスト情報を設定する
        /// </summary>
        /// <param name="probability">勝率情報</param>
        public void SetTotalLevelText(DeckSelectExpeditionView.Probability probability)
        {
            // Only the text changes here; the total keeps whatever color it already had.
            this.deckTotalLvText.text = string.Format("部隊合計Lv:{0}", probability.totalLevel.ToString());
        }


        /// <summary>
        /// テキストの色を設定する
        /// </summary>
        /// <param name="text">Textコンポーネント</param>
        /// <param name="fontColor">文字色</param>
        /// <param name="outlineColor">文字の縁色</param>
        private void SetTextColor(Text text, Color fontColor, Color outlineColor)
        {
            text.color = fontColor;

            // GetComponentsInChildren includes the text's own object, so every Outline on it and
            // its children is enabled and recolored, even when the default colors are chosen.
            Outline[] outlineList = text.GetComponentsInChildren<Outline>();
            foreach (Outline outline in outlineList)
            {
                outline.enabled = true;
                outline.effectColor = outlineColor;
            }
        }
    }
}
