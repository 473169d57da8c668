/*
 * Shows one reward cell on the expedition result screen. The reward is either an item prize, whose
 * icon is loaded through the asset bundle service, or one of four resource types, whose sprite is
 * taken from a serialized key/sprite table. Pointer enter passes the icon itself to the handler
 * the owning view registered. Pointer exit, or pointer up when the general config reports SP,
 * fires the off handler. Together these let the view show and hide a name tooltip.
 */
using static Quavibex.Models.ExpeditionFinish;
using Quavibex.Types;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{

	public class ExpeditionResultItemIcon : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{

		[SerializeField]
		private Image itemImage;

		[SerializeField]
		private Text quentityText;

		[SerializeField]
		private KeySpritePair[] resourcesSprite;

		[SerializeField]
		private Vector2 offset;

		private event Action<ExpeditionResultItemIcon> m_onMouseEvent;

		private event Action m_offMouseEvent;

		private bool m_bOnMouse;

		private void Awake()
		{
			// Cleared here because Setup(Prize) writes text only for quantities above 1, so a
			// prize of quantity 1 shows no number.
			this.quentityText.text = string.Empty;
		}

		public void Setup(Prize prize, int index)
		{
			// resourceType is left at its default 0, which is how GetItemName knows to read this
			// prize.
			this.prize = prize;

			// An itemId of 0 leaves the prefab's sprite in place.
			if (this.prize.itemId != 0L) {
				itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)this.prize.iconId), BundleCacheLevel.MIN, false);
			}
			if (1L < this.prize.quantity) {
				quentityText.text = prize.quantity.ToString();
			}
		}

		public void Setup(int resourceType, long quantity, int index)
		{
			// A nonzero type makes GetItemName return a fixed name. prize is set to null so no
			// earlier prize is kept.
			this.resourceType = resourceType;
			prize = null;

			// The table is matched on the type written as text, e.g. key "3" for type 3. First
			// throws InvalidOperationException when no entry matches.
			itemImage.sprite = resourcesSprite.First((KeySpritePair i) => i.key == resourceType.ToString()).sprite;
			// Unlike the prize path, the amount is always shown, even when it is 1.
			quentityText.text = quantity.ToString();
		}

		private int resourceType;

		private Prize prize;

		public string GetItemName()
		{
			string itemName = string.Empty;
			// 0 is the default before any resource setup, so this branch reads the stored prize.
			if (this.resourceType == 0)
			{
				itemName = this.prize.itemName;
			}
			else
			{
				// Types 1 to 4 map to fixed names. Any other nonzero type returns an empty string.
				switch (this.resourceType)
				{
				case 1:
					itemName = "白餅";
					break;
				case 2:
					itemName = "融酒";
					break;
				case 3:
					itemName = "天青石";
					break;
				case 4:
					itemName = "犬張子";
					break;
				}
			}
			return itemName;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (this.m_onMouseEvent != null)
			{
				this.m_onMouseEvent(this);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (this.m_offMouseEvent != null)
			{
				this.m_offMouseEvent();
			}
		}

		/// <summary>
		/// The off handler fires on pointer release only when the general config reports SP.
		/// Elsewhere only pointer exit fires it.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			if (!global::Quavibex.ConfigService.Instance.General.IsSP())
			{
				return;
			}
			if (this.m_offMouseEvent != null)
			{
				this.m_offMouseEvent();
			}
		}

		/// <summary>
		/// Replaces any earlier handler rather than adding to it.
		/// </summary>
		public void SetOnMouseEvent(Action<ExpeditionResultItemIcon> onMouseEvent)
		{
			this.m_onMouseEvent = onMouseEvent;
		}

		public void SetOffMouseEvent(Action offMouseEvent)
		{
			this.m_offMouseEvent = offMouseEvent;
		}
	}
}
