/*
 * Modal view that only closes itself: after loading it wires the close button, and a click removes
 * the view.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16121501DescriptionView : ViewBase
    {
        [SerializeField]
        private Button closeButton;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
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
        }
        /// <summary>
        /// Empty context that the main page passes to the view service to open this view as a
        /// modal.
        /// </summary>
        public class Context : ViewContext
        {
        }
    }
}
