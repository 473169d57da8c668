/*
 * Shows the special skill selection for the units from GetAll("right"). It builds one card icon
 * per unit, ordered by slot, from the current vitality and skill data. The invoke, recovery and
 * cancel buttons close the view and forward to the Context callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Battle;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class BattleSpecialSkillView : ViewBase
	{
		public class Context : ViewContext
		{
			public readonly int Vital;
			public readonly JsonDictionary SpecialSkills;

			public readonly Action<long> OnInvoke;
			public readonly Action OnRecovery;
			public readonly Action OnCancel;

			public Context (int vital, JsonDictionary specialSkills, Action<long> onInvoke, Action onRecovery, Action onCancel)
			{
				Vital = vital;
				SpecialSkills = specialSkills;
				OnInvoke = onInvoke;
				OnRecovery = onRecovery;
				OnCancel = onCancel;
			}
		}


		public event Action<long>	InvokeEvent;
		public event Action			RecoveryEvent;
		public event Action			CancelEvent;

		int currentTurnIndex;
		[SerializeField] GameObject			layout;
		[SerializeField] Button				recoveryButton;
		[SerializeField] Button				cancelButton;
		[SerializeField] SpecialSkillCardIcon	baseIcon;

		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.Context as Context;

			InvokeEvent	+= context.OnInvoke;
			RecoveryEvent	+= context.OnRecovery;
			CancelEvent	+= context.OnCancel;

			var units = SingletonComponent<BattleEngine>.Instance.UnitManager.GetAll ("right");

			var i = 0;
			var usable = true;

			// Units are sorted by ascending slot, and the first one reuses baseIcon itself while
			// each later one gets an instantiated copy parented to layout.
			Array.Sort (units, (a, b) => (int)(a.slot - b.slot));
			Array.ForEach (units, unit => {
				SpecialSkillCardIcon icon = baseIcon;

				if (i > 0) {
					icon = Instantiate (baseIcon);
				}

				icon.transform.SetParent (layout.transform);
				icon.transform.localScale = Vector2.one;
				// usable stays true only if every icon's Initialize returned true.
				usable &= icon.Initialize (unit.model, context.Vital, context.SpecialSkills, OnClickInvokeButton);

				i++;
			});

			recoveryButton.OnClickAsObservable ().Subscribe (_ => OnClickRecoveryButton ());
			cancelButton.OnClickAsObservable ().Subscribe (_ => OnClickCancelButton ());
			// Recovery is clickable when vitality is under 100 or any icon returned false, so with
			// vitality 100 and every icon true it is disabled.
			recoveryButton.interactable = context.Vital < 100 || !usable;

			yield break;
		}

		void OnClickInvokeButton (long slot)
		{
			RemoveSelf ();
			InvokeEvent (slot);
			SingletonComponent<BattleEngine>.Instance.OnCheckPoint ();
		}

		void OnClickRecoveryButton ()
		{
			RemoveSelf ();
			RecoveryEvent ();
		}

		void OnClickCancelButton ()
		{
			RemoveSelf ();
			CancelEvent ();
		}
	}
}
