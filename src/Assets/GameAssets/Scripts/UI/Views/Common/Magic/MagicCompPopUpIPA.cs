/*
 * Shows a purchase-complete popup that takes only a callback from its context. Pressing the button
 * removes the view and then calls the callback if one was given.
 */
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MagicCompPopUpIPA : ViewBase
	{
		public delegate void OnCompEvent();

		public class Context : ViewContext
		{
			public OnCompEvent onCompButton;

			public Magic data;
		}

		[SerializeField]
		private Text magicCountText;

		[SerializeField]
		private Button compButton;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Context data is ignored here; only onCompButton is used later.
			context = viewLoadEvent.GetContext<Context>();
			compButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => {
				OnCompButton();
			});
			Setup();
			yield break;
		}

		private void Setup()
		{
		}

		private void OnCompButton()
		{
			RemoveSelf();
			if (context.onCompButton != null)
			{
				context.onCompButton();
			}
		}
	}
}
