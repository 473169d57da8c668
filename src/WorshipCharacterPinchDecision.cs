/*
 * Passes Unity event-system pointer down and pointer up calls on to plain Action events, dropping
 * the PointerEventData. With no subscribers, a press does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Quavibex
{
	public class WorshipCharacterPinchDecision : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
	{
		public event Action onPointerDownEvent;

		public event Action onPointerUpEvent;

		public void OnPointerDown(PointerEventData eventData)
		{
			if (this.onPointerDownEvent != null)
			{
				this.onPointerDownEvent();
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (this.onPointerUpEvent != null)
			{
				this.onPointerUpEvent();
			}
		}
	}
}
