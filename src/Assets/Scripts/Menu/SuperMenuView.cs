/*
 * Shows the menu screen as a view. On load it initializes the embedded menu with a null argument,
 * refreshes its notifications and wires the close button. Closing runs the caller's close
 * callback, if one is set, before the view removes itself.
 */
using System.Collections;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// メニュー画面. SuperMenu を載せて表示する.
	/// </summary>
	public class SuperMenuView : ViewBase
	{
		public delegate void OnCloseEvent();

		public class Context : ViewContext
		{
			/// <summary>閉じるイベント.</summary>
			public OnCloseEvent onCloseEvent;
		}

		/// <summary>メニュー本体.</summary>
		[SerializeField]
		private SuperMenu superMenu;

		/// <summary>閉じる.</summary>
		[SerializeField]
		private Button closeButton;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();

			superMenu.Init(null);
			superMenu.UpdateNotification();

			//閉じる
			closeButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.OnClickCloseButton();
				});

			yield break;
		}

		private void OnClickCloseButton()
		{
			if (context.onCloseEvent != null)
			{
				context.onCloseEvent();
			}
			RemoveSelf();
		}
	}
}
