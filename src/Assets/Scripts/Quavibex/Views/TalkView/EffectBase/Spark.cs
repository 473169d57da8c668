/*
 * Spark shows a small image near the center that fades in and drifts diagonally. With the "fade"
 * pattern it is placed at a random spot and faded in, and Finish runs when the fade ends. The
 * drift runs alongside the fade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
	public class Spark : EffectBase
	{
		public void Initialize(string pattern, float requiredSeconds)
		{
			switch (pattern)
			{
				case "fade":
					PlayPatternWhileFading(requiredSeconds);
					break;
			}
			// This position is read after any placement above, so the drift starts from the random
			// spot.
			Vector3 pos = Image.transform.localPosition;
			// The image drifts 200 units right and 200 units up over five seconds, independent of
			// requiredSeconds.
			moveAnimation = TweenXY.Add(Image.gameObject, 5f, new Vector2(pos.x + 200, pos.y + 200)).Then(() => {});
		}

		private void PlayPatternWhileFading(float requiredSeconds)
		{
			var x = UnityEngine.Random.Range(-100f, 100f);
			var y = UnityEngine.Random.Range(-100f, 100f);
			Image.transform.localPosition = new Vector3(x, y, 0);
			// Finish is called when the fade-in completes, not when the drift ends.
			startAnimation = TweenA.Add(Image.gameObject, requiredSeconds, 1).From(0).Then(()=>{
				Finish("fade", 2.5f);
			});
		}
	}
}
