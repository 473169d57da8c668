/*
 * Shows a modal description panel. On load it calls Load on its LWF player and wires the close
 * button, which removes the panel; it reads no context data.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;


    public class Event16101301Description1View : ViewBase
    {

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private UILWFPlayer kaakunLwf;


        public class Context : ViewContext
        {
        }


        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.Initialized();
            yield break;
        }

        private void Initialized()
        {
            // Load is called once per view load with a null argument, and the close handler is
            // attached after it.
            this.kaakunLwf.Load(null);
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClickCloseButton());
        }

        private void OnClickCloseButton()
        {
            RemoveSelf();
        }
    }
}
