/*
 * Holds a speaker name and line for the gacha presentation and shows them on demand. SetMessage
 * only stores the two strings; nothing reaches the screen until StartMessage copies them into the
 * text fields and loads the next-arrow animation, so SetMessage must be called first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ガチャ演出のセリフフレームクラス.
    /// </summary>
    public class GachaMessageFrame : MonoBehaviour
    {
        // キャラクター名テキスト
        [SerializeField]
        private Text nameText;

        // メッセージテキスト
        [SerializeField]
        private Text messageText;

        // 次へ進むボタンLWF
        [SerializeField]
        private UILWFPlayer nextIconLwf;

        // キャラ名
        private string viewCharaName;

        // メッセージ
        private string viewMessage;

        /// <summary>
        /// セリフ情報セット.
        /// </summary>
        /// <param name="charaName">キャラクター名</param>
        /// <param name="message">メッセージ</param>
        public void SetMessage(string charaName, string message)
        {
            this.viewCharaName = charaName;
            this.viewMessage = message;
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public void StartMessage()
        {
            // 名前テキスト設定
            nameText.text = viewCharaName;
            // Names longer than 12 characters, for example 13, switch the name label to best-fit
            // sizing so the text shrinks to fit; shorter names keep the fixed font size.
            if (12 < nameText.text.Length)
            {
                nameText.resizeTextForBestFit = true;
            }

            // メッセージテキスト設定
            messageText.text = viewMessage;

            // 次へ進むボタングラフィック生成
            nextIconLwf.Load(null);
        }
    }
}
