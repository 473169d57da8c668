/*
 * Blocks input around a tutorial target using four panels (left, top, right and bottom) sized
 * around a rect on a 1024 by 576 layout, leaving only the area inside the rect open to touches.
 * Each panel carries a button that forwards taps to onClickEvent, which ModalTutorial subscribes
 * to. SetButtonInteractable and SetButtonActive gate those buttons. A separate mask object darkens
 * the screen, and a raw image marks a highlighted spot.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Tutorial
{
    public class Rayguard : MonoBehaviour
    {
        // スクリーンの横幅と縦幅
        private const int SCREEN_WIDTH = 1024;
        private const int SCREEN_HEIGHT = 576;

        [SerializeField] private RectTransform left;
        [SerializeField] private RectTransform right;
        [SerializeField] private RectTransform top;
        [SerializeField] private RectTransform bottom;

        [SerializeField] private Button leftButton;
        [SerializeField] private Button rightButton;
        [SerializeField] private Button topButton;
        [SerializeField] private Button bottomButton;

        [SerializeField] private GameObject maskArea;
        [SerializeField] private RawImage areaImage;

        /// <summary>
        /// Invoked by any of the four panel buttons. If it is left unset, taps are dropped.
        /// </summary>
        public Action onClickEvent;

        private Button[] buttons;
        /// <summary>
        /// Cached interactable state. Both button setters return early when the requested value
        /// matches their cache.
        /// </summary>
        private bool isButton;
        private bool isButtonActive;

        void Awake()
        {
            isButton = true;
            isButtonActive = true;
            buttons = new Button[] {leftButton, rightButton, topButton, bottomButton};
            leftButton.OnClickAsObservable().Subscribe(_ => { OnClickButton(); });
            rightButton.OnClickAsObservable().Subscribe(_ => { OnClickButton(); });
            topButton.OnClickAsObservable().Subscribe(_ => { OnClickButton(); });
            bottomButton.OnClickAsObservable().Subscribe(_ => { OnClickButton(); });
        }

        public void SetButtonActive(bool isActive)
        {
            if (this.isButtonActive == isActive)
            {
                return;
            }

            this.isButtonActive = isActive;
            // 全てのボタンをロック
            foreach (var button in this.buttons)
            {
                button.gameObject.SetActive(this.isButtonActive);
            }
        }

        public void SetButtonInteractable(bool isInteractable)
        {
            if (isButton == isInteractable)
            {
                return;
            }

            this.isButton = isInteractable;
            // 全てのボタンをロック
            foreach (var button in this.buttons)
            {
                button.interactable = isInteractable;
            }
        }

        public bool GetButtonInteractable()
        {
            return isButton;
        }

        public void SetFocusActive(bool active)
        {
            maskArea.gameObject.SetActive(active);
        }

        public void SetAlpha(float alpha)
        {
            foreach (var button in this.buttons)
            {
                var color = button.image.color;
                color.a = alpha;
                button.image.color = color;
            }
        }

        public void UnsetThroughArea()
        {
            // A zero rect gives left and top zero size and makes right and bottom span the full
            // 1024 and 576, closing the hole. The highlight image is hidden as well.
            this.SetThroughAreaFilter(new Rect(0, 0, 0, 0));
            this.areaImage.gameObject.SetActive(false);
        }

        public void SetAreaDelete()
        {
            // Hides only the highlight; the through area keeps its size.
            this.areaImage.gameObject.SetActive(false);
        }

        public void SetThroughArea(Rect rect)
        {
            this.SetThroughAreaFilter(rect);
        }

        public void SetViewArea(float x, float y, float xScale, float yScale)
        {
            if (areaImage == null)
            {
                return;
            }

            areaImage.gameObject.SetActive(true);
            areaImage.transform.localPosition = new Vector2(x, y);
            // Scale goes straight into localScale, so 2.0 doubles the highlight's base size.
            areaImage.transform.localScale = new Vector2(xScale, yScale);
        }

        public void SetThroughAreaFilter(Rect rect)
        {
            // All four panels must be assigned, or none is resized.
            if (left == null || right == null || top == null || bottom == null)
            {
                return;
            }

            // Example with rect (100, 50, 200, 100): left gets width 100, top gets height 50 at y
            // 526, right gets width 724 starting at x 300, and bottom gets height 426.
            this.SetLeft(rect);
            this.SetTop(rect);
            this.SetRight(rect);
            this.SetBottom(rect);
        }

        private void SetLeft(Rect rect)
        {
            var sizeDelta = left.gameObject.GetComponent<RectTransform>().sizeDelta;
            sizeDelta.x = rect.x;
            left.sizeDelta = sizeDelta;
        }

        private void SetTop(Rect rect)
        {
            var pos = top.transform.localPosition;
            var sizeDelta = top.sizeDelta;

            sizeDelta.y = rect.y;
            pos.y = SCREEN_HEIGHT - rect.y;

            top.sizeDelta = sizeDelta;
            top.transform.localPosition = pos;
        }

        private void SetRight(Rect rect)
        {
            var pos = right.transform.localPosition;
            var sizeDelta = right.sizeDelta;

            sizeDelta.x = SCREEN_WIDTH - (rect.x + rect.width);
            pos.x = rect.x + rect.width;

            right.sizeDelta = sizeDelta;
            right.transform.localPosition = pos;
        }

        private void SetBottom(Rect rect)
        {
            var sizeDelta = bottom.sizeDelta;

            sizeDelta.y = SCREEN_HEIGHT - (rect.y + rect.height);

            bottom.sizeDelta = sizeDelta;
        }

        private void OnClickButton()
        {
            if (this.onClickEvent == null)
            {
                return;
            }

            onClickEvent();
        }
    }
}
