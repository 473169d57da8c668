/*
 * Tints scene elements through their ColorChanger components and reports completion after the tint
 * duration. ChangeColor routes by the target string to every shown background, foreground and
 * character, or to one background, foreground or character. It then starts a timer of the same
 * length. ResetColor reuses it with the color forced to white.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

using System;

namespace Quavibex
{
    public class ColorManager : MonoBehaviour
    {
        [SerializeField] CharacterManager characterManager;

        private static class Constants
        {
            public const int TargetIndex = 0;
            public const int ColorIndex = 1;
            public const int RequiredMilliSecondsIndex = 4;
        }

        public ColorManager()
        {

        }

        public void ChangeColor(JsonObject args, Action callback)
        {
            string target = (string)args[Constants.TargetIndex];
            string color = (string)args[Constants.ColorIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            // "all" tints every entry in the background, foreground and character maps.
            if (target == "all")
            {
                foreach (KeyValuePair<string, Image> c in ShowBackground.Backgrounds)
                {
                    c.Value.GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                }

                foreach (KeyValuePair<string, RawImage> f in ShowForeground.Foregrounds)
                {
                    f.Value.GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                }

                foreach (KeyValuePair<string, UICharacter> chara in characterManager.Characters)
                {
                    chara.Value.GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                }
            }
            else if (target == "background")
            {
                // This branch looks up only the background stored under the literal key
                // "background".
                if (ShowBackground.Backgrounds.ContainsKey(target))
                {
                    ShowBackground.Backgrounds[target].GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                }
            }
            else
            {
                // Ids starting with "fore" are foreground keys and anything else is a character
                // card id; a missing key tints nothing.
                if (target.StartsWith("fore", StringComparison.Ordinal))
                {
                    if (ShowForeground.Foregrounds.ContainsKey(target))
                    {
                        ShowForeground.Foregrounds[target].GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                    }
                }
                else
                {
                    if (characterManager.Characters.ContainsKey(target))
                    {
                        characterManager.Characters[target].GetComponent<ColorChanger>().ChangeColor(color, requiredSeconds);
                    }
                }
            }

            // The callback fires after requiredSeconds whether or not anything matched.
            Observable
                .Timer(TimeSpan.FromSeconds(requiredSeconds))
                .Subscribe(_ => { callback(); });
        }

        public void ResetColor(JsonObject args, Action callback)
        {
            // Overwrites slot 1 of the caller's args, so that object keeps "white" after the call.
            args[1] = new JsonObject("white");
            ChangeColor(args, callback);
        }
    }
}
