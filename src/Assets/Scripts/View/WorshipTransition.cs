/*
 * Runs the slide-out side menu of room action buttons: each action button forwards a Constants
 * code through onClickEvent, and the toggle button uses Uween tweens to slide the listed buttons
 * between an open layout left of x 257 and a collapsed one to its right. ChangeRoomType chooses
 * which buttons are shown and listed, and snaps them to the layout that isReceipt says is current.
 * isMove blocks every click from the start of a slide until the first button's tween ends and
 * OnCompMovie clears it. Awake subscribes all six buttons, then Init selects room type 0.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
    public class WorshipTransition : MonoBehaviour
    {
        /// <summary>
        /// Codes sent through onClickEvent; WorshipView's OnClickTransitionButton switches on these
        /// values.
        /// </summary>
        public static class Constants
        {
            public const int ButtonTypeShop = 1;
            public const int ButtonTypeAllReceipt = 2;
            public const int ButtonTypeSetFigurine = 3;
            public const int ButtonTypeVisit = 4;
            public const int ButtonTypeView = 5;
        }

        /// <summary> メニュー開閉ボタン. </summary>
        [SerializeField] private Button receiptButton;

        /// <summary> 家具屋ボタン. </summary>
        [SerializeField] private Button shopButton;

        /// <summary> 全部置いてみるボタン. </summary>
        [SerializeField] private Button allReceiptButton;

        /// <summary> 家具配置ボタン. </summary>
        [SerializeField] private Button setFigurineButton;

        /// <summary> ランダム訪問ボタン. </summary>
        [SerializeField] private Button visitButton;

        /// <summary> 鑑賞モードボタン. </summary>
        [SerializeField] private Button viewButton;

        /// <summary> 矢印のImageTransform. </summary>
        [SerializeField] private Transform receiptImageTrans;

        /// <summary>
        /// The click handlers raise it only when a listener is attached and no slide is running.
        /// </summary>
        public event System.Action<int> onClickEvent;

        /// <summary>
        /// Buttons in layout order: slot i sits 94 units further left than slot i-1, starting at x
        /// 163 for slot 0.
        /// </summary>
        private List<UnityEngine.UI.Button> buttons = null;

        /// <summary>
        /// True after the toggle has moved the buttons right of x 257; both the toggle and
        /// ChangeRoomType read it to pick positions.
        /// </summary>
        private bool isReceipt = false;
        /// <summary>
        /// Set when a slide starts and cleared only by OnCompMovie.
        /// </summary>
        private bool isMove = false;

        private int roomType;

        private void Awake()
        {
            // -1 matches no type, so the ChangeRoomType(0) call from Init passes the same-type
            // check and builds the first layout.
            roomType = -1;

            buttons = new List<UnityEngine.UI.Button>();

            isMove = false;
            isReceipt = false;

            receiptButton.OnClickAsObservable().Subscribe(_ => OnClickReceiptButton());
            shopButton.OnClickAsObservable().Subscribe(_ => OnClickShopButton());
            allReceiptButton.OnClickAsObservable().Subscribe(_ => OnClickAllReceiptButton());
            setFigurineButton.OnClickAsObservable().Subscribe(_ => OnClickSetFigurineButton());
            visitButton.OnClickAsObservable().Subscribe(_ => OnClickVisitButton());
            viewButton.OnClickAsObservable().Subscribe(_ => OnClickViewButton());

            Init();
        }

        private void Init()
        {
            ChangeRoomType(0);
        }

        /// <summary>
        /// 部屋のタイプのチェンジ
        /// </summary>
        /// <param name="roomType"> 部屋タイプ. </param>
        public void ChangeRoomType(int roomType)
        {
            // Repeating the current type returns at once, leaving the list and the positions
            // untouched.
            if (this.roomType == roomType) { return; }

            this.roomType = roomType;

            // Type 1 shows only the visit and view buttons; 0 and any other value show all five.
            switch (this.roomType)
            {
                case 0:
                    shopButton.gameObject.SetActive(true);
                    allReceiptButton.gameObject.SetActive(true);
                    setFigurineButton.gameObject.SetActive(true);
                    buttons = new List<Button>{ shopButton, allReceiptButton, setFigurineButton, visitButton, viewButton };
                    break;
                case 1:
                    shopButton.gameObject.SetActive(false);
                    allReceiptButton.gameObject.SetActive(false);
                    setFigurineButton.gameObject.SetActive(false);
                    buttons = new List<Button>{ visitButton, viewButton };
                    break;
                default:
                    shopButton.gameObject.SetActive(true);
                    allReceiptButton.gameObject.SetActive(true);
                    setFigurineButton.gameObject.SetActive(true);
                    buttons = new List<Button>{ shopButton, allReceiptButton, setFigurineButton, visitButton, viewButton };
                    break;
            }

            if (isReceipt)
            {
                // Collapsed state: every listed button is placed at x 257.
                for (int i = 0; i < buttons.Count; ++i)
                {
                    var rectTrans = buttons[i].gameObject.GetComponent<RectTransform>();
                    var pos = rectTrans.anchoredPosition;
                    pos.x = 257.0f;
                    rectTrans.anchoredPosition = pos;
                }
            }
            else
            {
                // Open state: five buttons land at x 163, 69, -25, -119 and -213, and with type 1
                // the two buttons take 163 and 69.
                for (int i = 0; i < buttons.Count; ++i)
                {
                    var rectTrans = buttons[i].gameObject.GetComponent<RectTransform>();
                    var pos = rectTrans.anchoredPosition;
                    pos.x = 257.0f - 94.0f * (i + 1);
                    rectTrans.anchoredPosition = pos;
                }
            }
        }

        /// <summary>
        /// 開閉ボタンタップ
        /// </summary>
        private void OnClickReceiptButton()
        {
            // Ignored while a slide is running.
            if (this.isMove) { return; }

            // Collapsed to open over 0.2 seconds: button i goes from 257 + 94 × (Count − i) to its
            // open slot, so with five buttons, button 0 goes from 727 to 163.
            if (this.isReceipt)
            {
                for (int i = 0; i < buttons.Count; ++i)
                {
                    // All tweens in a branch start together with the same length, so only button 0
                    // gets the completion callback that clears isMove.
                    if (0 == i)
                    {
                        TweenX.Add(buttons[i].gameObject, 0.2f, 257.0f - 94.0f * (i + 1)).From(257.0f + 94.0f * (buttons.Count - i)).Then(OnCompMovie);
                    }
                    else
                    {
                        TweenX.Add(buttons[i].gameObject, 0.2f, 257.0f - 94.0f * (i + 1)).From(257.0f + 94.0f * (buttons.Count - i));
                    }
                }
                // Arrow rotation 0 marks the open layout and 180 marks the collapsed one.
                receiptImageTrans.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }
            else
            {
                // Open to collapsed over 0.1 seconds, the reverse path; with two buttons they end
                // at 445 and 351.
                for (int i = 0; i < this.buttons.Count; ++i)
                {
                    if (0 == i)
                    {
                        TweenX.Add(buttons[i].gameObject, 0.1f, 257.0f + 94.0f * (buttons.Count - i)).From(257.0f - 94.0f * (i + 1)).Then(OnCompMovie);
                    }
                    else
                    {
                        TweenX.Add(buttons[i].gameObject, 0.1f, 257.0f + 94.0f * (buttons.Count - i)).From(257.0f - 94.0f * (i + 1));
                    }
                }
                receiptImageTrans.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            }

            // The state flips when the tweens start, not when they finish; isMove holds off
            // further clicks until then.
            this.isReceipt = !this.isReceipt;
            this.isMove = true;
        }

        /// <summary>
        /// 家具屋ボタンをタップ
        /// </summary>
        private void OnClickShopButton()
        {
            if (this.isMove) { return; }
            // With no listener attached, the tap is dropped.
            if (null == onClickEvent) { return; }

            this.onClickEvent(Constants.ButtonTypeShop);
        }

        /// <summary>
        /// 家具配置ボタンをタップ
        /// </summary>
        private void OnClickSetFigurineButton()
        {
            if (this.isMove) { return; }
            if (null == onClickEvent) { return; }

            this.onClickEvent(Constants.ButtonTypeSetFigurine);
        }

        /// <summary>
        /// 全部置いてみるボタンをタップ
        /// </summary>
        private void OnClickAllReceiptButton()
        {
            if (this.isMove) { return; }
            if (null == onClickEvent) { return; }

            this.onClickEvent(Constants.ButtonTypeAllReceipt);
        }

        /// <summary>
        /// 訪問ボタンをタップ
        /// </summary>
        private void OnClickVisitButton()
        {
            if (this.isMove) { return; }
            if (null == onClickEvent) { return; }

            this.onClickEvent(Constants.ButtonTypeVisit);
        }

        /// <summary>
        /// 鑑賞ボタンをタップ
        /// </summary>
        private void OnClickViewButton()
        {
            if (this.isMove) { return; }
            if (null == onClickEvent) { return; }

            this.onClickEvent(Constants.ButtonTypeView);
        }

        /// <summary>
        /// Completion callback of button 0's tween; it re-enables all clicks.
        /// </summary>
        private void OnCompMovie()
        {
            this.isMove = false;
        }
    }
}
