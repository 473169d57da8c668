/*
 * Modal popup with a single confirm button: clicking it removes the popup and then calls the
 * Context's onClickConfirmEvent, if one was set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class DeckSelectFullRecoveryWarningPopUp : ViewBase
	{
		[SerializeField] private Button confirmButton;
		private Context context;
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			
			confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());

			yield break;
		}

		private void OnConfirmClick()
		{
			// The popup is removed before the handler runs, so the handler cannot rely on it still
			// being shown.
			RemoveSelf();
			if(context.onClickConfirmEvent == null) { return; }
			context.onClickConfirmEvent();
		}

		private enum eRequestType
		{
			GetRooms
		}

		public enum eWindowType
		{
			Pavilion
		}

		public delegate void onClickConfirmEvent();

		public class Context : ViewContext
		{
			public DeckSelectFullRecoveryWarningPopUp.onClickConfirmEvent onClickConfirmEvent;

		}

	}

}
