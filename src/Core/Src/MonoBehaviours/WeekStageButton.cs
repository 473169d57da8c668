/*
 * One stage button in the weekly stage list. setup writes the quest name and adds a badge for new
 * or cleared stages, and ChangeClickButton marks the button selected or not. While selected, the
 * button ignores clicks and hover events. So only unselected buttons show the leaf hover marker
 * and raise onClickEvent with the stage and its list index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class WeekStageButton : MonoBehaviour
                            , IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        //ボタン全体
        [SerializeField]
        private Button button;

        //章のテキスト
        [SerializeField]
        private VerticalText    titleText;

        //ランクオブジェクト
        [SerializeField]
        private GameObject  rankObject;

        //ランクプレファブ
        [SerializeField]
        private BadgeLwf    rankPrefab;

        // 選択オブジェクト
        [SerializeField]
        private GameObject  selectObject;

        // オーバーオブジェクト
        [SerializeField]
        private GameObject  overObject;

        //情報
        private QuestStage info;

        //インデックス番号
        private int  index;

        //クリックボタンしたフラグ
        private bool    isClickButton;

        //ボタン上にオーバーしているフラグ
        private bool    isOverButton;

        public event Action<QuestStage, int> onClickEvent;

        void Awake()
        {
            this.isOverButton   = false;
            this.isClickButton  = false;
            
            button.OnClickAsObservable()
                .Subscribe(_ => {
                        OnClick();
                    });
        }
        
        /// <summary>
        /// ステージボタンセットアップする
        /// </summary>
        public void setup(QuestStage info, int index)
        {
            // index is reported back on click, and the owning window uses it to index its button
            // list.
            this.index  = index;
            this.info   = info;
            
            this.titleText.SetInputText(this.info.questName);

            //新規ランク判定
            if(this.info.isNew == true)
            {
                // New takes precedence over rank. A stage that is not new and has a clear count of
                // zero gets no badge.
                var status = Instantiate(this.rankPrefab);
                status.transform.SetParent(this.rankObject.transform, false);
                status.ChangeAnimation("new");
            }
            else if (this.info.clearCount > 0)
            {
                //ランクを判定する
                var status = Instantiate(this.rankPrefab);
                status.transform.SetParent(this.rankObject.transform, false);
                // Rank 0 plays "plum", 1 "bamboo" and 2 "pine". Any other value leaves the badge
                // on the prefab's default animation.
                switch (this.info.rank)
                {
                    //ランク梅登録
                    case 0:
                        status.ChangeAnimation("plum");
                        break;
                    
                    //ランク竹登録
                    case 1:
                        status.ChangeAnimation("bamboo");
                        break;

                    //ランク松登録
                    case 2:
                        status.ChangeAnimation("pine");
                        break;
                }
            }
        }
        
        /// <summary>
        /// クリックボタン状態を更新する
        /// </summary>
        /// <param name="isClick"></param>
        public void ChangeClickButton(bool isClick)
        {
            // Selecting shows the flower and hides the leaf; deselecting hides both. isOverButton
            // is reassigned either way, so hover tracking starts from "not over" after
            // deselection. While selected, the enter and exit handlers return before they read it.
            this.isClickButton = isClick;
            
            if(this.isClickButton == false)
            {
                //花を非表示にする
                this.selectObject.SetActive(false);

                //葉っぱを非表示にする
                this.overObject.SetActive(false);
                
                this.isOverButton   = false;
            }
            else
            {
                //花を表示にする
                this.selectObject.SetActive(true);

                //葉っぱを非表示する
                this.overObject.SetActive(false);

                this.isOverButton   = true;
            }
        }

        private void OnClick()
        {
            // Clicking the button that is already selected does nothing, so the window is not
            // asked to reselect the same stage.
            if(isClickButton)
                return;

            if (this.onClickEvent == null)
                return;

            this.onClickEvent(this.info, this.index);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Selected buttons skip hover handling, so the leaf never appears together with the
            // flower.
            if(this.isClickButton)
            {
                return;
            }

            if(this.isOverButton == true)
            {
                return;
            }

            this.overObject.SetActive(true);

            this.isOverButton   = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if(this.isClickButton)
            {
                return;
            }

            if(!this.isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);

            this.isOverButton   = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Where IsSP() is true, releasing the pointer hides the leaf as exit does, but only on
            // an unselected button that is currently hovered.
            if (!ConfigService.Instance.General.IsSP())
            {
                //SP以外では何もしない
                return;
            }

            if(this.isClickButton)
            {
                return;
            }

            if(!this.isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);

            this.isOverButton   = false;
        }
    }
}
