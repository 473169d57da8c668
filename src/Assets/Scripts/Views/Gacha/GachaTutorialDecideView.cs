/*
 * Shows a two-button decision dialog. On load it takes its Context, starts both LWF animations
 * without load callbacks and wires the OK and retry buttons. Each button invokes its matching
 * callback from the Context when one was supplied and then removes the view, so either choice
 * closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class GachaTutorialDecideView : ViewBase
	{
		[SerializeField]
		private Button okButton;

		[SerializeField]
		private Button retryButton;

		[SerializeField]
		private UILWFPlayer kaakunLwf;

		[SerializeField]
		private UILWFPlayer talkLwf;

		private GachaTutorialDecideView.Context context;

		public GachaTutorialDecideView() : base()
		{
		}

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<GachaTutorialDecideView.Context>();
			Initialized();
			yield break;
		}

		private void Initialized()
		{
			kaakunLwf.Load(null);
			talkLwf.Load(null);
			okButton.OnClickAsObservable().Subscribe<Unit>((Unit _) => this.OnClickOkButton());
			retryButton.OnClickAsObservable().Subscribe<Unit>((Unit _) => this.OnRetryClickButton());
		}

		private void OnClickOkButton()
		{
			if (context.onOkEvent != null)
			{
				context.onOkEvent();
			}
			RemoveSelf();
		}

		private void OnRetryClickButton()
		{
			if (context.onRertyEvent != null)
			{
				context.onRertyEvent();
			}
			RemoveSelf();
		}

		/// <summary>
		/// Supplied by the opener through the view load event; either callback may be left null,
		/// and the view still closes on that button.
		/// </summary>
		public class Context : ViewContext
		{
			public GachaTutorialDecideView.OnOkClickEvent onOkEvent;

			public GachaTutorialDecideView.OnRetryClickEvent onRertyEvent;

			public Context()
			{
			}
		}

		public delegate void OnOkClickEvent();

		public delegate void OnRetryClickEvent();
	}
}
