/*
 * Adds a background image under this object, records it in the static Backgrounds map and fades it
 * in, as a talk command. HideBackground and ColorManager also read that map. Invoke creates the
 * instance, sets its texture through TalkBackground and starts the fade. The fade's completion
 * calls Finish, which resumes the talk script. An id that is already shown creates nothing, and
 * the script continues at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Uween;
using FluentExtensions = Uween.FluentSyntax;

namespace Quavibex
{
    /// <summary>
    /// 背景/フォアグラウンド表示
    /// </summary>
    public class ShowBackground : TalkCommand
    {
        [SerializeField] Image backgroundPrefab;
        public string ImageId { get; private set; }
        Tween tween;

        private static class Constants
        {
            public const int ImageIdIndex = 0;
            public const int EffectPatternIndex = 1;
            public const int RequiredMilliSecondsIndex = 4;
        }

        /// <summary>
        /// Static, so entries outlive a single command until HideBackground removes or clears them.
        /// </summary>
        public static Dictionary<string, Image> Backgrounds = new Dictionary<string, Image>();
        public override void Invoke(JsonObject args)
        {
            string imageId = (string)args[Constants.ImageIdIndex];
            string showPattern = (string)args[Constants.EffectPatternIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            if (!CreateInstance(imageId))
            {
                TalkCommand.continueCallback();
                return;
            }
            SetTexture(imageId);
            switch (showPattern)
            {
                case "fade":
                default:
                    ShowBackgroundWhileFading(imageId, requiredSeconds);
                    break;
            }
            // ImageId is updated only when a new background was created.
            this.ImageId = imageId;
        }


        public override void Finish()
        {
            if (tween != null && !tween.IsComplete)
            {
                tween.Skip();
            }
            tween = null;

            TalkCommand.continueCallback();
        }


        bool CreateInstance(string imageId)
        {
            // A duplicate id returns false here, so Add below never sees an existing key.
            if (Backgrounds.ContainsKey(imageId))
            {
                return false;
            }

            Image image = Instantiate(backgroundPrefab) as Image;
            image.transform.SetParent(this.transform, false);
            image.transform.localScale = Vector3.one;
            Backgrounds.Add(imageId, image);
            return true;
        }


        void SetTexture(string imageId)
        {
            // 読み込んだ画像をセットする処理
            Backgrounds[imageId].GetComponent<TalkBackground>().SetImage(imageId);
            // SetNativeSize after the image is set sizes the background to that image.
            Backgrounds[imageId].SetNativeSize();
        }


        /// <summary>
        /// フェードで表示
        /// </summary>
        /// <param name="imageId"></param>
        /// <param name="requiredSeconds"></param>
        void ShowBackgroundWhileFading(string imageId, float requiredSeconds)
        {
            tween = TweenA.Add(Backgrounds[imageId].gameObject, requiredSeconds, 1f).From(0f)
                .EaseInOutCubic()
                .Then(() =>
                {
                    Finish();
                });
        }
    }
}
