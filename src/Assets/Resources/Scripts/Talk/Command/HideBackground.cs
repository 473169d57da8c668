/*
 * Fades out every child of its own transform and ends the talk command once none are left. Invoke
 * snapshots the keys of the static ShowBackground.Backgrounds map and starts one fade per child.
 * It then subscribes a per-frame check that calls Finish when the transform has no children. Each
 * finished fade drops the snapshotted keys from the map and destroys its child. Finish empties the
 * map, skips the tween it still holds and resumes the talk script.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Uween;
using FluentExtensions = Uween.FluentSyntax;

namespace Quavibex
{
    /// <summary>
    /// 背景/フォアグラウンド非表示
    /// </summary>
    public class HideBackground : TalkCommand
    {
        /// <summary>
        /// Holds only the most recently started fade, so with several children Finish can skip only
        /// that one.
        /// </summary>
        Tween tween;
        List<string> removeList = new List<string>();

        private static class Constants
        {
            public const int EffectPatternIndex = 1;
            public const int RequiredMilliSecondsIndex = 4;
        }

        public HideBackground() : base()
        {

        }

        System.IDisposable stream;
        /// <summary>
        /// Cancels the pending child-count check so it will not call Finish; does nothing when no
        /// check is subscribed.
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
            string hidePattern = (string)args[Constants.EffectPatternIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            // Only keys present now are removed by the fades; later keys stay until Finish clears
            // the map.
            foreach (KeyValuePair<string, UnityEngine.UI.Image> c in ShowBackground.Backgrounds)
            {
                removeList.Add(c.Key);
            }

            // With no children, the check below passes on the first frame and the command finishes
            // at once.
            foreach (Transform child in this.transform)
            {
                switch (hidePattern)
                {
                    case "fade":
                    default:
                        HideBackgroundWhileFading(child.gameObject, requiredSeconds);
                        break;
                }
            }

            stream = this.UpdateAsObservable()
                .Where(_ => this.transform.childCount == 0)
                .Subscribe(_ =>
            {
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
            ShowBackground.Backgrounds.Clear();
            if (tween != null && !tween.IsComplete)
            {
                tween.Skip();
            }
            tween = null;

            TalkCommand.continueCallback();
        }


        /// <summary>
        /// フェードしながら非表示にします
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="requiredSeconds"></param>
        void HideBackgroundWhileFading(GameObject obj, float requiredSeconds)
        {
            tween = TweenA.Add(obj, requiredSeconds, 0f).From(1f)
                .EaseInOutCubic()
                .Then(() =>
                {
                    List<string> tempKeys = new List<string>(ShowBackground.Backgrounds.Keys);
                    foreach (string key in tempKeys)
                    {
                        if (removeList.Find(i => i == key) != null)
                        {
                            ShowBackground.Backgrounds.Remove(key);
                        }
                    }
                    // Destroy takes effect at the end of the frame, so the child count reaches
                    // zero on a later Update.
                    GameObject.Destroy(obj);
                });
        }
    }
}
