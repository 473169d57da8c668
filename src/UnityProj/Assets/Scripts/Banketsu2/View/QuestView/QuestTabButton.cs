/*
 * A toggle-style tab button. While selected it shows a replacement sprite and blocks clicks.
 * Clicks are reported with the state before the click and with the type id set by Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class QuestTabButton : MonoBehaviour
    {
        [SerializeField]
        private Button defaultButton;

        [SerializeField]
        private Sprite changeButtonSprite;

        private Sprite defaultButtonSprite;

        public event Action<bool, int> onClickEvent;

        private int buttonType;

        private bool isButton;

        private void Awake()
        {
            this.buttonType = -1;
            this.isButton = false;
            // The sprite assigned in the scene is cached here as the unselected look. Awake must
            // therefore run before ChangeButton can restore it.
            defaultButtonSprite = defaultButton.image.sprite;
            defaultButton.OnClickAsObservable().Subscribe(_ => OnClick());
        }

        public void Setup(int buttonType, bool isSelect)
        {
            this.buttonType = buttonType;
            this.isButton = isSelect;

            ChangeButton();
        }

        public void ChangeButton()
        {
            if (isButton)
            {
                defaultButton.interactable = false;
                defaultButton.image.sprite = changeButtonSprite;
            }
            else
            {
                defaultButton.interactable = true;
                defaultButton.image.sprite = defaultButtonSprite;
            }
        }

        public void SetState(bool isButton)
        {
            this.isButton = isButton;
            ChangeButton();
        }

        public bool GetIsButton()
        {
            return isButton;
        }

        private void OnClick()
        {
            if (onClickEvent != null)
            {
                // Listeners get the state from before the toggle. A selected button is not
                // interactable, so a click normally arrives with false and leaves the tab
                // selected.
                onClickEvent(isButton, buttonType);
            }

            isButton = !isButton;
            ChangeButton();
        }
    }
}
