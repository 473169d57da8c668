/*
 * Shows the user's money, battle coin and magic counts and four resource gauges, all read from
 * UserService. It refreshes them in Awake, whenever the observer calls back, and after the magic
 * purchase modal closes. A buy-button click opens that modal, and the modal's close callback
 * refreshes the display before forwarding to onBuyMagicEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// ヘッダー.
	/// </summary>
	[RequireComponent(typeof(UserServiceObserver))]
	public class SubResourcePlatform : MonoBehaviour
	{
		/// <summary>
		/// 購入ボタン.
		/// </summary>
		[SerializeField]
		private HeaderBuyButton buyButton;
		
		/// <summary>
		/// お金のテキスト.
		/// </summary>
		[SerializeField]
		private Text goldCoinText;
		
		/// <summary>
		/// ギアリオンコインのテキスト.
		/// </summary>
		[SerializeField]
		private Text battleCoinText;
		
		/// <summary>
		/// マジックコインのテキスト.
		/// </summary>
		[SerializeField]
		private Text magicText;
		
		/// <summary>
		/// リソース1
		/// </summary>
		[SerializeField]
		private ShopResourceModel resource1;
		
		/// <summary>
		/// リソース2.
		/// </summary>
		[SerializeField]
		private ShopResourceModel resource2;
		
		/// <summary>
		/// リソース3
		/// </summary>
		[SerializeField]
		private ShopResourceModel resource3;
		
		/// <summary>
		/// リソース4
		/// </summary>
		[SerializeField]
		private ShopResourceModel resource4;

		/// <summary>
		/// オブザーバー.
		/// </summary>
		[SerializeField]
		private UserServiceObserver observer; 
		
		/// <summary>
		/// ユーザーのリソース.
		/// </summary>
		private UserResource userResource;

		/// <summary>
		/// マジック購入戻るを押すボタン.
		/// </summary>
		public Action onBuyMagicEvent;

		#region Unity's Callback
		
		/// <summary>
		/// 初期化.Unity
		/// </summary>
		private void Awake()
		{
			buyButton.onClickEvent += this.OnClickBuyButton;
			buyButton.Setup();
			// With no observer assigned, the display refreshes only here and when the purchase
			// modal closes.
			if (null != observer)
			{
				observer.SetListener(UpdateResource);
			}
			// Fills the texts at once instead of waiting for the first observer callback.
			UpdateResource();
		}
		
		#endregion
		
		/// <summary>
		/// リソースの更新
		/// </summary>
		private void UpdateResource()
		{
			userResource = UserService.Instance.resource;
			goldCoinText.text = this.GetResourceText(userResource.money);
			battleCoinText.text = this.GetResourceText(userResource.battleCoin);
			magicText.text = userResource.magic.ToString();
			resource1.Setup(userResource.maxResource1, userResource.resource1);
			resource2.Setup(userResource.maxResource2, userResource.resource2);
			resource3.Setup(userResource.maxResource3, userResource.resource3);
			resource4.Setup(userResource.maxResource4, userResource.resource4);
		}
		
		/// <summary>
		/// リソースのテキスト取得
		/// </summary>
		private string GetResourceText(long resource)
		{
			string text = resource.ToString();
			// Values above ten nines are capped for display. For example, 12345678901 shows as
			// "9999999999+", while 9999999999 itself is printed as is. Magic is not capped.
			if (resource > 9999999999)
			{
				text = "9999999999+";
			}
			return text;
		}

		/// <summary>
		/// 購入ボタンを押したときの挙動.
		/// </summary>
		private void OnClickBuyButton()
		{
			var context = new Quavibex.MagicView.Context();
			// Each click builds a new context, so each modal carries its own close callback.
			context.onCloseEvent += this.OnClickBuyPopUpCloseButton;
			ViewService.Instance.AddModalView(context);
		}

		/// <summary>
		/// 購入画面の「閉じる」ボタンを押したときの挙動.
		/// </summary>
		private void OnClickBuyPopUpCloseButton()
		{
			// Refreshes first, so the texts show any purchase before outer listeners run.
			UpdateResource();
			// The event has no initial handler, so with no subscriber only the refresh happens.
			if (null != onBuyMagicEvent)
			{
				onBuyMagicEvent();
			}
		}
	}
}
