/*
 * Confirmation popup for a resource purchase. It reads a Context holding the shop, the chosen
 * price, a resource type and two callbacks. It fills in the item name, price description,
 * quantity, cost and resource icon, and closes on either button. OnViewDidLoad must store the
 * context before Setup runs, because Setup reads the fields copied from it. Each button removes
 * the popup first and then calls its callback if one was given.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class ShopBuyResourceCheckPopUp : ViewBase
	{
		//--------------------------------------------------------------
		/// @name 引数

		/// <summary>
		/// 購入確認ポップアップ用の引数
		/// </summary>
		public class Context : ViewContext
		{
			public OnChangeEvent onChangeEvent;
			public OnCancelEvent onCancelEvent;
			public Shop shop;
			public Shop.Price price;
			public int resourceType;
		}
		
		/// <summary>
		/// 交換する時のボタン押下時のイベント
		/// </summary>
		public delegate void OnChangeEvent();
		
		/// <summary>
		/// やめるボタン押下時のイベント
		/// </summary>
		public delegate void OnCancelEvent();

		/// @endname
		//--------------------------------------------------------------
		

		[SerializeField]
		private Button changeButton;
		
		[SerializeField]
		private Button cancelButton;
		
		[SerializeField]
		private Text itemNameText;
		
		[SerializeField]
		private Text itemDescriptionText;
		
		[SerializeField]
		private Text itemCountText;
		
		[SerializeField]
		private Text needMagicText;
		
		[SerializeField]
		private GameObject resourceIconObject;
		
		[SerializeField]
		private ShopResourceIcon resourceIconPrefab;
		
		private Shop shop;
		private Shop.Price price;
		private int resourceType;

		Context context;

		//--------------------------------------------------------------
		/// @name ライフサイクル

		/// <summary>
		/// ビュー読み込み時の処理
		/// </summary>
		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context> ();
			this.shop = context.shop;
			this.price = context.price;
			this.resourceType = context.resourceType;
			
			// Both subscriptions are made on each load; the handlers read the callbacks from
			// context at click time.
			changeButton
			.OnClickAsObservable()
			.Subscribe(_ => { OnChangeClick(); });
			
			cancelButton
			.OnClickAsObservable()
			.Subscribe(_ => { OnCancelClick(); });
			
			Setup();
			// Ends the load coroutine in one step; everything above runs synchronously.
			yield break;
		}

		/// @endname
		//--------------------------------------------------------------
		
		public void Setup() 
		{
			this.itemNameText.text = this.shop.name;
			// The description comes from the chosen price, while the name comes from the shop.
			this.itemDescriptionText.text = this.price.description;
			this.itemCountText.text = string.Format ("{0}個", this.price.quantity.ToString ());
			this.needMagicText.text = this.price.priceValue.ToString ();
			ShopResourceIcon icon = Instantiate (this.resourceIconPrefab);
			icon.transform.SetParent (this.resourceIconObject.transform, false);
			// A resourceType outside the key array's range throws IndexOutOfRangeException here.
			icon.ChangeTexture (ShopBuyResourceField.Constants.ResourceKey[this.resourceType]);
		}
		
		//--------------------------------------------------------------
		/// @name 各ボタン押下時のイベント
		
		private void OnChangeClick()
		{
			// Closes the popup before the callback runs, so it is dismissed even when no callback
			// was given.
			RemoveSelf ();
			
			if (null == this.context.onChangeEvent) 
			{
				return;
			}
			
			this.context.onChangeEvent.Invoke ();
		}

		private void OnCancelClick()
		{
			RemoveSelf ();
			
			if (null == this.context.onCancelEvent) 
			{
				return;
			}
			
			this.context.onCancelEvent.Invoke ();
		}

		/// @endname
		//--------------------------------------------------------------
	}
}
