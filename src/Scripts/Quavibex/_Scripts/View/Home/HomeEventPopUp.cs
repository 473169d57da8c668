/*
 * Shows a popup filled with the title and message from its Context. Pressing close sends the
 * Event.ConfirmPopup RPC, and when it answers the view removes itself and calls the optional
 * onCloseEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class HomeEventPopUp : ViewBase
	{
        [SerializeField] private Text titleText;
        [SerializeField] private Text messageText;
        [SerializeField] private Button closeButton;

		private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// The context has to be read before Setup, because Setup takes the texts from it.
			context = viewLoadEvent.GetContext<Context>();

            Setup();

            yield break;
		}

        private void Setup()
        {
            titleText.text = context.title;
            messageText.text = context.message;

            closeButton.OnClickAsObservable().Subscribe(_ => { OnCloseClick(); });
        }

        private void OnCloseClick()
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;

            rpc.Call(Commands.Event.ConfirmPopup(), (result) =>
            {
                // The view is removed only inside the RPC callback, and onCloseEvent runs after
                // that only when one was given.
                RemoveSelf();

                if (context.onCloseEvent == null)
                {
                    return;
                }
                context.onCloseEvent();
            });
        }

		//Viewに渡すパラメータ
		public class Context : ViewContext
        {
            public string title;
            public string message;
            public OnCloseEvent onCloseEvent;
        }

        public delegate void OnCloseEvent();
	}
}
