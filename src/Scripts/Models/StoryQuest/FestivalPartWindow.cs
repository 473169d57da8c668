/*
 * The part selection screen. setup creates one FestivalPartButton per QuestPart inside the scroll
 * pager and pages to the part whose id matches the optional partId, or to the first part. Button
 * clicks are forwarded to the owner through onClickEvent.
 */
using Quavibex.Models;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Quavibex
{
    /// <summary>
    /// 物語クエスト部選択画面
    /// </summary>
    public class FestivalPartWindow : MonoBehaviour
	{
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// 節ボタンのプレハブ
        /// </summary>
        [SerializeField]
        private FestivalPartButton partButtonPrefab;

        /// <summary>
        /// スクロールページャー
        /// </summary>
        [SerializeField]
        private ScrollQuestPager scrollPager;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestPart> onClickEvent;

        /// <summary>
        /// クエストの情報
        /// </summary>
        private List<QuestPart> datas;

        /// <summary>
        /// 選択ページ
        /// </summary>
        private int index;

        /// <summary>
        /// 選択部インデックス
        /// </summary>
        private int selectPartIndex;

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        public void setup(List<QuestPart> datas, string partId = null)
        {
            this.datas = datas;
            // Falls back to the first page when partId is null or matches nothing.
            this.selectPartIndex = 0;

            // Buttons are appended to the pager; nothing here clears earlier ones.
            for (int i = 0; i < this.datas.Count; i++)
            {
                FestivalPartButton button = Instantiate(this.partButtonPrefab);

                this.scrollPager.SetChild(button.gameObject);
                
                // The handler is attached before setup, so every button forwards its click here.
                button.onClickEvent += this.OnClickSectionButton;
                button.setup(this.datas[i]);

                // 部の指定があれば部を合わせる
                if (this.datas[i].partId == partId)
                {
                    // The last match wins. partId is compared as a string, so "7" and "07" differ.
                    this.selectPartIndex = i;
                }
            }

            // Pages to the chosen part, index 0 when there was no match.
            this.scrollPager.SetIndex(this.selectPartIndex);
        }

        //-------------------------------------------------
        // EVENT CALLBACK
        //-------------------------------------------------

        /// <summary>
        /// ボタン押下時の処理
        /// </summary>
        /// <param name="info"></param>
        private void OnClickSectionButton(QuestPart info)
        {
            // Clicks are dropped while no owner is subscribed.
            if (this.onClickEvent == null)
            {
                return;
            }

            this.onClickEvent(info);
        }
    }
}
