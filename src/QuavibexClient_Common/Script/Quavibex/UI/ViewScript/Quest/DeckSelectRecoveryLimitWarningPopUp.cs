/*
 * Pop-up whose only action is a confirm button. OnViewDidLoad reads the Context and subscribes the
 * button. A click removes the view and then invokes the context's onClickConfirmEvent if one was
 * set, so the opener passes its follow-up action through that delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quavibex.Models;

using UniRx;
using UnityEngine;

namespace Quavibex
{
    public class DeckSelectRecoveryLimitWarningPopUp : ViewBase
    {

        [SerializeField] private UnityEngine.UI.Button confirmButton;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // get引数
            context = viewLoadEvent.GetContext<Context>();

            confirmButton.OnClickAsObservable().Subscribe(_ => { OnConfirmClick(); });

            yield break;
        }

        private enum eRequestType { GetRooms };

        /// <summary>
        /// 鯉鯉が鯉りない匯背のボタン督仇
        /// </summary>
        private void OnConfirmClick()
        {
            // The pop-up is removed even when no callback was supplied.
            RemoveSelf();
            if (context.onClickConfirmEvent == null) return;
            context.onClickConfirmEvent();
        }

        //==================================================//
        //												//
        //									コンテキスト					//
        //												//
        //==================================================//
        public class Context : ViewContext
        {
            /// <summary>
            /// Optional; when it is null, confirming only closes the pop-up.
            /// </summary>
            public onClickConfirmEvent onClickConfirmEvent;
        }

        public enum eWindowType
        {
            Pavilion,
        }

        public delegate void onClickConfirmEvent();

    }
}
