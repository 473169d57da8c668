/*
 * Shows the outcome of a finished lucky bag, its name and the prizes it held, taken from the
 * context's finishInfo. Closing runs the optional closeWindow callback before the view removes
 * itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	public class Event17010101FinishView : ViewBase
	{
		public class Context : ViewContext
		{
			public Event17010101Finish finishInfo = null;
			public OnCloseWindow closeWindow = null;
		}

		public delegate void OnCloseWindow();

		/// <summary> 閉じるボタン </summary>
		[SerializeField] private Button closeButton;

		/// <summary> 中から出たアイテム </summary>
		[SerializeField] private Event17010101ShopBuyItemWindow itemWindow;

		/// <summary> オリクロの名前 </summary>
		[SerializeField] private Text bagName;

		private Context context;


		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// The as cast gives null for any other context type, and Initialized reads finishInfo
			// without a check. Callers must therefore pass this Context with finishInfo set.
			context = viewLoadEvent.Context as Context;
			Initialized();
			yield break;
		}


		private void Initialized ()
		{
			// 閉じるボタン
			closeButton.OnClickAsObservable().Subscribe((_) =>
			{
				OnClickCloseButton();
			});
			bagName.text = context.finishInfo.luckyBagName;
			itemWindow.Setup(context.finishInfo.prizeList);
			
		}

		private void OnClickCloseButton()
		{
			if(context.closeWindow != null) {
				context.closeWindow();
			}
			RemoveSelf();
		}
	}

}
