/*
 * Shows a modal after a purchase completes, with the bought item's name, a count, its category
 * icon and its image. OnViewDidLoad copies the shop and count from its Context, wires the single
 * button and then calls Setup, which depends on those copied fields. Clicking the button removes
 * the popup and then calls onCompletionEvent when one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;
using UniRx;

///<summary>
///完了ポップアップ
///</summary>
namespace Quavibex
{
	public class Event161013ShopBuyItemCompletionPopUp : ViewBase
	{
		#region public variable
		public delegate void OnCompletionEvent();
		/// <summary>
		/// Filled by the caller before the view is added; itemCount is shown exactly as given, with
		/// no range check.
		/// </summary>
		public class Context : ViewContext
		{	
			public Event161013ShopBuyItemCompletionPopUp.OnCompletionEvent onCompletionEvent;	
			public Shop shop;
			public Shop.Price price;
			public int itemCount;
		}
		#endregion

		#region private variable
		//完了ボタン
		[SerializeField]
		private UnityEngine.UI.Button completionButton;
		//品名テキスト
		[SerializeField]
		private UnityEngine.UI.Text itemNameText;
		//品数テキスト
		[SerializeField]
		private UnityEngine.UI.Text itemCountText;
		//イメージ画像
		[SerializeField]
		private UnityEngine.UI.Image itemImage;
		//カテゴリーアイコン
		[SerializeField]
		private CategoryIcon categoryIconPrefab;
		[SerializeField]
		private GameObject categoryIconObject;

		private Shop shop;
		private int itemCount;
		private Context context;
		#endregion


		#region Monobehaviour functions
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			this.context = viewLoadEvent.GetContext<Context>();
			this.shop = context.shop;
			// Only shop and itemCount are copied, because Setup reads these two fields rather than
			// the context.
			this.itemCount = context.itemCount;
			completionButton
				.OnClickAsObservable()
					.Subscribe(_ => {
						OnCompletionClick ();
					});

			Setup ();
			yield break;
		}
		#endregion

		public void Setup()
		{
			this.itemNameText.text = this.shop.name;
			// Example: itemCount 5 shows "5個"; zero or negative values print as they are.
			this.itemCountText.text = string.Format("{0}個",this.itemCount.ToString());
			// Each Setup call instantiates a fresh icon under categoryIconObject.
			var categoryIcon = Instantiate (categoryIconPrefab);
			categoryIcon.transform.SetParent (categoryIconObject.transform, false);
			// Types 2 and 9 use the equipment icon path and the other listed types use the item
			// icon path. Any other type leaves the icon untextured and the image unchanged, and
			// long.Parse throws on a non-numeric iconId.
			switch(shop.type)
			{
			case 1:
				categoryIcon.ChangeTexture ("category01");
				//イメージ画像
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 2:
				categoryIcon.ChangeTexture ("category02");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));		
				break;
			case 3:
				categoryIcon.ChangeTexture ("category03");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 4:
				categoryIcon.ChangeTexture ("category04");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 5:
				categoryIcon.ChangeTexture ("category05");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 6:
				categoryIcon.ChangeTexture ("category06");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 7:
				categoryIcon.ChangeTexture ("category07");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 8:
				categoryIcon.ChangeTexture ("category08");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			case 9:
				categoryIcon.ChangeTexture ("category09");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));		
				break;
			case 10:
				categoryIcon.ChangeTexture ("category10");
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
				break;
			}
		}

		#region private function
		/// <summary>
		/// 完了ボタンがクリックされたとき
		/// </summary>
		void OnCompletionClick()
		{
			// Removal happens first, then the optional completion callback.
			this.RemoveSelf();

			if(context.onCompletionEvent == null){ return; }

			context.onCompletionEvent();
		}
		#endregion
	}
}
