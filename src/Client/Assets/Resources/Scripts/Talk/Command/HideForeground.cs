/*
 * Hides foreground images held in the static ShowForeground.Foregrounds map, as a talk command.
 * Invoke fades the matching id, or every id for "all", and counts each fade. A per-frame check
 * calls Finish once the count is back to zero. Each fade end destroys its image and removes the
 * entry, and Finish skips unfinished fades before resuming the talk script.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Uween;

namespace Quavibex
{
    /// <summary>
    /// 背景/フォアグラウンド非表示
    /// </summary>
    public class HideForeground : TalkCommand
    {
        /// <summary>
        /// Number of fades started but not yet completed.
        /// </summary>
        int count = 0;
        private List<TweenVec1> animations = new List<TweenVec1> ();

        private static class Constants
        {
            public const int ImageIdIndex = 0;
            public const int EffectPatternIndex = 1;
            public const int RequiredMilliSecondsIndex = 4;
        }

        public static Dictionary<string, UnityEngine.UI.RawImage> Foregrounds = new Dictionary<string, UnityEngine.UI.RawImage>();

        public HideForeground() : base()
        {
        }

        System.IDisposable stream;
        /// <summary>
        /// Cancels the pending count check so it will not call Finish.
        /// </summary>
        public void ResetStream()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        public override void Invoke(JsonObject args)
        {
            string imageId = (string)args[Constants.ImageIdIndex];
            string hidePattern = (string)args[Constants.EffectPatternIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            foreach (KeyValuePair<string, UnityEngine.UI.RawImage> c in ShowForeground.Foregrounds)
            {
                if (imageId == c.Key || imageId == "all")
                {
                    switch (hidePattern)
                    {
                        case "fade":
                        default:
                            HideByFade(c.Key, requiredSeconds);
                            break;
                    }
                }
            }

            // With no matching id the count stays 0 and the command finishes on the first frame.
            stream = this.UpdateAsObservable()
                .Where(_ => count == 0)
                .Subscribe(_ =>
            {
                // The subscription is disposed first so Finish runs only once.
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }

                Finish();
            });
        }


        public override void Finish()
        {
            this.animations.ForEach (animation => {
                if (animation != null && !animation.IsComplete)
                {
                    animation.Skip();
                }
                animation = null;
            });
            this.animations.Clear ();
            TalkCommand.continueCallback();
        }

        void HideByFade(string imageId, float requiredSeconds)
        {
            // Raised before the tween starts so the per-frame check cannot see zero while this
            // fade is pending.
            count++;
            this.animations.Add(TweenA.Add(ShowForeground.Foregrounds[imageId].gameObject, requiredSeconds, 0f).From(1f)
                .Then(() =>
                {
                    GameObject.Destroy(ShowForeground.Foregrounds[imageId].gameObject);
                    ShowForeground.Foregrounds.Remove(imageId);
                    count--;
                })
            );
        }
    }
}
