/*
 * Builds the scrolling list of resource rows from a list of Shop models and passes each row's
 * click upward with shop, price and resource type. Setup shows an error and stops when the list is
 * null. Otherwise it creates one ShopBuyResourceField per shop, pads the list with empty
 * placeholders when not on SP, and sets the scrollbar activator. UpdateResouce refreshes every
 * row's affordability, and DestroyList removes the pager's children and the placeholders.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// リソース欄
	/// </summary>
	public class ShopBuyResourceWindow : MonoBehaviour
	{
		[SerializeField]
		private GameObject resourceContext;
		
		[SerializeField]
		private ShopBuyResourceField resourcePrefab;

		[SerializeField]
		private ScrollPager scrollPager;
		
		private List<ShopBuyResourceField> fields;
		private List<Shop> shops;
		
		private List<GameObject> emptyObjectList = new List<GameObject>();

		/// <summary>
		/// 交換するボタン押下時のイベント
		/// </summary>
		public event Action< Shop, Shop.Price, int> onClickChangeEvent;
		
		/// <summary>
		/// セットアップ処理
		/// </summary>
		public void Setup(List<Shop> shops)
		{
			var haveError = false;
			this.shops = shops;
			
			if (null == this.shops) 
			{
				haveError = true;
			}
			
			// On this path fields stays unset, so UpdateResouce would have no rows to iterate.
			if (haveError)
			{
				SingletonComponent<ErrorService> .Instance.ShowError (-1);
				return;
			}
			
			this.fields = new List<ShopBuyResourceField>();
			
			for (var i = 0; i < this.shops.Count; i++)
			{
				ShopBuyResourceField field = Instantiate(this.resourcePrefab);
				this.scrollPager.SetChild(field.gameObject);
				field.Setup(this.shops[i], i);
				field.onClickChangeEvent += onChangeClick;
				this.fields.Add(field);
			}
			
			// 商品が4の倍数ではない場合空のゲームオブジェクトで調整
			// フィールドは２ページに最大８になる
			if (!ConfigService.Instance.General.IsSP())
			{
				// Same padding rule as the item list: 5 shops give (4 - 1) % 4 = 3 placeholders.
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
					// True only on SP and only when the content holds more than twice the grid's
					// constraint count of children.
					platformActivator.SetParameter(ConfigService.Instance.General.IsSP() && scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount * 2 < scrollRect.content.childCount);
				}
			}
		}
		
		/// <summary>
		/// リソース更新処理
		/// </summary>
		public void UpdateResouce()
		{
			this.fields.ForEach(i =>
			                    {
				i.UpdateResource();
			});
			
			this.emptyObjectList.ForEach(obj => 
				                             {  
				// Keeps the placeholders at the end of the content after the rows are refreshed.
				obj.transform.SetAsLastSibling();
			});
		}

		public void SetField()
		{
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
		
		private void onChangeClick(Shop shop, Shop.Price price, int resourceType)
		{
			if (null == onClickChangeEvent) 
			{
				return;
			}
			
			onClickChangeEvent(shop, price, resourceType);
		}

		/// @endname
		//--------------------------------------------------------------
	}
}
