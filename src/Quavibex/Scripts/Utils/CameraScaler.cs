/*
 * Letterboxes or pillarboxes the camera so its viewport keeps the reference aspect ratio. It
 * recomputes on Start and, in the editor, whenever inspector values change.
 */
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// アスペクト比が変化してもいいようにカメラを調整するコンポーネント
	/// </summary>
	[RequireComponent(typeof(Camera))]
	[ExecuteInEditMode]
	public class CameraScaler : MonoBehaviour
	{
		[SerializeField]
		private float referenceWidth = 1024f;
		[SerializeField]
		private float referenceHeight = 576f;

		void Start()
		{
			AdjustScreen();
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		void OnValidate()
		{
			AdjustScreen();
		}

		void AdjustScreen()
		{
			Camera camera = GetComponent<Camera>();
			// Example: reference 1024x576 on a 1000x1000 screen gives widthratio about 1.78 and
			// heightreratio 0.5625. The view then spans the full width and 56.25% of the height,
			// starting at y 0.21875.
			float widthratio = (referenceWidth * Screen.height) / (referenceHeight * Screen.width);
			float heightreratio = (referenceHeight * Screen.width) / (referenceWidth * Screen.height);

			Rect rect = new Rect();

			if (widthratio > 1.0f)
			{
				rect.x = 0.0f;
				rect.width = 1.0f;
			}
			else
			{
				rect.x = (1.0f - widthratio) * 0.5f;
				rect.width = widthratio;
			}

			if (heightreratio > 1.0f)
			{
				rect.y = 0.0f;
				rect.height = 1.0f;
			}
			else
			{
				rect.y = (1.0f - heightreratio) * 0.5f;
				rect.height = heightreratio;
			}

			if (camera.orthographic)
			{
				// The orthographic size is half the view height, so the viewport spans
				// referenceHeight world units vertically.
				camera.orthographicSize = referenceHeight * 0.5f;
			}

			camera.rect = rect;
		}
	}
}
