/*
 * Fills one shop listing row from a Shop model and lets the player pick a quantity and ask for an
 * exchange. Setup stores the shop and its row index. It also picks the first price, or an empty
 * Price when prices is null or empty, and then calls SetField. SetField writes the texts, currency
 * sprite, category badge, item or equipment icon, quantity dropdown and sold-out state.
 * CheckChangeButton compares the cost of the chosen quantity with the player's matching currency
 * and enables or disables the button; OnValueChanged reruns it when the dropdown moves. A click
 * raises onClickChangeEvent with the shop, that first price, the chosen quantity and the row
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// ショップ生成アイテム欄.
	/// </summary>
	public class ShopBuyItemField : MonoBehaviour
	{
		//--------------------------------------------------------------
		/// @name 定数

		public static class Constants
		{
			/// <summary>
			/// 商品種別
			/// 1:アイテム
			/// 2:装備
			/// 3:アイテム（※強化）
			/// 4:アイテム（※合成）
			/// 5:アイテム（※売却）
			/// 6:アイテム（※表示）
			/// 7:アイテム（※欠片→分解）
			/// 8:アイテム（※欠片→合成）
			/// 9:装備（※カラー交換）
			/// 10:アイテム（※ルーン交換）
			/// </summary>
			public const int Type_Category_01 = 1;
			public const int Type_Category_02 = 2;
			public const int Type_Category_03 = 3;
			public const int Type_Category_04 = 4;
			public const int Type_Category_05 = 5;
			public const int Type_Category_06 = 6;
			public const int Type_Category_07 = 7;
			public const int Type_Category_08 = 8;
			public const int Type_Category_09 = 9;
			public const int Type_Category_10 = 10;
		}
		
		/// @endname
		//--------------------------------------------------------------

		[SerializeField]
		private Image itemImage;
		
		[SerializeField]
		private Text itemNameText;
		
		[SerializeField]
		private Text itemDescriptionText;
		
		[SerializeField]
		private Text needCoinText;

		[SerializeField]
		private Button changeButton;

		[SerializeField]
		private CategoryIcon categoryIconPrefab;
		
		[SerializeField]
		private GameObject categoryIconObject;

		[SerializeField]
		private GameObject soldOutObject;

		[SerializeField]
		private Dropdown dropDown;

		[SerializeField]
		private ItemSaleIcon ItemSalePrefab;

		[SerializeField]
		private GameObject ItemSaleObject;

		[SerializeField]
		private Image moneyImage;
		
		[SerializeField]
		private Sprite moneySprite;

		[SerializeField]
		private Sprite battleCoinSprite;

		[SerializeField]
		private Sprite magicSprite;

		[SerializeField]
		private Animator statusAnimator;

		/// <summary>
		/// Zero-based position of this row in the list it was built from; it is only forwarded with
		/// the click event.
		/// </summary>
		private int itemIndex;
		/// <summary>
		/// Chosen quantity; it starts at 1 in Awake and SetField lowers it to canPurchaseCount when
		/// it is higher.
		/// </summary>
		private int itemNum;
		private Shop shop;
		/// <summary>
		/// Price sent with the click: the first entry of shop.prices, or a default Price when there
		/// is none.
		/// </summary>
		private Shop.Price price;

		/// <summary>
		/// Raised with shop, price, chosen quantity and row index; ShopBuyItemWindow subscribes to
		/// it for every row it creates.
		/// </summary>
		public event Action<Shop,  Shop.Price, int, int> onClickChangeEvent;

		private enum eRequestType
		{
			/// <summary>商品全て取得用</summary>
			GET_ALL_PRODUCTS,
			/// <summary>商品生成用</summary>
			PRODUCE
		}

		public void Awake()
		{
			// Starts at one, so a row clicked before the dropdown is touched asks for a single
			// unit.
			itemNum = 1;
			// Button clicks go through onChangeClick, which does nothing while no one has
			// subscribed to onClickChangeEvent.
			changeButton
				.OnClickAsObservable()
				.Subscribe(_ => { onChangeClick(); });
		}

		public void Setup(Shop shop, int itemIndex)
		{
			this.shop = shop;
			this.itemIndex = itemIndex;
			// Null and empty prices both fall back to a new Price, so the click event never
			// carries a null price from here.
			this.price = this.shop.prices == null? new Shop.Price() : this.shop.prices.Count>0 ? this.shop.prices[0] : new Shop.Price() ;
			SetField();
		}

		private void SetField()
		{
			itemNameText.text = shop.name;
			itemDescriptionText.text = shop.description;
			// 1アイテム分の料金
			needCoinText.text = shop.prices != null && shop.prices.Count > 0 ? shop.prices[0].priceValue.ToString() : "0";
			// priceType selects the currency: 1 uses the magic sprite, 3 the battle coin sprite,
			// and any other value the money sprite. CheckChangeButton reads the balance with the
			// same mapping.
			if (shop.priceType == 1)
			{
				moneyImage.sprite = magicSprite;
			}
			else if (shop.priceType == 3)
			{
				moneyImage.sprite = battleCoinSprite;
			}
			else
			{
				moneyImage.sprite = moneySprite;
			}

			// Removes the badge left by an earlier SetField call, so a reused row shows only one
			// category icon.
			foreach (Transform child in categoryIconObject.transform) 
			{
				Destroy(child.gameObject);
			}

			CategoryIcon icon = Instantiate(categoryIconPrefab);
			icon.transform.SetParent(categoryIconObject.transform, false);

			// テクスチャの設定
			switch (shop.type) 
			{

			// Each category picks its badge key. Categories 2 and 9 load from the equipment icon
			// path, and every other listed category loads from the item icon path. iconId must
			// parse as a long, or long.Parse throws. A type outside 1..10 matches no case, which
			// leaves the new badge as the prefab made it and itemImage unchanged.
			case Constants.Type_Category_01:
				
				icon.ChangeTexture("category01");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);

				break;
					
			case Constants.Type_Category_02:
					
				icon.ChangeTexture("category02");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);

				break;

			case Constants.Type_Category_03:

				icon.ChangeTexture("category03");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
					
				break;

			case Constants.Type_Category_04:

				icon.ChangeTexture("category04");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
							
				break;

			case Constants.Type_Category_05:

				icon.ChangeTexture("category05");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
					
				break;
				
			case Constants.Type_Category_06:
						
				icon.ChangeTexture("category06");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
								
				break;
						
			case Constants.Type_Category_07:
						
				icon.ChangeTexture("category07");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
											
				break;
		
			case Constants.Type_Category_08:
							
				icon.ChangeTexture("category08");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
												
				break;

			case Constants.Type_Category_09:

				icon.ChangeTexture("category09");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
												
				break;

			case Constants.Type_Category_10:

				icon.ChangeTexture("category10");
				itemImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)), BundleCacheLevel.MIN, false);
												
				break;
			}

			// With iconType 1 a sale badge is added and the purchasable count is forced to 1, so
			// the dropdown below offers only one option.
			if (shop.iconType == 1) 
			{
				ItemSaleIcon saleIcon = Instantiate (ItemSalePrefab);
				saleIcon.transform.SetParent (ItemSaleObject.transform, false);
				saleIcon.ChangeTexture ("0");
                shop.canPurchaseCount = 1;
            }

			// 在庫がある場合
			if (!shop.soldOutFlg) 
			{
				// One option per purchasable unit, labelled from 1. With canPurchaseCount 3 the
				// options read 1 個, 2 個, 3 個, and index 2 maps to quantity 3 in OnValueChanged.
				List<Dropdown.OptionData> list = new List<Dropdown.OptionData> ();
				//表示は１始まり
				for (var i = 1; i <= shop.canPurchaseCount; i++) 
				{
					//リストにデータを格納する
					list.Add (new Dropdown.OptionData { text = string.Format ("{0} 個", i.ToString ()) });
					//リストからプルダウンにデータリストを追加
					dropDown.options = list;
				}

				// Shows the first option again after a refresh. itemNum is lowered only when it
				// exceeds the new count: 5 with a count of 3 becomes 3, and with a count of 0 it
				// becomes 0.
				dropDown.value = 0;
				if (itemNum > shop.canPurchaseCount) 
				{
					itemNum = shop.canPurchaseCount;
				}
				dropDown.interactable = true;
				soldOutObject.SetActive (false);
				// Recomputes affordability for the current itemNum and currency.
				CheckChangeButton ();
			} 
			// 在庫がない場合
			else 
			{
				// Sold out: the dropdown has no options, the dropdown and exchange button are
				// disabled, and the sold-out overlay is shown.
				dropDown.options = new List<Dropdown.OptionData> ();
				dropDown.interactable = false;
				changeButton.interactable = false;
				soldOutObject.SetActive (true);
			}

			// NEWフラグ設定
			if( shop.newFlg ) SetNewState();
			else SetNotNewState();
		}

		//--------------------------------------------------------------
		/// @name 交換ボタンのチェック

		/// <summary>
		/// 交換ボタンのチェック
		/// </summary>
		public void CheckChangeButton()
		{
			// Total cost is quantity times shop.priceValue. For example, 3 units at 50 cost 150;
			// with a balance of 120 the button is disabled and the price text turns red.
			var needCoin = itemNum * shop.priceValue;
			long coin = 0;
			
			// The balance is read from the same currency that SetField chose the sprite for.
			if (shop.priceType == 1)
			{
				coin = UserService.Instance.resource.magic;
			}
			else if (shop.priceType == 3)
			{
				coin = UserService.Instance.resource.battleCoin;
			}
			else
			{
				coin = UserService.Instance.resource.money;
			}
			
			changeButton.interactable = coin >= needCoin;
			needCoinText.color = coin >= needCoin ? Color.white : Color.red;
		}

		/// @cond
		
		//--------------------------------------------------------------
		// ステータス制御

		public void SetNewState()
		{
			// The NEW marker is shown or hidden by activating or deactivating the animator's game
			// object.
			statusAnimator.gameObject.SetActive( true );
		}

		public void SetNotNewState()
		{
			statusAnimator.gameObject.SetActive( false );
		}

		/// @endcond

		//--------------------------------------------------------------

		public void OnValueChanged(int result)
		{
			// Dropdown indices start at 0 and quantities at 1, so index 0 means one unit; a
			// negative index also falls back to one.
			itemNum = (result >= 0)? result + 1 : 1;
			CheckChangeButton ();
		}

		//--------------------------------------------------------------
		/// @name 各ボタン押下時のイベント

		private void onChangeClick()
		{
			if (null == this.onClickChangeEvent) 
			{
				return;
			}

			onClickChangeEvent.Invoke(shop, price, itemNum, itemIndex);
		}

		/// @endname
		//--------------------------------------------------------------
	}
}
