/*
 * Shows a modal with a close button whose handler removes the view and then calls the context's
 * onCloseEvent if one is set. The context is read in OnViewDidLoad before the button is
 * subscribed.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class WorshipTutorialView : ViewBase
    {
        // 閉じるボタン
        [SerializeField] private Button closeButton;
        
        /// <summary>
        /// Set in OnViewDidLoad; the close handler reads onCloseEvent from it.
        /// </summary>
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            Initialized();

            yield break;
        }

        private void Initialized()
        {
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
        }

        private void OnClickCloseButton()
        {
            RemoveSelf();

            if (context.onCloseEvent == null) { return; }
            context.onCloseEvent();
        }

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
        }
        
        public delegate void OnCloseEvent();

    }
}
