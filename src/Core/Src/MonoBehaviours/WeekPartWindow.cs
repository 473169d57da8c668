/*
 * Fills a pager with one WeekPartButton per part and scrolls to the part whose id matches the
 * given one (or to the first). Each button's click is forwarded outward through onClickEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex
{
    public class WeekPartWindow : MonoBehaviour
    {
        //部ボタン用プリハブ
        [SerializeField]
        private WeekPartButton  partButtonPrefab;

        //ページャー
        [SerializeField]
        private ScrollQuestPager scrollPager;

        //データ
        private List<QuestPart>  datas;

        //選択インデックス
        private int index;

        /// <summary>
        /// 選択した部
        /// </summary>
        private int selectPartIndex;

        public event Action<QuestPart> onClickEvent;

        public void setup(List<QuestPart> datas, string partId = null)
        {
            this.datas = datas;

            // 選択部マスターデータインデックス取得-
            this.selectPartIndex = 0;

            for (int i = 0; i < this.datas.Count; i++)
            {
                var data = Instantiate(this.partButtonPrefab);

                this.scrollPager.SetChild(data.gameObject);
                data.onClickEvent += OnClickSectionButton;
                data.setup(this.datas[i]);

                // Ids are compared as strings. A null or unmatched partId keeps index 0, so the
                // pager opens at the first part.
                if (this.datas[i].partId == partId)
                {
                    selectPartIndex = i;
                }
            }

            this.scrollPager.SetIndex(this.selectPartIndex);
        }

        private void OnClickSectionButton(QuestPart info)
        {
            // Clicks are dropped when no listener is attached to onClickEvent.
            if (this.onClickEvent == null)
            {
                return;
            }

            this.onClickEvent(info);
        }
    }
}
