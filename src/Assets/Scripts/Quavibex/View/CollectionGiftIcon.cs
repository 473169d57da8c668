/*
 * Gift item icon that shows an item image and quantity, reports clicks and pointer enter and exit
 * to handlers its owner sets, and toggles a hover frame. The owner calls Setup with the gift data
 * and an index it can read back inside those handlers. The owner may also grey the icon out or
 * disable its button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class CollectionGiftIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private Image iconImage;
		[SerializeField] private Button button;
		[SerializeField] private Text quantityText;
		[SerializeField] private GameObject grayFrame;
		[SerializeField] private GameObject mouseOverFrame;

		private event System.Action<CollectionGiftIcon> m_eventClick;
		private Models.GiftGet m_giftInfo;
		private int m_index;
		private event System.Action<CollectionGiftIcon> m_onMouseEvent;
		private event System.Action m_offMouseEvent;

		private void Awake()
		{
			grayFrame.SetActive(false);
			mouseOverFrame.SetActive(false);

			// Subscribed once in Awake. The actual reaction is whatever m_eventClick holds at
			// click time, so the handler can be set before or after.
			button.OnClickAsObservable().Subscribe(_ => {
				OnClickButton();
			});
		}

		public void Setup(Models.GiftGet giftInfo, int index = 0)
		{
			m_giftInfo = giftInfo;
			m_index = index;
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)m_giftInfo.iconId), BundleCacheLevel.MIN);
			quantityText.text = m_giftInfo.quantity.ToString();
		}

		public Models.GiftGet GetGiftInfo()
		{
			return m_giftInfo;
		}

		public int GetIndex()
		{
			return m_index;
		}

		public void SetGrayFrame()
		{
			grayFrame.SetActive(true);
		}

		public void SetButtonNoEnable()
		{
			button.enabled = false;
		}

		public void SetEventClick(System.Action<CollectionGiftIcon> eventClick)
		{
			// Plain assignment, so each setter replaces any earlier handler rather than adding to
			// it.
			m_eventClick = eventClick;
		}

		public void SetOnMouseEvent(System.Action<CollectionGiftIcon> onMouseEvent)
		{
			m_onMouseEvent = onMouseEvent;
		}

		public void SetOffMouseEvent(System.Action offMouseEvent)
		{
			m_offMouseEvent = offMouseEvent;
		}

		private void OnClickButton()
		{
			if (m_eventClick != null)
			{
				m_eventClick(this);
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Once SetButtonNoEnable has disabled the button, hover neither reaches the handlers
			// nor shows the frame.
			if (button.enabled == false)
			{
				return;
			}

			if (m_onMouseEvent != null)
			{
				m_onMouseEvent(this);
			}
			mouseOverFrame.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (button.enabled == false)
			{
				return;
			}

			if (m_offMouseEvent != null)
			{
				m_offMouseEvent();
			}
			mouseOverFrame.SetActive(false);
		}
	}
}
