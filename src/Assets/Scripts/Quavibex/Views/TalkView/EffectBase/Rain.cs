/*
 * Drops the effect image from just above the screen down past its bottom edge over one second.
 * With the "fade" pattern it first places the image at a random x and fades it in. Finish runs
 * when the fall ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
	public class Rain : EffectBase
	{
		public void Initialize(string pattern, float requiredSeconds)
		{
			// Any pattern other than "fade" skips the placement and fade-in, but the fall below
			// still starts.
			switch (pattern)
			{
				case "fade":
					PlayPatternWhileFading(requiredSeconds);
					break;
			}
			// With a 1080-pixel screen the image falls to -740 local y.
			this.moveAnimation = TweenY.Add(Image.gameObject, 1f, -200f + Screen.height * -0.5f).Then(() =>
			{
				Finish("fade", 0);
			});
		}

		private void PlayPatternWhileFading(float requiredSeconds)
		{
			// The x position spans the full screen width, centered on zero.
			var x = UnityEngine.Random.Range(Screen.width * -0.5f, Screen.width *0.5f);
			var y = Screen.height;
			Image.transform.localPosition = new Vector2(x, y);
			Image.transform.localScale = Vector3.one;
			startAnimation = TweenA.Add(Image.gameObject, requiredSeconds, 1).From(0).Then(() => {});
		}
	}
}
