/*
 * Makes the option buttons under a shared content object act as one selection group. Pressing one
 * releases its siblings, then toggles its own selected state, which sets TalkView.playMode and
 * swaps the button sprite. Clicks are ignored while ShowBackground.Backgrounds is empty, and an
 * optional callback runs after each selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class OptionButton : MonoBehaviour
    {
        [SerializeField]
        TalkPlayMode playMode;

        [SerializeField]
        GameObject content;

        [SerializeField]
        Button button;
        public Button Button { get { return button; } }

        [SerializeField]
        Sprite selectedSprite;

        [SerializeField]
        Sprite unselectedSprite;

        /// <summary>
        /// Shared by every instance; OptionButtonManager.Initialize sets it.
        /// </summary>
        public static bool isDemoOrTutorial = false; // デモバトルかチュートリアルならtrue

        bool isSelected = false;
        Action onClickEvent;

        public void SetClickEvent(Action onClickEvent)
        {
            this.onClickEvent = onClickEvent;
        }

        void Start()
        {
            button.OnClickAsObservable().Where(_ => 0 < ShowBackground.Backgrounds.Count).Subscribe(_ =>
            {
                Select();
            });
        }

        public void Select()
        {
            ChangeButtonGroupState();

            if (onClickEvent != null)
            {
                onClickEvent();
            }
        }

        void ChangeButtonGroupState()
        {
            // Every other child of content is expected to carry an OptionButton.
            foreach (Transform onButtonTransform in content.transform)
            {
                if (onButtonTransform != transform)
                {
                    OptionButton otherButton = onButtonTransform.GetComponent<OptionButton>();
                    // In a demo or tutorial, siblings in PullOutWaiting mode or not interactable
                    // are left in whatever state they have.
                    if ((otherButton.playMode == TalkPlayMode.PullOutWaiting || !otherButton.button.interactable) && isDemoOrTutorial) continue;
                    otherButton.ReleaseSelectedState();
                }
            }
            ReverseSelectedState();
        }

        public void ReleaseSelectedState()
        {
            isSelected = false;
            button.image.sprite = unselectedSprite;
            button.interactable = true;
        }

        public void ReverseSelectedState()
        {
            // HideWindow only sets the play mode; it never changes the sprite or the selected
            // flag.
            if(playMode == TalkPlayMode.HideWindow)
            {
                TalkView.playMode = playMode;
                return;
            }

            // The waiting modes can be switched on, but a second press does not switch them off.
            if (playMode == TalkPlayMode.PullOutWaiting || playMode == TalkPlayMode.EndWaiting)
            {
                if (isSelected) return;
            }
            isSelected = !isSelected;
            // Deselecting returns the talk view to Normal.
            TalkView.playMode = isSelected ? playMode : TalkPlayMode.Normal;
            button.image.sprite = isSelected ? selectedSprite : unselectedSprite; 
        }

    }
}
