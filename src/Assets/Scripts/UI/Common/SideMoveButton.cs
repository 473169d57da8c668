/*
 * Makes a button that plays an "on" or "normal" movie label as the pointer enters or leaves it,
 * and forwards clicks to an assignable onClickEvent. Hover playback runs only after Setup has
 * supplied a movie and only while isOpen is true. isOverButton pairs each enter with one exit so
 * the same label is not replayed. SetOpenFlag also switches the button image's raycastTarget, so
 * in the closed state the image stops catching pointer raycasts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using LWF;

namespace Quavibex
{
    public class SideMoveButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Button subButton;
        [SerializeField]
        private Movie movieClip;

        /// <summary>
        /// Stays false until Setup runs, so a movieClip assigned only in the Inspector never
        /// enables hover playback.
        /// </summary>
        private bool isLoad;
        private bool isOverButton;

        public bool isOpen { get; set; }
        public System.Action onClickEvent;

        private void Awake()
        {
            isOpen = false;
            isLoad = false;
            isOverButton = false;
            // This null check guards only Awake; SetOpenFlag uses subButton without one.
            if (subButton != null)
            {
                subButton.OnClickAsObservable().Subscribe(_ =>
                {
                    OnClick();
                });
            }
        }

        public void Setup(Movie movieClip)
        {
            isLoad = true;
            this.movieClip = movieClip;
        }

        public void SetOpenFlag(bool isOpen)
        {
            this.isOpen = isOpen;
            if (!this.isOpen)
            {
                // Clearing this on close means the first enter after reopening plays "on" again,
                // even though no exit was seen and no "normal" was played here.
                isOverButton = false;
                subButton.image.raycastTarget = false;
            }
            else
            {
                subButton.image.raycastTarget = true;
            }
        }

        private void OnClick()
        {
            // A null onClickEvent makes the click do nothing.
            if (onClickEvent == null)
            {
                return;
            }
            onClickEvent();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!isLoad)
            {
                return;
            }
            if (!isOpen)
            {
                return;
            }
            if (isOverButton)
            {
                return;
            }
            movieClip.GotoAndPlay("on");
            isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!isLoad)
            {
                return;
            }
            if (!isOpen)
            {
                return;
            }
            if (!isOverButton)
            {
                return;
            }

            movieClip.GotoAndPlay("normal");
            isOverButton = false;
        }
    }
}
