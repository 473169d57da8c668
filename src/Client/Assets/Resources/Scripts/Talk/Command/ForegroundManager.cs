/*
 * Shows and hides foreground images kept in a dictionary by image id. ShowForeground loads the
 * texture through the asset bundle service, places the image at the x and y from args and fades it
 * in. HideForeground fades out the matching entries and destroys and removes each when its fade
 * ends. It calls back once all of them have finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Uween;
using FluentExtensions = Uween.FluentSyntax;

namespace Quavibex
{
    public class ForegroundManager : MonoBehaviour
    {
        [SerializeField] RawImage foregroundPrefab;
        Dictionary<string, RawImage> foregrounds = new Dictionary<string, RawImage>();
        public Dictionary<string, RawImage> Foregrounds
        {
            get { return foregrounds; }
        }

        private static class Constants
        {
            public const int ImageIdIndex = 0;
            public const int ShowPatternIndex = 1;
            public const int positionX = 2;
            public const int positionY = 3;
            public const int RequiredMilliSecondsIndex = 4;
        }

        public void ShowForeground(JsonObject args, Action callback)
        {
            string imageId = (string)args [Constants.ImageIdIndex];
            float positionX = (float)args[Constants.positionX];
            float positionY = (float)args[Constants.positionY];

            AssetBundleService assetService = SingletonComponent<AssetBundleService>.Instance;
            RawImage image = Instantiate(foregroundPrefab) as RawImage;
            Texture foreTemp = assetService.LoadAsset<Texture>(ImageHelper.GetForeground(imageId));
            // In checker mode a missing texture falls back to the "foreground_000" asset.
            if (TalkView.isChecker)
            {
                if (foreTemp == null)
                {
                    foreTemp = assetService.LoadAsset<Texture>(ImageHelper.GetForeground("foreground_000"));
                }
            }
            image.texture = foreTemp;
            image.SetNativeSize();
            image.transform.SetParent(this.transform, false);
            image.transform.localPosition = new Vector3 (positionX, positionY, 0);
            image.SetNativeSize();
            // Dictionary.Add throws if this image id is already shown.
            foregrounds.Add(imageId, image);

            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);
            string showPattern = (string)args[Constants.ShowPatternIndex];
            switch (showPattern)
            {
                case "fade":
                default:
                    ShowByFade(image, requiredSeconds, callback);
                    break;
            }
        }


        void ShowByFade(RawImage image, float requiredSeconds, Action callback)
        {
            // The callback runs when alpha reaches 1.
            TweenA.Add(image.gameObject, requiredSeconds, 1f).From(0f).Then(() =>
            {
                callback();
            });
        }

        public void HideForeground(JsonObject args, Action callback)
        {
            // pending starts at 1 so the callback cannot fire while fades are still being started,
            // and the final onHidden releases that guard. Example: two matches raise pending to 3,
            // the last line brings it to 2, and the two fade ends reach 0 and fire callback once.
            // With no matches the callback fires immediately.
            int pending = 1;
            Action onHidden = () => { if (--pending == 0) callback(); };
            // Iterates a copy so entries removed by HideByFade cannot invalidate the loop.
            foreach (KeyValuePair<string, RawImage> c in new List<KeyValuePair<string, RawImage>>(foregrounds))
            {
                // "all" matches every shown foreground.
                if ((string)args [Constants.ImageIdIndex] == c.Key || (string)args [0] == "all")
                {
                    float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec (args [Constants.RequiredMilliSecondsIndex]);
                    string hidePattern = (string)args [Constants.ShowPatternIndex];
                    switch (hidePattern)
                    {
                        case "fade":
                        default:
                            pending++;
                            HideByFade (c.Key, requiredSeconds, onHidden);
                            break;
                    }
                }
            }
            onHidden();
        }

        void HideByFade(string targetId, float requiredSeconds, Action callback)
        {
            TweenA.Add(foregrounds[targetId].gameObject, requiredSeconds, 0f).From(1f).Then(() =>
            {
                GameObject.Destroy(foregrounds[targetId].gameObject);
                foregrounds.Remove(targetId);
                callback();
            });
        }
    }
}
