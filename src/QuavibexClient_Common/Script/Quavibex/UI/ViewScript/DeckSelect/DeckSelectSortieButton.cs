/*
 * Drives the deck-select start button from raw pointer events rather than the Button's own click.
 * A press sets isOnButton, entering and leaving swap the label between its on and off sprites, and
 * onClickEvent fires only when the press is released while the pointer is still inside. SetRetry
 * chooses the start or retry sprite pair, and ChangeActive switches interactivity, the frame
 * sprite and the fire effect. The effect is hidden when its load callback runs, and ChangeActive
 * only touches it after that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class DeckSelectSortieButton : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public event System.Action onClickEvent;

        [SerializeField]
        private Button button = null;
        [SerializeField]
        private Image changeImage = null;
        [SerializeField]
        private Sprite startOffSprite = null;
        [SerializeField]
        private Sprite startOnSprite = null;
        [SerializeField]
        private Sprite retryOffSprite = null;
        [SerializeField]
        private Sprite retryOnSprite = null;
        [SerializeField]
        private Sprite freamOffSprite = null;
        [SerializeField]
        private Sprite freamOnSprite = null;

        [SerializeField]
        private UILWFPlayer fireLwfPlayer = null;

        /// <summary>
        /// isOnButton marks a press in progress and isOverButton a pointer inside the button.
        /// ChangeActive clears both.
        /// </summary>
        private bool isClickButton;
        private bool isOverButton;
        private bool isOnButton;

        private bool isActive;

        /// <summary>
        /// Set by OnLoadLwfPlayer. Until then ChangeActive leaves the effect alone, so activating
        /// the button before loading finishes still ends with the effect hidden.
        /// </summary>
        private bool isLoad;

        private bool isRetry;

        private void Awake()
        {
            isLoad = false;
            isOverButton = false;
            isOnButton = false;

            isActive = true;
            isRetry = false;

            // エフェクトロード
            fireLwfPlayer.Load(OnLoadLwfPlayer);
        }

        public void ChangeActive(bool isActive)
        {
            this.isActive = isActive;

            // Clearing the press flag means a press already in progress when the state changes
            // will not produce a click on release.
            isOverButton = false;
            isOnButton = false;

            if (isActive)
            {
                button.interactable = true;

                button.image.sprite = freamOnSprite;

                if (isLoad)
                {
                    fireLwfPlayer.OnSetVisible(true);
                }
            }
            else
            {
                button.interactable = false;

                button.image.sprite = freamOffSprite;

                if (isLoad)
                {
                    fireLwfPlayer.OnSetVisible(false);
                }
            }
        }

        public void SetRetry(bool isRetry)
        {
            this.isRetry = isRetry;
            if (this.isRetry)
            {
                changeImage.sprite = retryOffSprite;
            }
            else
            {
                changeImage.sprite = startOffSprite;
            }
            // Resizes the image to whichever sprite was just chosen.
            changeImage.SetNativeSize();
        }

        #region EventTrigger
        /// <summary>
        /// ポインタ亟痩
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // アクティブでない栽算亟痩
            if (!isActive) return;

            // Repeated enter events while already inside do not re-apply the sprite.
            if (isOverButton) return;

            if (isRetry)
            {
                changeImage.sprite = retryOnSprite;
            }
            else
            {
                changeImage.sprite = startOnSprite;
            }
            changeImage.SetNativeSize();
            isOverButton = true;
        }

        /// <summary>
        /// ポインタ宙仇
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // アクティブでない栽算宙仇
            if (!isActive) return;

            if (!isOverButton) return;

            if (isRetry)
            {
                changeImage.sprite = retryOffSprite;
            }
            else
            {
                changeImage.sprite = startOffSprite;
            }
            changeImage.SetNativeSize();
            isOverButton = false;
        }

        /// <summary>
        /// ポインタ危す
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // アクティブでない栽算危す
            if (!isActive) return;

            // A release with no matching press is ignored. The press flag is cleared before the
            // inside check, so releasing outside still ends the press without a click.
            if (!isOnButton) return;

            isOnButton = false;

            if (!isOverButton) return;
            if (onClickEvent == null) return;
            onClickEvent();

            // The off sprite is restored only after onClickEvent has run.
            if (isRetry)
            {
                changeImage.sprite = retryOffSprite;
            }
            else
            {
                changeImage.sprite = startOffSprite;
            }
            changeImage.SetNativeSize();
        }

        /// <summary>
        /// ポインタ拡す
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // アクティブでない栽算蛍す
            if (!isActive) return;

            if (isOnButton) return;

            isOnButton = true;

        }
        #endregion

        /// <summary>
        /// LWFPlayer絃仟了
        /// </summary>
        /// <param name="weapon"></param>
        private void OnLoadLwfPlayer(LWF.Movie movieObj)
        {
            isLoad = true;
            // Hidden on load whatever isActive is. A later ChangeActive(true) makes it visible.
            fireLwfPlayer.OnSetVisible(false);
        }
    }
}
