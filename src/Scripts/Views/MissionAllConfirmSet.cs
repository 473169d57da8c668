/*
 * Writes one reward line and one deadline line for a Mission. Each non-zero reward amount becomes
 * "name ×amount", in a fixed order: four resources, money, magic, battle coin, then the two named
 * items, joined with "、". The deadline is parsed with DateTime.TryParse and shown as month/day,
 * weekday kanji and hour:minute; a date that does not parse leaves that line empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionAllConfirmSet : MonoBehaviour
    {
        /// <summary>取得体テキスト</summary>
        [SerializeField]
        private Text obtainment;

        /// <summary>期限テキスト</summary>
        [SerializeField]
        private Text limit;

        /// <summary>
        /// 報酬物一覧取得処理
        /// </summary>
        /// <param name="confirm">報酬物情報</param>
        public void Setup(Mission confirm)
        {
            // 取得体取得
            string itemName = string.Empty;
            // Example: resource1 5 and money 100, all else zero, gives "白餅 ×5、界貨 ×100".
            if (confirm.resource1 != 0)
            {
                itemName += "白餅 ×" + confirm.resource1.ToString();
            }
            if (confirm.resource2 != 0)
            {
                // SetEmpty adds the separator only after an earlier entry, so the line never
                // starts with one.
                itemName = this.SetEmpty(itemName);
                itemName += "融酒 ×" + confirm.resource2.ToString();
            }
            if (confirm.resource3 != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += "天青石 ×" + confirm.resource3.ToString();
            }
            if (confirm.resource4 != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += "犬張子 ×" + confirm.resource4.ToString();
            }
            if (confirm.money != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += "界貨 ×" + confirm.money.ToString();
            }
            if (confirm.magic != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += "御統珠 ×" + confirm.magic.ToString();
            }
            if (confirm.battleCoin != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += "戦貨 ×" + confirm.battleCoin.ToString();
            }
            if (confirm.itemQuantity1 != 0)
            {
                itemName = this.SetEmpty(itemName);
                // Only the quantity is tested; itemName1 is printed as it stands.
                itemName += confirm.itemName1 + " ×" + confirm.itemQuantity1.ToString();
            }
            if (confirm.itemQuantity2 != 0)
            {
                itemName = this.SetEmpty(itemName);
                itemName += confirm.itemName2 + " ×" + confirm.itemQuantity2.ToString();
            }
            this.obtainment.text = itemName;

            // 受取期限取得
            this.limit.text = string.Empty;
            DateTime expirationData;
            if (true == DateTime.TryParse(confirm.expireDate, out expirationData))
            {
                // DayOfWeek formatted with "d" gives its number, Sunday 0 to Saturday 6, which
                // indexes the seven-character weekday string; a Wednesday gives 3 and so "水".
                var day = "日月火水木金土".Substring(int.Parse(expirationData.DayOfWeek.ToString("d")), 1);
                this.limit.text = string.Format("受け取り期限:{0}/{1}({2}){3}:{4}"
                                , expirationData.ToString("MM")
                                , expirationData.ToString("dd")
                                , day
                                , expirationData.ToString("HH")
                                , expirationData.ToString("mm"));
            }
        }

        /// <summary>
        /// 正否判定して取得体に「、」追加処理
        /// </summary>
        /// <param name="itemName">取得体</param>
        private string SetEmpty(string itemName)
        {
            if (0 < itemName.Length)
            {
                itemName += "、";
            }
            return itemName;
        }
    }
}
