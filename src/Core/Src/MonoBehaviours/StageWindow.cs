/*
 * Shows one chapter's stages as a scrollable row of StageButton instances, with a detail panel,
 * and tracks which stage is selected. setup fills the title, rebuilds the buttons inside the
 * pager, picks the stage whose id matches the given one (or the first) and shows it in the
 * information window. Button clicks move the highlight, refresh the panel and go outward through
 * onClickEvent. The return button and the panel's formation-select button are forwarded through
 * their own events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
    public class StageWindow : MonoBehaviour
    {
        private enum eDetailWindowType
        {
            NON,
            GET_ITEM, //獲得アイテム
            TARGET,   //各章の目標
        }

        //タイトル用テキスト(大)
        [SerializeField]
        private Text titleMainText;

        //タイトル用テキスト(小)
        [SerializeField]
        private Text titleSubText;

        //戻るボタン
        [SerializeField]
        private Button returnButton;

        //ステージボタン用プリハブ-
        [SerializeField]
        private StageButton stageButtonPrefab;

        // 情報ウィンドウ
        [SerializeField]
        private InformationWindow informationWindow;

        //ページャー
        [SerializeField]
        private ScrollQuestPager scrollPager;

        //ステージリスト
        private List<QuestStage> stageList;

        //章情報
        private QuestChapter  chapter;

        //ステージボタン
        private List<StageButton> stageButtons;

        //選択インデックス
        private int selectIndex;

        public event Action<QuestStage, int>  onClickEvent;
        public event Action                   onClickReturnEvent;
        public event Action<QuestStage>       onClickFormationSelectEvent;

        /// <summary>
        /// Wires the return button and the panel's formation-select event here rather than in
        /// setup, so calling setup again adds no duplicate handlers.
        /// </summary>
        void Awake()
        {
            returnButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    OnClickReturnButton();
                });

            informationWindow.onClickFormationSelectEvent  += OnClickFormationSelectButton;
        }

        /// <summary>
        /// stageId is compared with each stage's stageId turned into text; a null or unmatched id
        /// leaves the first stage (index 0) selected.
        /// </summary>
        public void setup(QuestChapter chapter, List<QuestStage> info, string stageId = null)
        {
            this.chapter = chapter;
            this.selectIndex = 0;

            this.stageList  = info;

            if (this.chapter != null)
            {
                // partId and chapterId are parsed as integers before being turned into kanji
                // numerals, so both must hold plain decimal digits or int.Parse throws.
                var kanjiPartId    = QuestView.GetKanjiNumber(int.Parse(this.chapter.partId));
                var kanjiChapterId = QuestView.GetKanjiNumber(int.Parse(this.chapter.chapterId));

                this.titleMainText.text = string.Format("第{0}部 {1}章", kanjiPartId, kanjiChapterId);
                this.titleSubText.text  = this.chapter.chapterName;
            }

            this.stageButtons = new List<StageButton>();
            // Empties the pager before the new buttons are added, so buttons from an earlier setup
            // call do not remain beside them.
            this.DestroyButton();

            for (int i = 0; i < this.stageList.Count; i++)
            {
                var data = Instantiate(this.stageButtonPrefab);

                this.scrollPager.SetChild(data.gameObject);
                data.onClickEvent += OnClickStageButton;
                // The index given here comes back in the button's click event and is used directly
                // to index stageButtons, so it must equal the list position.
                data.setup(this.stageList[i], i);

                this.stageButtons.Add(data);

                if (this.stageList[i].stageId.ToString() == stageId)
                {
                    this.selectIndex = i;
                }
            }

            this.informationWindow.setup(this.stageList[this.selectIndex]);
            this.stageButtons[this.selectIndex].ChangeClickButton(true);

            this.scrollPager.SetIndex(this.selectIndex);
        }

        private void DestroyButton()
        {
            this.scrollPager.AllChildDestroy();
        }

        /// <summary>
        /// Clears the old button's highlight before storing and highlighting the new index, so only
        /// one button shows as selected. It then notifies listeners and refreshes the panel with
        /// the clicked stage.
        /// </summary>
        private void OnClickStageButton(QuestStage info, int index)
        {
            if (this.selectIndex > -1)
            {
                this.stageButtons[this.selectIndex].ChangeClickButton(false);

                this.selectIndex = index;

                this.stageButtons[this.selectIndex].ChangeClickButton(true);
            }
            else
            {
                this.selectIndex = index;

                this.stageButtons[this.selectIndex].ChangeClickButton(true);
            }

            if (this.onClickEvent != null)
            {
                this.onClickEvent(info, index);
            }

            this.informationWindow.updateWindow(info);
        }

        //戻るボタンクリック時の処理
        private void OnClickReturnButton()
        {
            if (this.onClickReturnEvent == null)
            {
                return;
            }

            this.onClickReturnEvent();
        }

        //編成選択ボタンクリック時の処理
        private void OnClickFormationSelectButton(QuestStage info)
        {
            if (this.onClickFormationSelectEvent == null)
            {
                return;
            }

            this.onClickFormationSelectEvent(info);
        }
    }
}
