/*
 * Forwards pointer exit on this object to onPointerExitEvent, which needs a handler attached
 * before the pointer can leave.
 */
namespace Quavibex {
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using UniRx;
 
    public class WorshipPinchDecision : MonoBehaviour, IPointerExitHandler
    {
		public event Action onPointerExitEvent;

		public void OnPointerExit(PointerEventData eventData)
		{
			onPointerExitEvent();
		}
    }
}
