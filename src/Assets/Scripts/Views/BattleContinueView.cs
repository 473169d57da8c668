/*
 * Shows a dialog for spending magic from the user's resources. It fills four texts with the cost,
 * the current amount, the cost as a negative and what would remain. It then wires the decide,
 * cancel and buy buttons to the callbacks passed in its Context, and each button closes the view
 * before raising its event.
 */
using System;
using System.Collections;
using Quavibex.Types;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class BattleContinueView : ViewBase
	{
		public class Context : ViewContext
		{
			public readonly int Need;

			public readonly Action OnDecide;
			public readonly Action OnCancel;
			public readonly Action OnBuy;

			public Context (int need, Action onDecide, Action onCancel, Action onBuy)
			{
				Need = need;
				OnDecide = onDecide;
				OnCancel = onCancel;
				OnBuy = onBuy;
			}
		}


		public event Action	DecideEvent;
		public event Action	CancelEvent;
		public event Action	BuyEvent;


		[SerializeField] Button		decideButton;
		[SerializeField] Button		buyButton;
		[SerializeField] Button		cancelButton;
		[SerializeField] Text		needValueText;
		[SerializeField] Text		hasValueText;
		[SerializeField] Text		useValueText;
		[SerializeField] Text		nextValueText;
		[SerializeField] UILWFPlayer	arrowLwf;


		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.Context as Context;

			var need = context.Need;
			var has = SingletonComponent<UserService>.Instance.resource.magic;
			// Remaining magic after paying: with need 30 and has 100 the texts read 30, 100, (-30)
			// and 70.
			var next = has - need;

			needValueText.text	= need.ToString ();
			hasValueText.text	= has.ToString ();
			useValueText.text	= string.Format ("({0})", -need);
			nextValueText.text	= next.ToString ();

			DecideEvent	+= context.OnDecide;
			CancelEvent	+= context.OnCancel;
			BuyEvent	+= context.OnBuy;

			decideButton.OnClickAsObservable ().Subscribe (_ => OnClickDecideButton ());
			cancelButton.OnClickAsObservable ().Subscribe (_ => OnClickCancelButton ());
			buyButton.OnClickAsObservable ().Subscribe (_ => OnClickBuyButton ());

			arrowLwf.Load ();

			// When has is below need, for example has 20 and need 30 giving -10, only buy and
			// cancel stay clickable.
			if (next < 0) {
				decideButton.interactable = false;
			}

			yield break;
		}

		void OnClickDecideButton ()
		{
			RemoveSelf ();
			DecideEvent ();
		}

		void OnClickCancelButton ()
		{
			RemoveSelf ();
			CancelEvent ();
		}

		void OnClickBuyButton ()
		{
			RemoveSelf ();
			BuyEvent ();
		}
	}
}
