/*
 * Pair of off and on buttons acting as one switch. Clicking either button stores its state, and
 * ChangeButton disables the button that matches the current state and enables the other.
 * onClickEvent reports the state with the type number from Setup. SetButton applies a state from
 * code and raises the same event.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SwitchingSwapOnOffButton : MonoBehaviour
    {
        private static class Constants
        {
            public const int StateButtonOff = 0;
            public const int StateButtonOn = 1;
        }

        [SerializeField]
        private Button defaultOffButton;
        [SerializeField]
        private Button defaultOnButton;

        public event Action<int, int> onClickEvent;
        private int buttonType;
        private int buttonState;

        private void Awake()
        {
            // The type stays -1 until Setup is called.
            this.buttonType = -1;
            this.buttonState = Constants.StateButtonOn;

            defaultOffButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClick(Constants.StateButtonOff);
            });

            defaultOnButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClick(Constants.StateButtonOn);
            });
        }

        public void ChangeButton()
        {
            // With the state off, only the on button is clickable; any other value leaves only the
            // off button clickable.
            defaultOffButton.interactable = buttonState != Constants.StateButtonOff;
            defaultOnButton.interactable = buttonState == Constants.StateButtonOff;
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

        /// <summary>
        /// The event is raised on every click, even when the state did not change.
        /// </summary>
        private void OnClick(int constants)
        {
            buttonState = constants;
            ChangeButton();

            if (onClickEvent != null)
            {
                onClickEvent(buttonState, buttonType);
            }
        }
    }
}
