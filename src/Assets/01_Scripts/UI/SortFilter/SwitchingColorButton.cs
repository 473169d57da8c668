/*
 * Turns a button into an on/off toggle. Each click flips isButton, swaps between the sprite
 * captured in Awake and the alternate sprite, and raises onClickEvent with the new state.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SwitchingColorButton : MonoBehaviour
    {
        public event System.Action<bool> onClickEvent;

        [SerializeField]
        private Button defaultButton;
        [SerializeField]
        private Sprite changeButtonSprite;

        private Sprite defaultButtonSprite;
        private bool isButton;

        /// <summary>
        /// Resets the state and stores the button's current sprite as the off sprite.
        /// ChangeClickButton must therefore run after Awake: if it ran first, the on sprite would
        /// be stored as the off sprite and the state reset to off.
        /// </summary>
        private void Awake()
        {
            isButton = false;
            defaultButtonSprite = defaultButton.image.sprite;
            defaultButton.OnClickAsObservable().Subscribe(_ => OnClick());
        }

        /// <summary>
        /// ON/OFF切り替え
        /// </summary>
        public void ChangeButton()
        {
            if (isButton)
            {
                defaultButton.image.sprite = changeButtonSprite;
            }
            else
            {
                defaultButton.image.sprite = defaultButtonSprite;
            }
        }

        /// <summary>
        /// 初期の表示を押した状態にしたい場合はこちらのメソッドを使用
        /// </summary>
        public void ChangeClickButton()
        {
            // Sets the on state without raising onClickEvent.
            isButton = true;
            defaultButton.image.sprite = changeButtonSprite;
        }
        public bool GetIsButton()
        {
            return isButton;
        }

        private void OnClick()
        {
            // The state flips before the sprite update and the event, so listeners get the new
            // value; starting from off, the first click sends true.
            isButton = !isButton;
            ChangeButton();

            //　ON/OFFの情報を渡す
            if (onClickEvent == null)
            {
                return;
            }
            onClickEvent(isButton);
        }
    }
}
