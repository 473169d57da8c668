/*
 * Shows the status of running expeditions as cards spread over four tab containers. Setup records
 * a shared start time, clears the selection and rebuilds every card. Each card goes under the
 * container matching its status tabId. Clicking a card in state 1 selects or unselects it, with at
 * most one card selected. The immediate and stop buttons are interactable only while a card is
 * selected, and they raise events carrying the selected status and index. Clicking a card in any
 * other state goes to onClickCardEvent. The owner drives UpdateTime and CompleteTime, which pass
 * through to every card.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;
using Status = Quavibex.Models.QuestExpedition.Status;

namespace Quavibex
{
    /// <summary>
    /// 遠征戦況確認画面
    /// </summary>
    public class ExpeditionSituationWindow : MonoBehaviour
    {
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// コンテントタブ
        /// </summary>
        [SerializeField]
        private GameObject contentObject;

        /// <summary>
        /// カードプレハブ
        /// </summary>
        [SerializeField]
        private ExpeditionCard cardPrefab;

        /// <summary>
        /// カードオブジェクト1
        /// </summary>
        [SerializeField]
        private GameObject cardObject1;

        /// <summary>
        /// カードオブジェクト2
        /// </summary>
        [SerializeField]
        private GameObject cardObject2;

        /// <summary>
        /// カードオブジェクト3
        /// </summary>
        [SerializeField]
        private GameObject cardObject3;

        /// <summary>
        /// カードオブジェクト4
        /// </summary>
        [SerializeField]
        private GameObject cardObject4;

        /// <summary>
        /// 即時帰還ボタン
        /// </summary>
        [SerializeField]
        private Button immediateButton;

        /// <summary>
        ///　中止帰還ボタン
        /// </summary>
        [SerializeField]
        private Button stopButton;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------

        public event Action<Status, int> onClickImmediateEvent;

        /// <summary>
        /// Raised by the stop button with the selected status and its index in the list given to
        /// Setup.
        /// </summary>
        public event Action<Status, int> onClickStopEvent;

        /// <summary>
        /// Raised when a clicked card's status is not state 1, instead of changing the selection.
        /// </summary>
        public event Action<Status, int> onClickCardEvent;

        /// <summary>
        /// 選択した遠征番号
        /// </summary>
        private int selectIndex;

        /// <summary>
        /// カードオブジェクト
        /// </summary>
        private GameObject[] cardObjects;

        /// <summary>
        /// 遠征リスト
        /// </summary>
        private List<Status> statuss;

        /// <summary>
        /// カードリスト
        /// </summary>
        private List<ExpeditionCard> cards;

        /// <summary>
        /// Set together with selectIndex; null whenever selectIndex is -1.
        /// </summary>
        private Status selectStatus;

        /// <summary>
        /// Taken once in Setup and passed to every card, so all cards count from the same moment.
        /// </summary>
        System.DateTime startTime;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // -1 means no card is selected; CheckButton disables both buttons in that case.
            this.selectIndex = -1;

            // The buttons are subscribed once in Awake, so calling Setup again adds no duplicate
            // handlers.
            immediateButton.OnClickAsObservable().Subscribe(_ => OnClickImmediateButton());

            stopButton.OnClickAsObservable().Subscribe(_ => OnClickStopButton());

            // The array order is the tabId mapping: tabId 1 uses cardObject1, and tabId 4 uses
            // cardObject4.
            this.cardObjects = new GameObject[] { this.cardObject1, this.cardObject2, this.cardObject3, this.cardObject4 };
        }

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="statuss"></param>
        public void Setup(List<Status> statuss)
        {
            startTime = System.DateTime.Now;
            this.statuss = statuss;
            this.selectIndex = -1;
            this.selectStatus = null;

            // Setup resets the selection first, so the rebuilt cards start with both buttons
            // disabled.
            this.SetWindow();
        }

        /// <summary>
        /// contentウィンドウのカードを更新する
        /// </summary>
        private void SetWindow()
        {
            // 既に生成してるパネルを一旦削除
            this.DestroyCardButton();

            // With an empty list, no cards are created and only the button state is refreshed.
            if (statuss.Count > 0)
            {
                this.cards = new List<ExpeditionCard>();
                for (int i = 0; i < statuss.Count; i++)
                {
                    // Only the upper bound is checked. tabId 1–4 pass and tabId 5 is skipped with
                    // no card; the index is valid only when tabId is at least 1.
                    if (cardObjects.Length > statuss[i].tabId - 1)
                    {
                        ExpeditionCard card = Instantiate(this.cardPrefab);
                        // Passing false keeps the prefab's local layout under the tab container
                        // instead of its world position.
                        card.transform.SetParent(this.cardObjects[statuss[i].tabId - 1].transform, false);

                        card.onClickEvent += this.OnClickCardButton;
                        // i is the position in statuss, not the tab. Selection lookups and the
                        // button events use this index.
                        card.Setup(statuss[i], i, startTime);
                        this.cards.Add(card);
                    }
                }
            }

            // Button state follows selectIndex, which Setup has just reset to -1.
            this.CheckButton();
        }

        /// <summary>
        /// Removes every child of the four tab containers. Unity's Destroy takes effect at the end
        /// of the frame, not at once.
        /// </summary>
        private void DestroyCardButton()
        {
            // 出撃キャラを一旦削除
            foreach (var cardObject in cardObjects)
            {
                foreach (Transform child in cardObject.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// ボタンの表示を切り替える
        /// </summary>
        private void CheckButton()
        {
            // Both buttons are interactable only when a card is selected.
            if (this.selectIndex > -1)
            {
                this.immediateButton.interactable = true;
                this.stopButton.interactable = true;
            }
            else
            {
                this.immediateButton.interactable = false;
                this.stopButton.interactable = false;
            }
        }

        /// <summary>
        /// タイムを0にする
        /// </summary>
        public void CompleteTime()
        {
            // Before any cards exist there is nothing to complete.
            if (this.cards == null)
            {
                return;
            }

            // Forces every card to its finished time.
            this.cards.ForEach(i =>
            {
                i.CompleteTime();
            });

            return;
        }

        /// <summary>
        ///　残り時間表示の更新
        /// </summary>
        public bool UpdateTime()
        {
            // With no cards, the countdown counts as finished.
            if (this.cards == null)
            {
                return true;
            }

            // The result stays true only if every card's UpdateTimeCount returns true. For
            // example, results true, false, true give false.
            bool isEndCount = true;
            this.cards.ForEach(i =>
            {
                isEndCount = i.UpdateTimeCount() ? isEndCount : false;
            });

            return isEndCount;
        }

        /// <summary>
        /// 選択してるカードの番号を返す
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            // Returns -1 when nothing is selected.
            return this.selectIndex;
        }
        //-------------------------------------------------
        // EVENT CALLBACK
        //-------------------------------------------------

        /// <summary>
        /// 即時完了ボタンの処理
        /// </summary>
        private void OnClickImmediateButton()
        {
            if (this.onClickImmediateEvent == null)
            {
                return;
            }

            // The button is only interactable with a selection, so normally selectStatus is
            // non-null and selectIndex is at least 0 here.
            this.onClickImmediateEvent(this.selectStatus, this.selectIndex);
        }

        /// <summary>
        /// 直接帰還ボタンの処理
        /// </summary>
        private void OnClickStopButton()
        {
            if (this.onClickStopEvent == null)
            {
                return;
            }

            // Same arguments as the immediate button: the selected status and its list index.
            this.onClickStopEvent(this.selectStatus, this.selectIndex);
        }

        /// <summary>
        /// カードボタンのイベント
        /// </summary>
        /// <param name="status"></param>
        /// <param name="index"></param>
        /// <param name="isClick"></param>
        private void OnClickCardButton(Status status, int index, bool isClick)
        {
            // State 1 cards take part in selection. Cards in other states are forwarded to the
            // owner.
            if (status.state == 1) // 遠征中
            {
                // As used here, false means select this card and true means unselect it.
                if (!isClick)
                {
                    // The new card is selected first. The previous one, if any, is then looked up
                    // by its index and unselected.
                    this.cards.Find(c => c.GetIndex() == index).SetSelectCard();

                    if (this.selectIndex > -1)
                    {
                        this.cards.Find(c => c.GetIndex() == this.selectIndex).SetUnSelectCard();
                    }

                    // Selection moves to the clicked card, so only one card is selected at a time.
                    this.selectIndex = index;
                    this.selectStatus = status;
                }
                else
                {
                    // Unselecting clears both selectIndex and selectStatus, which disables the
                    // buttons through CheckButton.
                    this.cards.Find(c => c.GetIndex() == index).SetUnSelectCard();
                    this.selectIndex = -1;
                    this.selectStatus = null;
                }

                this.CheckButton();
            }
            else
            {
                if (this.onClickCardEvent == null)
                {
                    return;
                }

                // The card's status and list index go to the owner unchanged.
                this.onClickCardEvent(status, index);
            }
        }

        private void destroyObject()
        {

        }
    }
}
