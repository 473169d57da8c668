/*
 * Pop-up that, on confirm, asks the server for a random visit target and passes the parsed friend
 * data to the caller; close simply dismisses it. The Context supplies both callbacks and defaults
 * them to empty actions, so the pop-up can be opened without setting them.
 */
namespace Quavibex {

	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using UniRx;

	using Quavibex.Models;
	
    public class WorshipRandomVisitPopUp : ViewBase
    {
		public new class Context : ViewContext
		{
			public Figurine figurine;

			public Action onCloseEvent = () =>
			{

			};

			public Action<WorshipView.FreindData> onConfirmEvent = (_) =>
			{

			};
		}

		public Action onCloseEvent;
		public Action<WorshipView.FreindData> onConfirmEvent;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Button confirmButton;

		private WorshipView.FreindData freindData;
		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();

			onCloseEvent = context.onCloseEvent;
			onConfirmEvent = context.onConfirmEvent;

			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());

			yield break;
		}

		private IEnumerator GetVisitData()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();

			// Waits for the RPC to finish before the response is read.
			yield return rpc.CallWait(Commands.Palace.GetRandomInfo(), responce);
			SetRpcMapSettings(responce.result);

			// The pop-up removes itself before the callback runs. When the result flag is false,
			// freindData keeps its previous value, which is null at first.
			RemoveSelf();
			
			context.onConfirmEvent(freindData);
		}

		private void SetRpcMapSettings(JsonObject result)
		{
			// A missing "result" key counts as failure.
			var isSuccess = result.dictionary.GetValue("result", false);
			if(isSuccess)
			{
				freindData = new WorshipView.FreindData(result);
			}
		}

		private void OnCloseClick()
		{
			RemoveSelf();
			context.onCloseEvent();
		}

		private void OnConfirmClick()
		{
			StartCoroutine(GetVisitData());
		}
    }
}
