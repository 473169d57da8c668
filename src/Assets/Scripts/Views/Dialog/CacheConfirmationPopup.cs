/*
 * Modal popup that, when its cancel button is clicked, removes itself and then calls the close
 * callback passed in its Context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CacheConfirmationPopup : ViewBase
    {
        public Action OnCloseEvent = null;

        [SerializeField]
        Button cancelButton;

        public class Context : ViewContext
        {
            /// <summary>
            /// Defaults to an empty action, so a caller that sets nothing gets a close that does
            /// nothing.
            /// </summary>
            public Action OnCloseEvent = () => { };
        }

        Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            OnCloseEvent = context.OnCloseEvent;

            cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelClick());

            yield break;
        }

        void OnCancelClick()
        {
            RemoveSelf();
            OnCloseEvent();
        }
    }
}
