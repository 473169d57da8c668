/*
 * A confirmation popup asks whether to end the talk. Its End button clears TalkView's static
 * state, marks a give-up, and then either runs the caller's end callback or returns to the home
 * view. Close runs the not-end callback. Both buttons remove the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex;
using Quavibex.Models;
using UniRx;

public class EndConfirmView : ViewBase
{
	[SerializeField] private Button EndButton;
	[SerializeField] private Button CloseButton;

	public class Context : ViewContext
	{
		/// <summary>
		/// notEndCallback is invoked without a null check, so callers must supply it.
		/// </summary>
		public System.Action notEndCallback;
		public System.Action endCallback;
	}

	public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
	{
		var context = viewLoadEvent.GetContext<Context>();

		EndButton.OnClickAsObservable ().Subscribe (_ =>
		{
			TalkView.ResetStaticParam();
			TalkView.isGiveUp = true;
			if(context.endCallback == null)
			{
				// With no end callback, the default is to go straight to the home view.
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
			}

			else
			{
				context.endCallback();
			}
			RemoveSelf ();
		});

		CloseButton.OnClickAsObservable ().Subscribe (_ =>
		{
			context.notEndCallback();
			RemoveSelf ();
		});

		yield break;
	}
}
