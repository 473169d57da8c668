/*
 * Shows a fixed warning whose only control is a close button, with its text taken from the view
 * itself. On load it stores the view context and wires the button. Closing removes the dialog and
 * then invokes the context's callback when one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// デッキ編成エラー弱点注意View
    /// </summary>
    public class DeckErrorWeekDialog : ViewBase
    {
        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>コンテキスト</summary>
        private Context context;

        /// <summary>
        ///  コンテキスト
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>閉じるボタンが押された際のイベント</summary>
            public OnCloseEvent onCloseEvent;
        }

        public delegate void OnCloseEvent();


        /// <summary>ロード処理完了時の処理</summary>
        /// <param name="viewLoadEvent">ビューのロードイベント情報</param>
        /// <returns> コルーチン </returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Stored so OnCloseClick can reach the callback later.
            context = viewLoadEvent.GetContext<Context>();

            // 閉じるボタンの登録
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });


            yield break;
        }

        /// <summary>
        /// 閉じるボタンが押下された際の挙動
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();

            // A missing callback is allowed; the dialog has already been asked to close.
            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent();
        }
    }
}
