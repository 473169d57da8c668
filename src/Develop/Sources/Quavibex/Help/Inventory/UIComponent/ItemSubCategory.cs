/*
 * Turns a sub-category key into a display label in the attached Text, using a static key-to-label
 * table built in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
    [RequireComponent(typeof(Text))]
    public class ItemSubCategory : MonoBehaviour
    {
        private Text text;

        public static Dictionary<string, string> list;

        public Text Text
        {
            get { return this.text != null ? this.text : this.text = this.GetComponent<Text>(); }
        }

        void Start()
        {
            // The table is static, so each instance's Start replaces the shared dictionary with a
            // new one holding the same entries.
            list = new Dictionary<string, string>();

            list.Add("1001", "素材：売却素材");
            list.Add("1101", "素材：錬金素材");
            list.Add("1201", "素材：精錬素材");
            list.Add("1301", "素材：刻印");
            list.Add("1401", "素材：施設素材");
            list.Add("1501", "素材：生成素材");
            list.Add("1601", "素材：贈物");
            list.Add("1701", "素材：陰陽転身素材");

            list.Add("3001", "備品：印粉");
            list.Add("3101", "備品：炭");
            list.Add("3201", "備品：本殿背景絵巻");
            list.Add("3202", "備品：社背景絵巻");
            list.Add("3203", "備品：拝殿背景絵巻");
            list.Add("3301", "備品：指揮指南書");
            list.Add("3402", "備品：獲得経験値上昇");
            list.Add("3403", "備品：獲得界貨上昇");
            list.Add("3501", "備品：カァくん衣装");

            list.Add("4001", "置物：設置型");
            list.Add("4002", "置物：床型");
            list.Add("4003", "置物：設置型（上置き）");
            list.Add("4004", "置物：移動型");

            list.Add("5001", "産魂：灯明");
            list.Add("5002", "産魂：その他");
        }

        public void ChangeSubCategoryText(string key)
        {
            // A known key shows its label wrapped in corner brackets; an unknown key clears the
            // text.
            this.Text.text = list.ContainsKey(key) == true ? ("「" + list[key] + "」") : string.Empty;
        }
    }
}
