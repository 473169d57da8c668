/*
 * Drags a slider knob: while the pointer is held, Update moves the button's anchored x by the
 * mouse movement in canvas units, clamped to 0..510, and reports x/510 through onMoveEvent.
 * reflectMouseX is the mouse x that matches the knob's current position, so the knob follows the
 * pointer without jumping.
 */
namespace Quavibex
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;


	public class OptionSliderButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{

		public event System.Action<float> onMoveEvent;


		[SerializeField] Button positionButton;
		[SerializeField] RectTransform canvasTransform;

		


		float nowMouseX;
		float reflectMouseX;

		bool isScrollButton;





		static class Constants
		{
			public const float MaxPosition = 510f;
		}


		void Awake()
        {
			isScrollButton = false;
		}


		void Update()
		{
			if (!isScrollButton) { return; }


			nowMouseX = Input.mousePosition.x;
			float canvasScaleX = canvasTransform.localScale.x;

			// Dividing by the canvas scale turns screen pixels into the button's local units.
			float distanceX = (nowMouseX - reflectMouseX) / canvasScaleX; // 移動距離
			Vector3 nowPosition = positionButton.GetComponent<RectTransform>().anchoredPosition;

			// Past the left end, the knob snaps to 0, and reflectMouseX moves only by the distance
			// the knob actually moved. For example, with the knob at 100 and the mouse 150 to the
			// left, the knob goes to 0 and the reference moves by 100.
			if (distanceX + nowPosition.x < 0f)
			{
				// Already at the end, so the frame ends without an event.
				if (nowPosition.x == 0f) { return; }

				reflectMouseX -= nowPosition.x;
				nowPosition.x = 0f;
			}
			else if (distanceX + nowPosition.x > Constants.MaxPosition)
			{
				// Same as the left end: it stops at 510 with no event if the knob is already
				// there.
				if (nowPosition.x == Constants.MaxPosition) { return; }

				reflectMouseX += Constants.MaxPosition - nowPosition.x;
				nowPosition.x = Constants.MaxPosition;
			}
			else
			{
				nowPosition.x += distanceX;
				reflectMouseX = nowMouseX;
			}

			positionButton.GetComponent<RectTransform>().anchoredPosition = nowPosition;

			if (onMoveEvent == null) { return; }

			// For example, x 255 gives a scale of 0.5.
			float scale = nowPosition.x / Constants.MaxPosition;

			onMoveEvent(scale);
		}

		/// <summary>
		/// Places the knob for a 0..1 ratio without raising onMoveEvent.
		/// </summary>
		public void ChangeScroll(float scale)
		{
			Vector3 newPosition = positionButton.GetComponent<RectTransform>().anchoredPosition;
			newPosition.x = scale * Constants.MaxPosition;

			positionButton.GetComponent<RectTransform>().anchoredPosition = newPosition;
		}


        //インターフェース
        public void OnPointerDown(PointerEventData eventData)
        {
			isScrollButton = true;
			// Records the press position as the starting reference for the drag.
			reflectMouseX = Input.mousePosition.x;
		}

        public void OnPointerUp(PointerEventData eventData)
        {
			isScrollButton = false;
        }
    }
}
