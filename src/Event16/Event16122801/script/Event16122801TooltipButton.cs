/*
 * Shows a tooltip while the pointer hovers over the button and hides it when the pointer leaves;
 * on smartphones, releasing the touch hides it as well. While SetButtonActive(true) is in effect,
 * every handler returns at once and leaves the tooltip as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class Event16122801TooltipButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private GameObject tooltip;
		private bool isActive = false;

		public void SetButtonActive(bool isActive) {
			this.isActive = isActive;
		}

		/// <summary>
		/// マウスを乗せたとき
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if(isActive) return;
			tooltip.SetActive(true);
		}

		/// <summary>
		/// マウスが外れたとき
		/// </summary>
		public void OnPointerExit(PointerEventData eventData)
		{
			if(isActive) return;
			tooltip.SetActive(false);
		}

		/// <summary>
		/// マウスを離したとき
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			if(isActive) return;
			// スマートフォン以外は処理スキップ
			if(ConfigService.Instance.General.IsSP() == false) {
				return;
			}

			tooltip.SetActive(false);
		}

	}
}
