/*
 * Confirmation view for receiving everything: OK runs the caller's onCloseEvent when one is set
 * and then removes the view, while Back removes it without any callback.
 */
namespace Quavibex {

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using UniRx;


    using Uween;

    public class WorshipReceiptAllView : ViewBase
    {
        /// <summary>
        /// Carries only the close callback, which may be left null.
        /// </summary>
        public class Context : ViewContext {
            public OnCloseWindow onCloseEvent;
        }

        public delegate void OnCloseWindow();

        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button backButton;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            // The buttons are subscribed once, after the context has been read.
            Initialized();

            yield break;
        }

        private void Initialized() {         
            okButton.OnClickAsObservable().Subscribe(_ => OnClicOkButton());
            backButton.OnClickAsObservable().Subscribe(_ => OnClickBackButton());
        }

        private void OnClicOkButton() {
            if (context.onCloseEvent.IsNotNull()) {
                context.onCloseEvent();
            }

            RemoveSelf();
        }

        private void OnClickBackButton() {
            RemoveSelf();
        }
    }
}
