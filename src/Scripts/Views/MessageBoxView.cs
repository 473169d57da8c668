/*
 * Shows a message with a close button; closing invokes the optional callback and then removes the
 * view. A null or empty message is shown as empty text.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

#pragma warning disable 0649

namespace Quavibex
{
    public class MessageBoxView : ViewBase
    {
        /// <summary>メッセージテキスト</summary>
        [SerializeField]
        private Text messageText;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// ビューのロード時に表示を初期化する。
        /// UiManagerで使用される。
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();

            this.messageText.text = string.IsNullOrEmpty(context.message) ? string.Empty : context.message;

            // 閉じるボタンが押された時
            this.closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                // A null callback is skipped; when set, it runs before RemoveSelf.
                if (context.callback != null)
                {
                    context.callback();
                }
                this.RemoveSelf();
            });

            yield break;
        }
        
        public class Context : ViewContext
        {
            /// <summary>メッセージ</summary>
            public string message;
            /// <summary>閉じるボタン押下時コールバック</summary>
            public Action callback;
        }
    }
}
