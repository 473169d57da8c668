/*
 * Displays one resource value with a bar and a hover tooltip. Refresh stores the value and the cap
 * so that OnPointerEnter can pass them to the tooltip, and the bar's x scale is the unused share
 * of the cap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class ResourceIndicator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private ExpTooltipWindow tooltip;
		[SerializeField]
		private Text resourceText;
		[SerializeField]
		private Image gageImage;
		[SerializeField]
		private Sprite limitSprite;
		[SerializeField]
		private Sprite normalSprite;

		[SerializeField]
		private RectTransform resourceBar;

		private bool isOverButton;
		private long curreent;
		private long max;

		public void Awake()
		{
			isOverButton = false;
		}

		public void Refresh(long current, long max)
		{
			this.curreent = current;
			this.max = max;

			resourceText.text = current.ToString();

			Vector3 scale = resourceBar.localScale;

			// 念のためゼロ除算してしまったとき用
			if (current == 0 || max == 0)
			{
				scale.x = 1.0f;
			}
			else
			{
				// For example, current 25 with max 100 gives 0.75. Current 120 gives -0.2, which
				// switches the gauge to the limit sprite and pins the scale at 0.
				float tmp = 1 - (float)current / (float)max;

				if (tmp < 0)
				{
					gageImage.sprite = limitSprite;
					tmp = 0;
				}

				scale.x = tmp < 0 ? 0 : tmp;
			}

			resourceBar.localScale = scale;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (isOverButton)
			{
				return;
			}

			// The tooltip is filled only on the first enter after an exit.
			isOverButton = true;

			tooltip.Setup(curreent, max);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (isOverButton == false)
			{
				return;
			}

			isOverButton = false;
		}
	}
}
