/*
 * One resource row with up to three purchase options. Awake gathers the three ShopBuyResourceData
 * children and subscribes to each, so it must run before Setup. Setup gives option i the shop's
 * i-th price, or null when there are fewer prices. It then shows the name, replaces the resource
 * icon, and maps iconId to a resourceType index into ResourceKey. A click arrives as a price, and
 * the row adds its shop and resourceType before raising onClickChangeEvent. UpdateResource
 * reapplies the prices so affordability follows the player's current magic.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// ショップ生成アイテム欄.
	/// </summary>
	public class ShopBuyResourceField : MonoBehaviour
	{
		//--------------------------------------------------------------
		/// @name 定数

		public static class Constants
		{
			/// <summary>
			/// 商品リソースタイプのキー名
			/// </summary>
			public static readonly string[] ResourceKey = { "resource01", "resource02", "resource03", "resource04", "resource05", "resource06", "resource07" };
			
			/// <summary>
			/// 商品リソースモデル ＩＤ
			/// </summary>
			public const string IdResource1 = "61010001";
			public const string IdResource2 = "61020001";
			public const string IdResource3 = "61030001";
			public const string IdResource4 = "61040001";
			public const string IdResource5 = "62020001";
			public const string IdResource6 = "62010001";
			public const string IdResource7 = "61050001";
		}
		
		/// @endname
		//--------------------------------------------------------------

		[SerializeField]
		private Text itemName;

		[SerializeField]
		private ShopBuyResourceData pattern1;
		
		[SerializeField]
		private ShopBuyResourceData pattern2;
		
		[SerializeField]
		private ShopBuyResourceData pattern3;

		[SerializeField]
		private GameObject saleObject;
		
		[SerializeField]
		private GameObject resouceIconParent;
		
		[SerializeField]
		private ShopResourceIcon resouceIconPrefab;
		
		public event Action<Shop,  Shop.Price, int> onClickChangeEvent;

		/// <summary>
		/// Index into Constants.ResourceKey chosen from shop.iconId in Setup; it is also sent with
		/// each click so the popups can show the same icon.
		/// </summary>
		int resourceType = 0;

		Shop shop;
		
		/// <summary>
		/// Option slots in order; slot i shows shop.prices[i].
		/// </summary>
		private ShopBuyResourceData[] datas;

		public void Awake()
		{
			this.datas = new ShopBuyResourceData[] { pattern1, pattern2, pattern3 };

			foreach (var data in this.datas)
			{
				data.onClickChangeEvent += onChangeClick;
			}
		}

		public void Setup(Shop shop, int index)
		{
			this.shop = shop;

			for (var i = 0; i < this.datas.Length; i++)
			{
				// shop.prices must not be null. With two prices the third slot gets null, and
				// prices beyond the third are not shown.
				var price = this.shop.prices.Count > i ? this.shop.prices[i] : null;
				this.datas[i].Setup(price);				
			}
			
			itemName.text = this.shop.name;
			
			// Clears the icon from an earlier Setup so a reused row holds only one.
			DestroyResourceIcon ();
			ShopResourceIcon icon = Instantiate (this.resouceIconPrefab);
			icon.transform.SetParent (this.resouceIconParent.transform, false);
			
			// Each known iconId maps to one ResourceKey index, following the order of the
			// IdResource constants; any other id falls back to index 0.
			switch (this.shop.iconId) 
			{
			case Constants.IdResource1:          
				this.resourceType = 0; 
				break;               

			case Constants.IdResource2:          
				this.resourceType = 1; 
				break; 	

			case Constants.IdResource3:          
				this.resourceType = 2; 
					break; 

			case Constants.IdResource4:          
				this.resourceType = 3; 
				break; 	

			case Constants.IdResource5:          
				this.resourceType = 4; 
				break; 	

			case Constants.IdResource6:          
				this.resourceType = 5; 
				break; 	

			case Constants.IdResource7:          
				this.resourceType = 6; 
				break; 
			default:          
				this.resourceType = 0; 
				break; 
			}

			icon.ChangeTexture (ShopBuyResourceField.Constants.ResourceKey[this.resourceType]);
		}

		//--------------------------------------------------------------
		/// @name リソース更新処理
		
		public void UpdateResource()
		{
			for (var i = 0; i < this.datas.Length; i++)
			{
				// Uses the shop stored by Setup, so Setup must have run first.
				var price = this.shop.prices.Count > i ? this.shop.prices[i] : null;
				this.datas[i].Setup(price);				
			}
		}
		
		private void DestroyResourceIcon()
		{
			foreach (Transform child in resouceIconParent.transform) 
			{
				Destroy(child.gameObject);
			}
		}

		/// @endname
		//--------------------------------------------------------------
		
		//--------------------------------------------------------------
		/// @name 交換ボタン押下時のイベント
		
		private void onChangeClick( Shop.Price price)
		{
			if (null == onClickChangeEvent) 
			{
				return;
			}
			
			onClickChangeEvent( this.shop, price, resourceType);
		}

		/// @endname
		//--------------------------------------------------------------	
	}
}
