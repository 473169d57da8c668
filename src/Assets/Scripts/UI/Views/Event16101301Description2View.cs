/*
 * Shows a second description panel that removes itself when its close button is clicked and then
 * runs an optional callback from its context. The context is read in OnViewDidLoad before the
 * button is wired, so the click handler can rely on it.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;


    public class Event16101301Description2View : ViewBase
    {
        [SerializeField]
        private Button closeButton;
        
        /// <summary>
        /// Assigned in OnViewDidLoad; OnClickCloseButton reads its callback, which can only fire
        /// after the button is wired.
        /// </summary>
        private Context context;


        public class Context : ViewContext
        {   
            public FacilityBuildingLvUpMagicPopUp.OnCloseEvent onCloseEvent;
        }

        public delegate void OnCloseEvent();


        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.Initialized();
            yield break;
        }

        private void Initialized()
        {
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClickCloseButton());
        }

        private void OnClickCloseButton()
        {
            // The view is removed first, so the callback runs after the panel is gone; a null
            // callback simply ends the handler.
            RemoveSelf();
            
            if (this.context.onCloseEvent == null)
            {
                return;
            }
            this.context.onCloseEvent();
        }

    }
}
