/*
 * Age prompt view. Each of two buttons reports its choice, AgeBelow or AgeAbove, through the
 * context's onCloseWindow callback and then removes the view.
 */
using System.Collections;
using Quavibex.Types;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class AgeCheckView : ViewBase
    {
        public class Context : ViewContext
        {
            public OnCloseWindow onCloseWindow;
        }

        public static class Constants
        {
            public const int AgeBelow = 1;
            public const int AgeAbove = 2;
        }

        public delegate void OnCloseWindow(int ageType);

        [SerializeField] Button belowButton;
        [SerializeField] Button aboveButton;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The caller's callback arrives in the Context passed to the view load.
            this.context = viewLoadEvent.Context as Context;
            this.Initialized();
            yield break;
        }

        private void Initialized()
        {
            this.belowButton.OnClickAsObservable().Subscribe(_ => { this.OnClickBelowButton(); });
            this.aboveButton.OnClickAsObservable().Subscribe(_ => { this.OnClickAboveButton(); });
        }

        /// <summary>
        /// The choice is reported before the view is removed. A null callback just closes the view.
        /// </summary>
        private void OnClickBelowButton()
        {
            if (this.context.onCloseWindow != null)
            {
                this.context.onCloseWindow(Constants.AgeBelow);
            }

            this.RemoveSelf();
        }

        private void OnClickAboveButton()
        {
            if (this.context.onCloseWindow != null)
            {
                this.context.onCloseWindow(Constants.AgeAbove);
            }

            this.RemoveSelf();
        }
    }
}
