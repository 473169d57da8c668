/*
 * Confirmation popup for a shop purchase. It reads the shop entry and chosen price from its
 * context and fills in the name, description, price and icon. It then offers change and cancel
 * buttons. Each button first removes the popup and then invokes the matching callback from the
 * kept context, if one was set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 16122801/ポップアップ/背景確認画面
	/// </summary>
	public class Evebt16122801ShopBuyBackGroundCheckPopUp : ViewBase 
	{
		/// <summary>
		/// コンテキスト
		/// </summary>
		public class Context : ViewContext
		{
			/// <summary>
			/// Both callbacks are optional; when one is null, its button only closes the popup.
			/// </summary>
			public ShopBuyBackGroundCheckPopUp.OnChangeEvent onChangeEvent;
			public ShopBuyBackGroundCheckPopUp.OnCancelEvent onCancelEvent;

			public Shop shop;
			public Shop.Price price;
		}

		public delegate void OnCancelEvent();
		public delegate void OnChangeEvent();
		
		[SerializeField]
		private Image itemImage;
		[SerializeField]
		private Button changeButton;
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private Text itemNameText;
		[SerializeField]
		private Text itemDetailText;
		[SerializeField]
		private Text needMoneyText;
		
		private Shop shop;

		private Shop.Price price;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{		
			// The context is kept in a field because the click handlers look up the callbacks
			// later.
			context = viewLoadEvent.GetContext<Context>();
			shop = context.shop;
			price = context.price;

			changeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnChangeClick();
			});
			
			cancelButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnCancelClick();
			});

			Setup();
			
			yield break;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup()
		{
			itemNameText.text = shop.name;
			itemDetailText.text = shop.description;
			needMoneyText.text = price.priceValue.ToString();

			// iconId is stored as a string and passed through int.Parse, so a non-numeric id
			// throws here before any sprite is loaded.
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(shop.iconId)), BundleCacheLevel.MIN);
		}


		/// <summary>
		/// 変更ボタンを押した時
		/// </summary>
		private void OnChangeClick()
		{
			// RemoveSelf is called before the callback, so the callback runs after this popup has
			// asked to be closed.
			RemoveSelf();

			if(context.onChangeEvent == null)
			{
				return;
			}
			context.onChangeEvent();
		}
		
		/// <summary>
		/// キャンセルボタンを押した時
		/// </summary>
		private void OnCancelClick()
		{
			// Cancel mirrors change: close first, then the optional callback.
			RemoveSelf();

			if(context.onCancelEvent == null)
			{
				return;
			}
			context.onCancelEvent();
		}
	}
}
