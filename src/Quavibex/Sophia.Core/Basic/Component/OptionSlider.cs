/*
 * Shows a volume gauge by scaling a black bar image horizontally to 1 minus the fill ratio. A
 * click on the bar turns the pointer's x into a ratio and reports it through onClickEvent, while
 * ChangeScroll sets the ratio from code without raising the event.
 */
namespace Quavibex
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;


	public class OptionSlider : MonoBehaviour, IPointerDownHandler
	{

		public event System.Action<float> onClickEvent;



		[SerializeField] Image blackBarImage;
		[SerializeField] RectTransform canvasTransform;

		float startX;
		float barScale; //!< 黒バーの長さ　= ゲージが埋まる割合	0〜1
		float clickMouseX;


		static class Constants
		{
			public const float MaxPosition = 510f;
		}


        void Awake()
        {
			barScale = 0.0f;
        }

		public float GetScrollScale()
		{ return barScale; }


		public void ChangeScroll(float scale)
		{
			// Only the upper end is capped for drawing, and barScale keeps the value as given. For
			// example, 1.2 draws a bar with x scale 0, but GetScrollScale returns 1.2.
			float clampedScale = (scale < 1.0f) ? scale : 1.0f;
			barScale = scale;
			blackBarImage.transform.localScale = new Vector3(1.0f - clampedScale, 1f, 1f);
		}


        public void OnPointerDown(PointerEventData eventData)
		{
			// The canvas x scale turns the 510-unit track length into screen distance below.
			float canvasScaleX = canvasTransform.localScale.x;

			//カメラのスクリーン座標から、ビューポイント座標への変換するんだよ！
			Vector3 screenToViewportPos = SingletonComponent<CameraService>.Instance.UiCamera.WorldToViewportPoint(transform.position);

			//ビューポイント座標からScreen Space Cameraをもったカメラのワールド座標を入れてあげて、ビューポイント座標をワールド座標に変換してオブジェクト座標に入れるんだよ！
			Vector3 viewportToWorldpos = SingletonComponent<CameraService>.Instance.UiCamera.ViewportToWorldPoint(screenToViewportPos);

			// startX is this object's x after a round trip through the UI camera's viewport
			// mapping.
			startX = viewportToWorldpos.x;

			clickMouseX = Input.mousePosition.x - Constants.MaxPosition;

			float distanceX = clickMouseX - startX;
			// For example, a distanceX of 255 with a canvas scale of 1 gives 0.5, and the bar's x
			// scale becomes 0.5. Any result over 1 is capped at 1.
			float scale = distanceX / (Constants.MaxPosition * canvasScaleX);

			scale = (scale < 1.0f) ? scale : 1.0f;

			barScale = scale;

			blackBarImage.transform.localScale = new Vector3(1.0f - scale, 1f, 1f);


			// With no listener the bar still updates, but nothing is reported.
			if (onClickEvent == null) { return; }

			onClickEvent(scale);
		}
	}
}
