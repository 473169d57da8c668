/*
 * Tooltip that keeps the last item name given to it and writes that name into its text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ツールチップコード-
    /// </summary>
    public class TargetTooltip : MonoBehaviour
    {
        //データ
        private string item;

        //データの名前
        [SerializeField]
        private Text nameText;

        /// <summary>
        /// アイテムをセットする
        /// </summary>
        public void SetItem(string item)
        {
            this.item = item;

            //ツールチップの文章を更新する
            this.nameText.text = item;
        }
    }
}
