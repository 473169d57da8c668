/*
 * Completion popup shown after a resource purchase. It reads a Context holding the shop, the
 * bought price, a resource type and one callback. It shows the shop name, the quantity from the
 * price and the resource icon, and closes when its button is pressed. The quantity is copied from
 * price.quantity during OnViewDidLoad, so the price in the context must not be null.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class ShopBuyResourceCompletionPopUp : ViewBase
	{
		//--------------------------------------------------------------
		/// @name 引数

		/// <summary>
		/// 購入完了ポップアップ用の引数
		/// </summary>
		public class Context : ViewContext
		{
			public OnCompletionEvent onCompletionEvent;
			public Shop shop;
			public Shop.Price price;
			public int resourceType;
		}
		
		/// <summary>
		/// 閉じるボタン押下時のイベント
		/// </summary>
		public delegate void OnCompletionEvent();

		/// @endname
		//--------------------------------------------------------------

		[SerializeField]
		private Button completionButton;
		
		[SerializeField]
		private Text itemNameText;
		
		[SerializeField]
		private Text itemCountText;
		
		[SerializeField]
		private GameObject resourceIconObject;
		
		[SerializeField]
		private ShopResourceIcon resourceIconPrefab;
		
		private Shop shop;
		private Shop.Price price;
		private int resourceType;
		/// <summary>
		/// Copy of price.quantity taken at load; Setup formats it as the count text.
		/// </summary>
		private int itemCount;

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
			
			this.itemCount = this.price.quantity;
			
			this.completionButton
			.OnClickAsObservable()
			.Subscribe(_ => { OnCompletionClick(); });

			Setup();
			yield break;
		}

		/// @endname
		//--------------------------------------------------------------
		
		public void Setup() 
		{
			this.itemNameText.text = this.shop.name;
			this.itemCountText.text = string.Format ("{0}個", this.itemCount.ToString ());
			ShopResourceIcon icon = Instantiate (this.resourceIconPrefab);
			icon.transform.SetParent (this.resourceIconObject.transform, false);
			// resourceType must lie in 0..6 to index ResourceKey, or the lookup throws
			// IndexOutOfRangeException.
			icon.ChangeTexture (ShopBuyResourceField.Constants.ResourceKey[this.resourceType]);
		}

		//--------------------------------------------------------------
		/// @name 各ボタン押下時のイベント

		private void OnCompletionClick()
		{
			// Removed before the callback runs, so the popup closes even when no callback was
			// given.
			RemoveSelf ();
			
			if (null == context.onCompletionEvent) 
			{
				return;
			}
			
			context.onCompletionEvent.Invoke ();
		}

		/// @endname
		//--------------------------------------------------------------
	}
}
