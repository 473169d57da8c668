/*
 * Fills a popup's text, shows one button per Type flag set in a bitmask, and rewires the
 * background click. Buttons are found as children of buttonRoot named exactly like the enum
 * members. Each visible button has its listeners replaced by one callback carrying its Type, and
 * its label is set to that name. Passing backClick makes background clicks call it instead of
 * closing the popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ポップアップメッセージ
    /// </summary>
    public class PopupMessage : MonoBehaviour {

        /// <summary>
        /// ボタンタイプ
        /// </summary>
        public enum Type {
            None = 0,
            /// <summary>
            /// Each value is a single bit so they can be OR-ed into Show's typeMask, e.g. Yes | No
            /// = 3.
            /// </summary>
            Yes = 1 << 0,
            No = 1 << 1,
            Ok = 1 << 2,
            Cancel = 1 << 3,
        }

        [SerializeField]
        private Text text = null;
        [SerializeField]
        private Transform buttonRoot = null;
        [SerializeField]
        private RectTransform window = null;

        public void Show( string message, int typeMask = (int)Type.None, UnityAction< Type > buttonClick = null, UnityAction backClick = null, Vector2? windowSize = null ) {

            // テキストの変更
            text.text = message;

            // ボタンの変更
            foreach ( Type type in System.Enum.GetValues( typeof( Type ) ) ) {

                // None is 0, so it is never active. With mask 3, Yes and No pass, while Ok and
                // Cancel are hidden.
                bool active = (typeMask & (int)type) != 0;

                Transform buttonObj = buttonRoot.Find( type.ToString() );
                if ( buttonObj == null ) {
                    continue;
                }

                // Listeners are cleared before the active check, so hidden buttons and buttons
                // reused across Show calls keep no callback from an earlier message.
                buttonObj.GetComponent<Button>().onClick.RemoveAllListeners();
                buttonObj.gameObject.SetActive( active );
                if ( !active ) {
                    continue;
                }

                var action = new DataAction<Type>( type, arg => { if(buttonClick != null){ buttonClick( arg ); } } );
                buttonObj.GetComponent<Button>().onClick.AddListener( action.Action );
                buttonObj.GetComponentInChildren<Text>().text = type.ToString();
            }

            // 背景ボタンの設定
            PopupBackground bg = GetComponentInChildren<PopupBackground>();
            bg.OnClick.RemoveAllListeners();//まず呼び出しをすべて解除
            // With a backClick the background no longer closes the popup, so that callback decides
            // what happens; without one, the background closes it.
            bg.CloseOnClick = (backClick == null);
            if ( backClick != null ) {
                bg.OnClick.AddListener(backClick);
            }

            // ウィンドウサイズ変更
            if ( windowSize != null ) {
                window.sizeDelta = windowSize.Value;
            }
        }

    }
}
