/*
 * Shows a campaign badge picked by campaign type and, after a 1.6 s delay, pulses it in an endless
 * chain of Uween tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
	public class CollectionEventTrustBadge : MonoBehaviour
	{
		[SerializeField] private Image image;
		[SerializeField] private Sprite sprite1;
		[SerializeField] private Sprite sprite2;
		[SerializeField] private Sprite sprite3;

		private static class Constants
		{
			public const int FlashFrameRate = 30;
		}

		public void Setup(long campaignType)
		{
			// Only types 1 to 3 change the sprite; any other value keeps the current one but still
			// starts the animation.
			switch (campaignType)
			{
				case 1:
					image.sprite = sprite1;
					break;
				case 2:
					image.sprite = sprite2;
					break;
				case 3:
					image.sprite = sprite3;
					break;
			}
			TweenNull.Add(gameObject, 1.60f).Then(ShowImage);
		}

		private void ShowImage()
		{
			TweenNull.Add(gameObject, 0.0f).Then(Animetion1);
		}

		private void Animetion1()
		{
			TweenSXY.Add(image.gameObject, 0.06666667f, 0.95f);
			TweenA.Add(image.gameObject, 0.06666667f, 1f);
			TweenNull.Add(gameObject, (0.06666667f)).Then(Animetion2);
		}

		private void Animetion2()
		{
			TweenSXY.Add(image.gameObject, 0.1f, 1.15f);
			TweenNull.Add(gameObject, (0.1f)).Then(Animetion3);
		}

		private void Animetion3()
		{
			TweenSXY.Add(image.gameObject, 0.13333334f, 1f);
			// The tween durations are 2/30, 3/30 and 4/30 s. Waiting 1.6333 s here makes each
			// cycle 0.0667 + 0.1 + 1.6333 = 1.8 s before Animetion1 runs again.
			TweenNull.Add(gameObject, 1.6333333f).Then(Animetion1);
		}
	}
}
