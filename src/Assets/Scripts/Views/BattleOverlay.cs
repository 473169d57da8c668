/*
 * Fades the attached Image's alpha with Uween tweens, taking the RGB from the given color, and
 * fetches the Image once and then caches it.
 */
using Uween;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Battle
{
	[RequireComponent (typeof(Image))]
	public class BattleOverlay : MonoBehaviour
	{
		Image image;

		public Image Image
		{
			get
			{
				if (image != null) return image;

				return image = GetComponent<Image> ();
			}
		}

		public void FadeTo (float to, float time, Color fromColor)
		{
			var c = new Color (fromColor.r, fromColor.g, fromColor.b, to);

			TweenCA.Add (Image.gameObject, time, c);
		}

		public void FadeIn (float time, Color fromColor)
		{
			// FadeIn only starts from fully transparent and FadeOut only from fully opaque, so a
			// call made during a partial fade does nothing.
			if (Image.color.a > 0) {
				return;
			}

			var c = new Color (fromColor.r, fromColor.g, fromColor.b, 1f);

			TweenCA.Add (Image.gameObject, time, c);
		}

		public void FadeOut (float time, Color fromColor)
		{
			if (Image.color.a < 1f) {
				return;
			}

			var c = new Color (fromColor.r, fromColor.g, fromColor.b, 0f);

			TweenCA.Add (Image.gameObject, time, c);
		}
	}
}
