/*
 * Holds a main colour and a sub colour, both starting white, and tweens this object's colour
 * through Uween.TweenCA to their per-channel product. Either colour can be changed alone while the
 * other is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class ColorChanger : MonoBehaviour
	{
		private Image image;
		public Image Image
		{
			get {
				// Looks up the Image on first access and caches it in the field for later calls.
				return (image != null) ? image  : image = GetComponent<Image>();
			}
		}

		public Color MainColor { get; set; }
		public Color SubColor { get; set; }

		private ColorChanger()
		{
			MainColor = Color.white;
			SubColor = Color.white;
		}
		// 指定した色に変更する
		public void ChangeColor(string color, float requiredSeconds)
		{
			Color forTryParseColor;
			ColorUtility.TryParseHtmlString(color, out forTryParseColor);

			MainColor = forTryParseColor;

			// Multiplies each channel, so a white sub colour leaves the main colour unchanged, and
			// main (1, 0.5, 0, 1) with sub (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0, 1).
			float r = MainColor.r * SubColor.r;
			float g = MainColor.g * SubColor.g;
			float b = MainColor.b * SubColor.b;
			float a = MainColor.a * SubColor.a;

			Uween.TweenCA.Add(gameObject, requiredSeconds, new Color(r, g, b, a));
		}
		// サブ色を変更し、メイン色と掛け合わせた色にする
		public void ChangeSubColor(Color color, float requiredSeconds = 0f)
		{
			SubColor = color;

			float r = MainColor.r * SubColor.r;
			float g = MainColor.g * SubColor.g;
			float b = MainColor.b * SubColor.b;
			float a = MainColor.a * SubColor.a;

			Uween.TweenCA.Add(gameObject, requiredSeconds, new Color(r, g, b, a));
		}
	}
}
