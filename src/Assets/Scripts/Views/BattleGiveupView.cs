/*
 * Shows the give-up confirmation dialog. Four box icons are filled from the quest's shared Boxes
 * counts, and the decide and cancel buttons close the view and then forward to the callbacks given
 * in its Context.
 */
using System;
using System.Collections;
using Quavibex.Battle;
using Quavibex.Models;
using Quavibex.Types;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class BattleGiveupView : ViewBase
	{
		public class Context : ViewContext
		{
			public readonly QuestShared Shared;

			public readonly Action OnDecide;
			public readonly Action OnCancel;

			public Context (QuestShared shared, Action onDecide, Action onCancel)
			{
				Shared = shared;
				OnDecide = onDecide;
				OnCancel = onCancel;
			}
		}

		public event Action DecideEvent;
		public event Action CancelEvent;

		[SerializeField] Button			decideButton;
		[SerializeField] Button			cancelButton;
		[SerializeField] BoxIcon		boxIcon1;
		[SerializeField] BoxIcon		boxIcon2;
		[SerializeField] BoxIcon		boxIcon3;
		[SerializeField] BoxIcon		boxIcon4;

		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.Context as Context;

			// Boxes is read by keys 1 through 4, one per icon, and a missing key initializes that
			// icon with 0, so a Boxes holding only key 2 leaves icons 1, 3 and 4 at zero.
			var boxes = context.Shared.Boxes;
			boxIcon1.Initialize (boxes.ContainsKey (1) ? boxes [1] : 0);
			boxIcon2.Initialize (boxes.ContainsKey (2) ? boxes [2] : 0);
			boxIcon3.Initialize (boxes.ContainsKey (3) ? boxes [3] : 0);
			boxIcon4.Initialize (boxes.ContainsKey (4) ? boxes [4] : 0);

			DecideEvent += context.OnDecide;
			CancelEvent += context.OnCancel;

			decideButton.OnClickAsObservable ().Subscribe (_ => OnClickDecideButton ());
			cancelButton.OnClickAsObservable ().Subscribe (_ => OnClickCancelButton ());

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
	}
}
