/*
 * Shows one required-item row for a class-up: the item icon, the required count and the owned
 * count. The owned count turns red when it is below the requirement. Pointer enter and exit are
 * passed to callbacks set by the owner. On enter, the row passes itself so the owner can read its
 * name and index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;

namespace Quavibex {
	public class ClassUpNeedItemSet : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

		[SerializeField]
		private Image iconImage;
		[SerializeField]
		private Text needQuantityText;
		[SerializeField]
		private Text quantityText;

		//カウント
		private int m_index;
		//名前表示(アイテムのツールチップ用)
		private string m_itemName;

		/// <summary>
		/// Each setter replaces the stored handler rather than adding one.
		/// </summary>
		private event Action<ClassUpNeedItemSet> m_eventMouseOver;
		private event Action m_eventMouseOut;

		public void Setup(long itemId, long itemIconId, string itemName, long itemNeedQuantity, long itemQuantity) {
			needQuantityText.text = itemNeedQuantity.ToString();
			quantityText.text = itemQuantity.ToString();
			m_itemName = itemName;

			//数が足りていなかったら
			if(itemQuantity < itemNeedQuantity){
				quantityText.color = Color.red;
			}
			iconImage.gameObject.SetActive(true);
			//アイテムアイコン
	        iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)itemIconId));
		}

		//アイテム名
		public string GetName(){
			return m_itemName;
		}

		//インデックスを登録
		public void SetupIndex(int index) {
			// The index is only stored for the owner to read back through GetIndex.
			m_index = index;
		}

		public int GetIndex() {
			return m_index;
		}

		public void SetEventMouseOver(Action<ClassUpNeedItemSet> eventMouseOver) {
			m_eventMouseOver = eventMouseOver;
		}

		public void SetEventMouseOut(Action eventMouseOut) {
			m_eventMouseOut = eventMouseOut;
		}

		public void OnPointerEnter(PointerEventData eventData) {
			// Nothing happens if no handler has been set.
			if (m_eventMouseOver != null) {
				m_eventMouseOver(this);
			}
		}
		public void OnPointerExit(PointerEventData eventData) {
			if (m_eventMouseOut != null) {
				m_eventMouseOut();
			}
		}
	}
}
