/*
 * Turns a click on the worship floor into a cell of a diamond-shaped grid and reports it through
 * onClickEvent. Pointer enter and exit toggle isOverButton, and clicks are ignored while the
 * pointer is outside. Awake writes the static origin that every instance shares, so the last
 * instance to wake sets it.
 */
namespace Quavibex {
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	using UniRx;

	using Quavibex.Models;

	public class WorshipMathChecker : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
		public static class Constants
		{
			public const double MathHeightPixel = 38d;
			public const double MathWidthPixel = 72d;

			public const int MathWidthCount = 12;
			public const int MathHeightCount = 14;

			public static double StartPositionX;
			public static double StartPositionY;
		}

		public event Action<Vector2> onClickEvent;

		[SerializeField]
		private RectTransform rectTransform;

		private bool isOverButton;

		private void Awake()
		{
			isOverButton = false;

			Constants.StartPositionX = 38;
			// The origin's Y sits half the rect's height above its anchored position.
			Constants.StartPositionY = rectTransform.sizeDelta.y / 2  + rectTransform.anchoredPosition.y;
		}

		public void Setup(Recipe productData)
		{
			
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if(!isOverButton)
			{
				return;
			}

			Vector3 clickPosition = Input.mousePosition;
			Vector3 position = Camera.main.ScreenToWorldPoint(clickPosition);
			var widthResult = (position.x - Constants.StartPositionX) / Constants.MathWidthPixel;
			var heightResult = (Constants.StartPositionY - position.y) / Constants.MathHeightPixel;

			var xPosition = 0.0;
			var yPosition = 0.0; 

			// Rotates the pixel offsets onto the diamond axes. For example, w = 0.5 and h = 1 give
			// x = ceil(1.5) - 1 = 1 and y = ceil(0.5) - 1 = 0.
			xPosition = Math.Ceiling(widthResult + heightResult) - 1;
			yPosition = Math.Ceiling(heightResult - widthResult) - 1;

			// Cells at or past 12 columns or 14 rows are dropped.
			if(xPosition >= Constants.MathWidthCount || yPosition >= Constants.MathHeightCount)
			{
				return;
			}

			if(null == onClickEvent)
			{
				return;
			}		

			onClickEvent(new Vector2((float)xPosition, (float)yPosition));
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if(isOverButton)
			{
				return;
			}

			isOverButton = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if(!isOverButton)
			{
				return;
			}
			
			isOverButton = false;
		}
    }
}
