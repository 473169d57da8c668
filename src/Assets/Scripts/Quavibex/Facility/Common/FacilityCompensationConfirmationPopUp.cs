/*
 * Shows a yes/close confirmation: OnViewDidLoad takes the Context and wires both buttons. Each
 * click removes the view first and then invokes the matching callback; a callback left null is
 * skipped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// お詫び確認画面
    /// </summary>
    public class FacilityCompensationConfirmationPopUp : ViewBase
    {
        [SerializeField]
        private Button confirmButton;      //決定ボタン
        [SerializeField]
        private Button closeButton;        //閉じるボタン

        private Context context;

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            context = viewLoadEvent.GetContext<Context>();
            
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());

            yield break;
        }

        //×ボタン押下
        void OnCloseClick()
        {
            // The view is removed even when no close callback was set.
            RemoveSelf();

            if ( context.onCloseEvent == null )
                return;
            context.onCloseEvent();
        }

        //はい
        void OnConfirmClick()
        {
            RemoveSelf();

            if ( context.onConfirmEvent == null )
                return;
            context.onConfirmEvent();
        }

        //閉じるイベント
        public delegate void OnCloseEvent();
        //決定イベント
        public delegate void OnConfirmEvent();

        /// コンテキスト
        public class Context : ViewContext
        {
            //閉じるイベント
            public OnCloseEvent onCloseEvent = null;
            //決定イベント
            public OnConfirmEvent onConfirmEvent = null;
        }
    }
}
