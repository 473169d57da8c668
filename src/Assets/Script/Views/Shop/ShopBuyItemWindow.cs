/*
 * Builds the scrolling list of item rows from a list of Shop models and passes each row's exchange
 * click upward without the row index. Setup creates one ShopBuyItemField per shop inside the
 * ScrollPager, pads the list with empty placeholders when not on SP, and sets the scrollbar
 * activator. UpdateItem refreshes existing rows by index and adds rows for new shops. DestroyList
 * removes the pager's children and the placeholders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine.UI;

namespace Quavibex
{
	public class ShopBuyItemWindow : MonoBehaviour
	{
		[SerializeField]
		private ShopBuyItemField itemPrefab;
		
		[SerializeField]
		private GameObject contentGameObject;
		
		[SerializeField]
		private ScrollPager scrollPager;
		
		private List<ShopBuyItemField> itemFieldList;
		private List<Shop> shops;
		/// <summary>
		/// Placeholder objects added for padding; they are kept so UpdateItem can move them back to
		/// the end and DestroyList can destroy them.
		/// </summary>
		private List<GameObject> emptyObjectList = new List<GameObject>();

		public event Action<Shop, Shop.Price, int> onClickChangeEvent;
	
		public void Setup(List<Shop> shops)
		{
			this.shops = shops;
			this.itemFieldList = new List<ShopBuyItemField>();

			for (var i = 0; i < this.shops.Count; i++)
			{
				ShopBuyItemField field = Instantiate(this.itemPrefab);
				this.scrollPager.SetChild(field.gameObject);
				field.Setup(this.shops[i], i);
				field.onClickChangeEvent += onChangeClick;
				this.itemFieldList.Add(field);
			}

			// 商品が4の倍数ではない場合空のゲームオブジェクトで調整
			// フィールドは２ページに最大８になる
			if (!ConfigService.Instance.General.IsSP())
			{
				// Pads the count up to a multiple of four: 6 shops give (4 - 2) % 4 = 2
				// placeholders, and 8 give (4 - 0) % 4 = 0.
				for (var i = 0; i < (4 - (this.shops.Count % 4)) % 4; i++) 
				{
					GameObject child = new GameObject();
					child.AddComponent<RectTransform>();
					this.scrollPager.Add(child);
					this.emptyObjectList.Add(child);
				}
			}
			
			ScrollRect scrollRect = scrollPager.GetComponent<ScrollRect>();
			if (scrollRect.verticalScrollbar != null) 
			{
				PlatformActivator platformActivator = scrollRect.verticalScrollbar.GetComponent<PlatformActivator>();
				if (platformActivator != null) 
				{
					// The activator gets true only on SP and only when the content has more
					// children than twice the constraint count, for example more than 4 with a
					// constraint count of 2.
					platformActivator.SetParameter(ConfigService.Instance.General.IsSP() && scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount * 2 < scrollRect.content.childCount);
				}
			}
		}

		public void UpdateItem (List<Shop> shops)
		{
			this.shops = shops;

			// Setup must have run first, since itemFieldList is created there.
			for (var i = 0; i < this.shops.Count; i++)
			{
				if (this.itemFieldList.Count > i)
				{
					this.itemFieldList[i].Setup (this.shops[i], i);
				} else {
					ShopBuyItemField field = Instantiate(this.itemPrefab);
					this.scrollPager.SetChild(field.gameObject);
					field.Setup (this.shops[i], i);
					field.onClickChangeEvent += onChangeClick;
					this.itemFieldList.Add (field);
				}
			}

			this.emptyObjectList.ForEach (obj => 
			{  
				// Newly added rows land after the placeholders, so the placeholders are moved back
				// to the end to keep the padding behind the real items.
				obj.transform.SetAsLastSibling();
			});
		}
		
		/// <summary>
		/// リストを破棄する
		/// </summary>
		public void DestroyList()
		{
			scrollPager.AllChildDestroy ();

			this.emptyObjectList.ForEach(obj => 
				{  
					Destroy(obj);
				});
			this.emptyObjectList.Clear();
		}

		//--------------------------------------------------------------
		/// @name 各ボタン押下時のイベント

		private void onChangeClick(Shop shop, Shop.Price price, int itemNum, int itemIndex)
		{
			if (null == this.onClickChangeEvent) 
			{
				return;
			}

			// The row index is dropped here; listeners only get shop, price and quantity.
			onClickChangeEvent.Invoke(shop, price, itemNum);
		}
		
		/// @endname
		//--------------------------------------------------------------
		
	}
}
