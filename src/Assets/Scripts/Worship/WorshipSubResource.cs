/*
 * Header showing the user's gold coins, battle coins and magic, refreshed once in Awake and again
 * whenever the attached observer fires. Its buy button opens the magic purchase view as a modal.
 * When that view closes, the counts are reread and onBuyMagicEvent lets the owner react.
 */
namespace Quavibex
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using Quavibex.Models;
    [RequireComponent(typeof(UserServiceObserver))]
	public class WorshipSubResource : MonoBehaviour
	{
		[SerializeField]
		private HeaderBuyButton buyButton;

		[SerializeField]
		private Text goldCoinText;
		[SerializeField]
		private Text battleCoinText;
		[SerializeField]
		private Text magicText;

        [SerializeField]
        private UserServiceObserver observer;

		private UserResource userResource;

		public Action onBuyMagicEvent;

		private void Awake()
		{
			buyButton.onClickEvent += OnClickBuyButton;
			buyButton.Setup();

			// Without an observer, the texts refresh only at start and after the purchase view
			// closes.
			if(null != observer) {
				observer.SetListener(UpdateResource);
			}
			UpdateResource();
		}

		private void UpdateResource() 
		{
			// The resource is fetched from UserService on every refresh, so the texts show the
			// service's current values.
			userResource = SingletonComponent<UserService>.Instance.resource;
			goldCoinText.text = userResource.money.ToString();
			battleCoinText.text = userResource.battleCoin.ToString();
			magicText.text = userResource.magic.ToString();
		}

		/// <summary>
		/// ボタンが押された時の処理
		/// </summary>
		private void OnClickBuyButton()
		{
			var bundle = new MagicView.Context();
			bundle.onCloseEvent += OnClickBuyPopUpCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(bundle);
		}

		/// <summary>
		/// 購入画面で閉じる処理
		/// </summary>
		private void OnClickBuyPopUpCloseButton()
		{
			UpdateResource();
			if(onBuyMagicEvent != null)
			{
				onBuyMagicEvent();
			}
		}
	}
}
