/*
 * Shows one weekly part's stages in a pager, with a detail panel. setup titles the window with the
 * part name and rebuilds one WeekStageButton per stage. It selects the stage whose questId matches
 * the given id (else the first) and shows it in the panel. Stage clicks move the highlight, update
 * the panel and go out through onClickEvent; the return and formation-select buttons have their
 * own events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class WeekStageWindow : MonoBehaviour
    {
        //タイトルテキスト
        [SerializeField]
        private Text titleMainText;

        //戻るボタン
        [SerializeField]
        private Button              returnButton;

        //ステージボタン用プリハブ
        [SerializeField]
        private WeekStageButton     stageButtonPrefab;

        // 情報ウィンドウ
        [SerializeField]
        private InformationWeekWindow informationWindow;

        //ページャー
        [SerializeField]
        private ScrollQuestPager scrollPager;

        //ステージリスト
        private List<QuestStage> stageList;

        //部情報
        private QuestPart   part;

        //ステージボタン
        private List<WeekStageButton> stageButtons;

        //選択インデックス
        private int     selectIndex;

        public event Action<QuestStage, int>    onClickEvent;

        public event Action                   onClickReturnEvent;

        public event Action<QuestStage>       onClickFormationSelectEvent;

        void Awake()
        {
            // -1 means nothing is selected before setup. A click in that state only highlights the
            // new button and clears no old one.
            selectIndex = -1;

            returnButton.OnClickAsObservable()
                .Subscribe( _ => 
                {
                    OnClickReturnButton();
                });

            this.informationWindow.onClickFormationSelectEvent  += OnClickFormationSelectButton;
        }

        public void setup(QuestPart part, List<QuestStage> stageList, string questId = null)
        {
            this.part       = part;
            this.stageList  = stageList;
            this.selectIndex = 0;

            if (this.part != null)
            {
                this.titleMainText.text = this.part.partName;
            }

            // Removes buttons left in the pager by an earlier setup before the new ones are added.
            this.DestroyButton();

            this.stageButtons = new List<WeekStageButton>();

            for (int i = 0; i < this.stageList.Count; i++)
            {
                var data = Instantiate(this.stageButtonPrefab);

                this.scrollPager.SetChild(data.gameObject);
                data.onClickEvent += OnClickStageButton;
                data.setup(this.stageList[i], i);

                this.stageButtons.Add(data);

                // 前回選択したもの、もしくは初回は最初のクエストを選ぶ-
                if (this.stageList[i].questId.ToString() == questId)
                {
                    // A null or unmatched questId keeps the first stage selected. A questId of
                    // "12" picks the stage whose questId prints as 12.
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

        //ステージボタンクリック時の処理
        private void OnClickStageButton(QuestStage info, int index)
        {
            // Keeps one button highlighted: the old one is cleared before the new index is stored
            // and highlighted.
            if (this.selectIndex > -1)
            {
                this.stageButtons[this.selectIndex].ChangeClickButton(false);
                
                this.selectIndex    = index;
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
            // Forwards the return click. WeekWindow subscribes to this event when it builds the
            // stage window.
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
