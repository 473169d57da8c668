/*
 * Single toggle button that swaps between two sprite sets and two label texts. Awake saves the
 * button's own sprites as the default set and subscribes to clicks. A click flips the state,
 * ChangeButton repaints the button, and onClickEvent reports the new state with the type number
 * given to Setup. SetButton does the same for a state set from code, so listeners also hear
 * programmatic changes.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SwitchingSwapButton : MonoBehaviour
    {
        private static class Constants
        {
            public const int StateButtonOff = 0;
            public const int StateButtonOn = 1;
        }

        [SerializeField]
        private Button defaultButton;
        [SerializeField]
        private Sprite changeButtonOffSprite;
        [SerializeField]
        private Sprite changeButtonOnSprite;
        [SerializeField]
        private Text buttonText;
        private Sprite defaultButtonOffSprite;
        private Sprite defaultButtonOnSprite;

        /// <summary>
        /// The arguments are the state (0 off, 1 on), then the button type.
        /// </summary>
        public event Action<int, int> onClickEvent;
        private int buttonType;
        private int buttonState;

        private void Awake()
        {
            // The type stays -1 until Setup is called.
            this.buttonType = -1;
            this.buttonState = Constants.StateButtonOn;

            // These are read before ChangeButton overwrites the image and sprite state, because
            // these fields become the only copy of the default sprites.
            defaultButtonOffSprite = defaultButton.image.sprite;
            defaultButtonOnSprite = defaultButton.spriteState.highlightedSprite;

            buttonText.text = "消";

            defaultButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClick();
            });
        }

        public void ChangeButton()
        {
            var defaultColorState = new SpriteState();

            // Off shows the default sprites; every other value, whether on or not, shows the
            // change sprites and the other label.
            if (buttonState == Constants.StateButtonOff)
            {
                this.defaultButton.image.sprite = defaultButtonOffSprite;
                defaultColorState.pressedSprite = defaultButtonOffSprite;
                defaultColorState.highlightedSprite = defaultButtonOnSprite;
                defaultColorState.disabledSprite = defaultButtonOffSprite;

                buttonText.text = "消";
            }
            else
            {
                this.defaultButton.image.sprite = changeButtonOffSprite;
                defaultColorState.pressedSprite = changeButtonOffSprite;
                defaultColorState.highlightedSprite = changeButtonOnSprite;
                defaultColorState.disabledSprite = changeButtonOffSprite;

                buttonText.text = "入";
            }

            defaultButton.spriteState = defaultColorState;
        }

        public void Setup(int buttonType, int buttonState)
        {
            this.buttonType = buttonType;
            this.SetButton(buttonState);
        }

        public void SetButton(int buttonState)
        {
            this.buttonState = buttonState;
            ChangeButton();

            if (onClickEvent != null)
            {
                onClickEvent(this.buttonState, this.buttonType);
            }
        }

        public int GetIsButton()
        {
            return this.buttonState;
        }

        private void OnClick()
        {
            // Anything other than on flips to on, including values set through SetButton that are
            // outside 0 and 1.
            buttonState = buttonState == Constants.StateButtonOn ? Constants.StateButtonOff : Constants.StateButtonOn;
            ChangeButton();

            if (onClickEvent != null)
            {
                onClickEvent(buttonState, buttonType);
            }
        }
    }
}
