/*
 * Shows the purchase-complete popup. It reads the bought Magic from the view context, shows the
 * count, and plays a sound. On confirm it removes itself and then calls the context's callback.
 */
using System.Collections;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MagicCompPopUp : ViewBase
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

		private Magic magic;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			magic = context.data;
			compButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => {
				OnCompButton();
			});
			Setup();
			yield break;
		}

		private void Setup()
		{
			int num = 0;
			// Bargain entries report newQuantity and the others report quantity. A null quantity
			// shows as 0, but magic itself must not be null, since bargain is read without a null
			// check.
			num = ((!magic.bargain) ? (magic?.quantity ?? 0) : (magic?.newQuantity ?? 0));
			magicCountText.text = $"<color=#D22FFA>{num}個</color> 購入しました";
			SingletonComponent<SoundService>.Instance.PlaySe("_10720001");
		}

		private void OnCompButton()
		{
			// The view is removed before the callback runs.
			RemoveSelf();
			if (context.onCompButton != null)
			{
				context.onCompButton();
			}
		}
	}
}
