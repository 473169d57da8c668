/*
 * Week version of the stage information panel whose formation button opens the deck selection view
 * from a week context.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class InformationWeekWindow : InformationWindow {

		/// <summary>
		/// The listener is notified first, and nothing opens when no listener is set.
		/// </summary>
		protected override void OnClickUnitButton()
		{
			if(onClickFormationSelectEvent == null)
			{
				return;
			}

			onClickFormationSelectEvent(info);

			DeckSelectWeekView.Context context = new DeckSelectWeekView.Context();
			context.data = this.info;
			context.onCloseEvent += this.OnDeckSelectClickReturnButton;
			SingletonComponent<ViewService>.Instance.AddView(context);
		}

		protected override void OnDeckSelectClickReturnButton()
		{

		}
	}
}
