/*
 * Yes/no consent prompt: yes calls the context's onCloseWindow and closes the view, while no
 * closes it without calling back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class ConsentCheckView : ViewBase
    {
        public class Context : ViewContext
        {
            public OnCloseWindow onCloseWindow;
        }

        public delegate void OnCloseWindow();

        [SerializeField] Button yesButton;
        [SerializeField] Button noButton;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.Context as Context;
            this.Initialized();
            yield break;
        }

        private void Initialized()
        {
            this.yesButton.OnClickAsObservable().Subscribe(_ => { this.OnClickYesButton(); });
            this.noButton.OnClickAsObservable().Subscribe(_ => { this.OnClickNoButton(); });
        }

        private void OnClickYesButton()
        {
            if (this.context.onCloseWindow != null)
            {
                this.context.onCloseWindow();
            }

            this.RemoveSelf();
        }

        /// <summary>
        /// Declining removes the view without invoking onCloseWindow, so the caller is only ever
        /// notified of consent.
        /// </summary>
        private void OnClickNoButton()
        {
            this.RemoveSelf();
        }
    }
}
