/*
 * The stage selection screen for one chapter. setup sets the titles, clears the scroll pager and
 * creates one FestivalStageButton per stage. It selects the stage matching the optional questId,
 * or the first stage, shows it in the information window and pages to it. A stage click moves the
 * selection, raises onClickEvent and refreshes the information window. The return button raises
 * onClickReturnEvent. The information window's formation select is forwarded through
 * onClickFormationSelectEvent.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;

namespace Quavibex
{
    /// <summary>
    /// クエストステージ選択画面
    /// </summary>
    public class FestivalStageWindow : MonoBehaviour
	{
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        [SerializeField]
        private Text titleMainText;

        /// <summary>
        /// After setup, this holds the chapter name.
        /// </summary>
        [SerializeField]
        private Text titleSubText;

        [SerializeField]
        private Button returnButton;

        [SerializeField]
        private FestivalStageButton stageButtonPrefab;

        [SerializeField]
        private InformationFestivalWindow informationWindow;

        [SerializeField]
        private ScrollQuestPager scrollPager;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestStage, int> onClickEvent;

        /// <summary>
        /// Raised by the return button without a null check, so a handler must be attached.
        /// </summary>
        public event Action onClickReturnEvent;

        /// <summary>
        /// Forwarded from the information window's formation select event with the stage it passes.
        /// </summary>
        public event Action<QuestStage> onClickFormationSelectEvent;

        /// <summary>
        /// ステージリスト
        /// </summary>
        private List<QuestStage> stageList;

        /// <summary>
        /// 部情報
        /// </summary>
        private QuestPart part;

        /// <summary>
        /// 章情報
        /// </summary>
        private QuestChapter chapter;

        /// <summary>
        /// ボタンリスト
        /// </summary>
        private List<FestivalStageButton> stageButtons;

        /// <summary>
        /// 選択ボタンのインデックス
        /// </summary>
        private int selectIndex;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // -1 means no selection until setup chooses one.
            this.selectIndex = -1;
            returnButton.OnClickAsObservable().Subscribe(_ => OnClickReturnButton());
            // Awake subscribes to the information window once, so repeated setup calls add no
            // duplicate handlers.
            this.informationWindow.onClickFormationSelectEvent += OnClickFormationSelectButton;
        }

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="part"></param>
        /// <param name="chapter"></param>
        /// <param name="stageList"></param>
        /// <param name="questId"></param>
        public void setup(QuestPart part, QuestChapter chapter, List<QuestStage> stageList, string questId = null)
        {
            this.part = part;
            this.chapter = chapter;
            this.stageList = stageList;

            // Defaults to the first stage when questId is null or matches nothing.
            this.selectIndex = 0;

            // The first assignment is overwritten at once. The main title ends as the part name
            // and the sub title as the chapter name, so part must be non-null whenever chapter is.
            if (this.chapter != null)
            {
                this.titleMainText.text = this.chapter.chapterName;
                this.titleMainText.text = this.part.partName;
                this.titleSubText.text = this.chapter.chapterName;
            }

            // ボタン生成
            this.DestroyButton();
            // The list is rebuilt alongside the pager, so stageButtons[i] is the button for
            // stageList[i].
            this.stageButtons = new List<FestivalStageButton>();
            for (var i = 0; i < this.stageList.Count; i++)
            {
                FestivalStageButton button = Instantiate(this.stageButtonPrefab);

                this.scrollPager.SetChild(button.gameObject);

                // The handler is attached before setup. The button passes back its index i, which
                // indexes stageButtons.
                button.onClickEvent += this.OnClickStageButton;
                button.setup(this.stageList[i], i);
                this.stageButtons.Add(button);

                // ステージの指定がされていればステージを合わせる
                if (this.stageList[i].questId.ToString() == questId)
                {
                    // If several stages match, the last one wins. Matching is on exact text.
                    this.selectIndex = i;
                }
            }

            // This indexes the list directly, so setup needs at least one stage.
            this.informationWindow.setup(this.stageList[this.selectIndex]);
            // Marks the chosen stage as selected. From then on that button ignores clicks until it
            // is deselected.
            this.stageButtons[this.selectIndex].ChangeClickButton(true);

            // Pages to the selected stage.
            this.scrollPager.SetIndex(this.selectIndex);
        }

        /// <summary>
        /// ボタン削除
        /// </summary>
        private void DestroyButton()
        {
            // Clears the buttons the pager holds from an earlier setup before new ones are added.
            this.scrollPager.AllChildDestroy();
        }

        //-------------------------------------------------
        // EVENT CALLBACK
        //-------------------------------------------------
        /// <summary>
        /// ステージ選択時の処理
        /// </summary>
        /// <param name="info"></param>
        /// <param name="index"></param>
        private void OnClickStageButton(QuestStage info, int index)
        {
            // 選択状態の切り替え
            if (this.selectIndex > -1)
            {
                // Unselects the old button before selecting the new one. The selected button
                // ignores clicks, so index normally differs from selectIndex.
                this.stageButtons[this.selectIndex].ChangeClickButton(false);
                this.selectIndex = index;
                this.stageButtons[this.selectIndex].ChangeClickButton(true);
            }
            else
            {
                // This branch runs only while selectIndex is still -1, before setup has chosen a
                // stage.
                this.selectIndex = index;
                this.stageButtons[this.selectIndex].ChangeClickButton(true);
            }

            if (this.onClickEvent != null)
            {
                // The owner is told after the selection has moved, so GetIndex-style state is
                // already updated.
                this.onClickEvent(info, index);
            }

            // 情報ウィンドウを更新する
            this.informationWindow.updateWindow(info);
        }

        /// <summary>
        /// 戻るボタンの処理
        /// </summary>
        private void OnClickReturnButton()
        {
            // No null check; the owner must subscribe before return can be pressed.
            this.onClickReturnEvent();
        }

        private void OnClickFormationSelectButton(QuestStage info)
        {
            if (this.onClickFormationSelectEvent == null)
            {
                return;
            }

            // Forwards the stage from the information window unchanged.
            this.onClickFormationSelectEvent(info);
        }
    }
}
