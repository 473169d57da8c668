/*
 * Base class for the popup effect images. It caches the Image component and holds the tweens that
 * subclasses start. Finish("fade") fades the image to transparent, destroys its GameObject and
 * skips any of those tweens still running.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class EffectBase : MonoBehaviour
    {
        private Image image;

        public Image Image
        {
            get
            {
                // Looks the Image up on first use and caches it; once the component is destroyed
                // it compares equal to null, so it is looked up again.
                return image == null ? image = GetComponent<Image>() : image;
            }
        }
        
        /// <summary>
        /// Fire reads this to stop its per-frame fade.
        /// </summary>
        public bool IsFinished { get; set; }

        protected Uween.Tween startAnimation;

        protected Uween.Tween moveAnimation;

        protected Uween.Tween moveAnimation2;

        protected Uween.Tween endAnimation;

        public void Finish(string pattern = "fade", float requiredSeconds = 0)
        {
            // After the GameObject has been destroyed, Image compares equal to null, so a late
            // Finish call does nothing.
            if (Image == null)
            {
                return;
            }

            switch (pattern)
            {
                case "fade":
                    StopEffectWhileFading(requiredSeconds);
                    break;
            }
        }

        private void StopEffectWhileFading(float requiredSeconds)
        {
            // A fade-out already in progress wins, so repeated Finish calls, such as Fire's
            // per-frame one, don't restart it.
            if (endAnimation != null)
            {
                return;
            }

            endAnimation = Uween.TweenA.Add(Image.gameObject, requiredSeconds, 0.0f).Then(() =>
            {
                if (Image != null)
                {
                    // Destroy takes effect at the end of the frame, so the tween cleanup below
                    // still runs.
                    Destroy(Image.gameObject);
                }

                if (startAnimation != null && !startAnimation.IsComplete)
                {
                    startAnimation.Skip();
                }
                startAnimation = null;

                if (moveAnimation != null && !moveAnimation.IsComplete)
                {
                    moveAnimation.Skip();
                }
                moveAnimation = null;

                if (moveAnimation2 != null && !moveAnimation2.IsComplete)
                {
                    moveAnimation2.Skip();
                }
                moveAnimation2 = null;

                endAnimation = null;
            });
        }
    }
}
