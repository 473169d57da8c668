/*
 * Covers the screen with one colored image and tweens its alpha: FadeIn goes from opaque to clear,
 * FadeOut from clear to opaque. Both parse the color argument as an HTML color string. The image
 * catches raycasts for the length of the tween, and the callback runs when the tween ends.
 */
using System;
using Uween;
using UnityEngine;
using UnityEngine.UI;
using FluentExtensions = Uween.FluentSyntax;

namespace Quavibex
{
    public class Fade : MonoBehaviour
    {
        [SerializeField] Image fadeImage;

        private static class Constants
        {
            public const int ColorIndex = 1;
            public const int RequiredMilliSecondsIndex = 4;
        }

        public void validateFadeImageClick ()
        {
            // With raycastTarget on, the overlay receives pointer events, so clicks do not reach
            // UI behind it during the fade.
            fadeImage.GetComponent<Image> ().raycastTarget = true;
        }

        public void invalidateFadeImageClick ()
        {
            fadeImage.GetComponent<Image> ().raycastTarget = false;
        }

        public void FadeIn(JsonObject args, Action callback)
        {
            string color = (string)args[Constants.ColorIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);
            Color fadeColor;
            // Any alpha in the parsed color is replaced by the tween's From value.
            ColorUtility.TryParseHtmlString (color, out fadeColor);

            fadeImage.color = fadeColor;
            validateFadeImageClick();
            TweenA.Add(fadeImage.gameObject, requiredSeconds, 0f).From(1f)
                .EaseInOutCubic()
                .Then(() =>
                {
                    invalidateFadeImageClick();
                    callback();
                });
        }

        public void FadeOut(JsonObject args, Action callback)
        {
            string color = (string)args[Constants.ColorIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);
            Color fadeColor;
            ColorUtility.TryParseHtmlString (color, out fadeColor);

            fadeImage.color = fadeColor;
            validateFadeImageClick();
            // The same steps as FadeIn with the alpha reversed, ending fully covered.
            TweenA.Add(fadeImage.gameObject, requiredSeconds, 1f).From(0f)
                .EaseInOutCubic()
                .Then(() =>
                {
                    invalidateFadeImageClick();
                    callback();
                });
        }
    }
}
