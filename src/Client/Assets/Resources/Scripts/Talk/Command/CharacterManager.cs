/*
 * Places, animates, tints and removes character images in the talk scene, keyed by card id string.
 * EnterCharacter and ExitCharacter show the accompanying text through ShowText, then pick a fade
 * or a slide from the pattern argument. CreateInstance builds or reuses an image, takes its x from
 * the first letter of the position string and its draw order from the last digit. Completion is
 * counted: SetCallback raises ProcessingCommandBuffer and stores the callback, each finished
 * animation or early exit calls InvokeCallback, and the stored callback runs when the count falls
 * to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections.Generic;
using Uween;
using FluentExtensions = Uween.FluentSyntax;

namespace Quavibex
{
    /// <summary>
    /// キャラ位置管理クラス
    /// </summary>
    public class CharacterManager : MonoBehaviour
    {
        [SerializeField] UICharacter characterImagePrefab;
        [SerializeField] Material characterMaterialPrefab;
        [SerializeField] GameObject characterManager;
        [SerializeField] TextManager textManager;

        /// <summary>
        /// Characters currently on screen by card id; added when an entry starts, removed when an
        /// exit tween finishes or, in fast mode, at once.
        /// </summary>
        Dictionary<string, UICharacter> characters;
        public Dictionary<string, UICharacter> Characters
        {
            get { return characters; }
        }
        /// <summary>
        /// Card ids drawn 165 units lower; when sliding, their root is sized 2408 by 2170 and their
        /// slide ends are pushed out by half the image size.
        /// </summary>
        List<string> exceptionList;
        /// <summary>
        /// Only the latest tween is kept, so FinishAnimation can skip just that one.
        /// </summary>
        Tween playingAnimation;
        Action commandFinishedEvent;

        private static class Constants
        {
            public const int TargetIndex = 0;
            public const int PatternIndex = 1;
            public const int ExpressionIndex = 2;
            public const int PositionIndex = 3;
            public const int RequiredMilliSecondsIndex = 4;

            /// <summary>
            /// Inner x of -240 or 240 and y of -300 are resting spots; the outer values are the far
            /// start or end points of slides.
            /// </summary>
            public const float OuterLeft = -1000f;
            public const float InnerLeft = -240f;
            public const float InnerRight = 240f;
            public const float OuterRight = 1000f;

            public const float InnerY = -300f;
            public const float OuterTop = 770f;
            public const float OuterBottom = -1230f;
        }

        public CharacterManager()
        {
            this.characters = new Dictionary<string, UICharacter>();
            this.exceptionList = new List<string> { "29000002", "30400000","30500000", "30600000", "50200000" };
        }

        public static long GetCardId(JsonObject args)
        {
            // Returns -1 when the target is a primitive value, such as the string "all", instead
            // of an object carrying card_id.
            JsonObject target = args[Constants.TargetIndex];

            return target.IsPrimitive ? -1 : (long)target["card_id"];
        }

        /// <summary>
        /// Number of SetCallback calls not yet matched by InvokeCallback.
        /// </summary>
        public int ProcessingCommandBuffer { get; private set; }
        /// <summary>
        /// callback.
        /// </summary>
        public void SetCallback(Action commandFinishedEvent)
        {
            // The count rises on every call but only the last callback is kept, so nested calls
            // share one completion.
            this.ProcessingCommandBuffer++;
            this.commandFinishedEvent = commandFinishedEvent;
        }
        
        public void InvokeCallback()
        {
            this.ProcessingCommandBuffer--;
            // Clamping at zero keeps extra InvokeCallback calls from leaving a negative count that
            // would absorb later SetCallback increments.
            this.ProcessingCommandBuffer = this.ProcessingCommandBuffer < 0 ? 0 : this.ProcessingCommandBuffer;
            if( this.ProcessingCommandBuffer == 0 && commandFinishedEvent != null )
            {
                // The field is cleared before the callback runs, so a callback that calls
                // SetCallback again keeps its new callback.
                Action events = commandFinishedEvent;
                commandFinishedEvent = null;
                events();
            }
        }

        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="args"></param>
        /// <param name="text"></param>
        public void ShowText(JsonObject args, string text, Action callback)
        {
            // Counts the text as pending; this manager's InvokeCallback is handed to the text
            // manager so the count can be released from there.
            this.SetCallback(callback);
            textManager.ShowText(args, text, this.InvokeCallback);
            // Only non-empty text from an object target changes tints; a non-null position
            // argument makes DarkenCharacter use the highlight branch even when the speaker is not
            // in characters.
            if (!string.IsNullOrEmpty(text) && !args[Constants.TargetIndex].IsPrimitive)
            {
                JsonObject speakerId = (JsonObject)args[Constants.TargetIndex]["card_id"];
                bool isReserved = args[Constants.PositionIndex] != null;
                DarkenCharacter((string)speakerId, isReserved);
            }
        }

        public void ChangeExpression(JsonObject args)
        {
            JsonObject target = args[Constants.TargetIndex];
            // A missing target, a primitive target or an unknown card id leaves every expression
            // unchanged.
            if (target == null)
            {
                return;
            }
            string expression = (string)args[Constants.ExpressionIndex];

            if (!target.IsPrimitive && characters.ContainsKey((string)target["card_id"]))
            {
                characters[(string)target["card_id"]].ChangePattern(expression);
            }
        }


        void DarkenCharacter(string speakerId, bool isReserved)
        {
            // Example: speaker "100" with "100" and "200" shown leaves "100" white and tints "200"
            // to 0.6 grey. An absent speaker with no position resets everyone to white.
            if (characters.ContainsKey(speakerId) || isReserved)
            {
                foreach (KeyValuePair<string, UICharacter> entry in characters)
                {
                    Color color = (speakerId == entry.Key) ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f);
                    Characters[entry.Key].GetComponent<ColorChanger>().ChangeSubColor(color);
                }
            }
            else // キャラがいない時は、置いてあるキャラが喋っている時
            {
                foreach (KeyValuePair<string, UICharacter> entry in characters)
                {
                    Characters[entry.Key].GetComponent<ColorChanger>().ChangeSubColor(Color.white);
                }
            }
        }


        public void EnterCharacter(JsonObject args, string text, Action callback)
        {
            // This SetCallback and the one inside ShowText raise the count by two. The entry
            // animation or the early return releases one, and the delegate given to the text
            // manager must release the other before callback runs.
            this.SetCallback(callback);
            this.ShowText(args, text, callback);

            string enterPattern = args[Constants.PatternIndex].ToString();
            // Any pattern other than the four directions fades in.
            switch (enterPattern)
            {
                case "left":
                case "right":
                case "top":
                case "bottom":
                    EnterCharacterFromSomewhere(args, text);
                    break;
                case "fade":
                default:
                    EnterCharacterWhileFading(args, text);
                    break;
            }
        }

        /// <summary>
        /// 表示
        /// </summary>
        void EnterCharacterWhileFading(JsonObject args, string text)
        {
            // キャラの読み込みとセット
            string cardId = (string)args[Constants.TargetIndex]["card_id"];
            string expression = (string)args[Constants.ExpressionIndex];
            string position = (string)args[Constants.PositionIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            UICharacter characterImage = CreateInstance(cardId, expression, position);
            // Null means the card id was already shown. CreateInstance has refreshed and
            // repositioned the existing image, no animation runs, and the count is released
            // directly.
            if (characterImage == null)
            {
                InvokeCallback();
                return;
            }
            characters.Add(cardId, characterImage);

            if (exceptionList.Find(i => i == cardId) != null)
            {
                Vector3 cPos = characterImage.transform.localPosition;

                // -465 is InnerY (-300) plus the -165 offset that the slide paths use for these
                // cards.
                characterImage.transform.localPosition = new Vector3(cPos.x, -465, cPos.z);
            }

            // Alpha rises from 0 to 1 with ease-out sine, and completion releases one count.
            playingAnimation = TweenA.Add(characterImage.gameObject, requiredSeconds, 1f).From(0f)
                .EaseOutSine()
                .Then(() => {
                    InvokeCallback();
                });
        }


        /// <summary>
        /// 指定した方向から表示
        /// </summary>
        /// <param name="args"></param>
        void EnterCharacterFromSomewhere(JsonObject args, string text)
        {
            // キャラの読み込みとセット
            string cardId = (string)args[Constants.TargetIndex]["card_id"];
            string enterPattern = (string)args[Constants.PatternIndex];
            string expression = (string)args[Constants.ExpressionIndex];
            string position = (string)args[Constants.PositionIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            UICharacter characterImage = CreateInstance(cardId, expression, position);
            if (characterImage == null)
            {
                InvokeCallback();
                return;
            }
            characters.Add(cardId, characterImage);

            // Example: position "l2" with pattern "right" slides from (1000, -300) to (-240,
            // -300). Pattern "top" with position "r1" slides from (240, 770) to (240, -300). Only
            // first letters matter, and any other position letter ends at x 0.
            float destX = position.Substring(0, 1) == "l" ? Constants.InnerLeft : position.Substring(0, 1) == "r" ? Constants.InnerRight : 0;
            float destY = Constants.InnerY;
            float originX = enterPattern.Substring(0, 1) == "l" ? Constants.OuterLeft : enterPattern.Substring(0, 1) == "r" ? Constants.OuterRight : destX;
            float originY = enterPattern.Substring(0, 1) == "t" ? Constants.OuterTop : enterPattern.Substring(0, 1) == "b" ? Constants.OuterBottom : destY;

            // For listed cards both ends drop by 165, and the origin moves a further half image
            // width or height outward. A left entry with image width W starts at x -1000 - W/2.
            if (exceptionList.Find(i => i == cardId) != null)
            {
                characterImage.GetComponent<RectTransform>().sizeDelta = new Vector2(2408, 2170);
                int charaYOffset = -165;
                originX += enterPattern.Substring(0, 1) == "l" ? characterImage.GetImage().rectTransform.sizeDelta.x * -.5f : enterPattern.Substring(0, 1) == "r" ? characterImage.GetImage().rectTransform.sizeDelta.x * .5f : 0;
                originY += charaYOffset;
                originY += enterPattern.Substring(0, 1) == "t" ? characterImage.GetImage().rectTransform.sizeDelta.y * .5f : enterPattern.Substring(0, 1) == "b" ? characterImage.GetImage().rectTransform.sizeDelta.y * -.5f : 0;
                destY = Constants.InnerY + charaYOffset;
            }

            playingAnimation = TweenXY.Add(characterImage.gameObject, requiredSeconds, new Vector2(destX, destY))
                .From(new Vector2(originX, originY))
                .EaseOutSine()
                .Then(() => {
                    InvokeCallback();
                });
        }


        public void ExitCharacter(JsonObject args, string text, Action callback)
        {
            JsonObject target = args[Constants.TargetIndex];
            string exitPattern = (string)args[Constants.PatternIndex];
            bool isPlayAnimation = false;

            this.SetCallback(callback);
            this.ShowText(args, text, callback);

            // Keys are copied because fast mode removes entries inside this loop.
            List<string> tempKeys = new List<string>(characters.Keys);
            foreach (string key in tempKeys)
            {
                // A target of "all" matches every key; otherwise only the key equal to the
                // target's card_id matches.
                if ((string)target == "all" || (string)target["card_id"] == key)
                {
                    // Fast mode destroys and removes the character at once, with no exit tween.
                    if (TalkView.playMode == TalkPlayMode.Fast)
                    {
                        GameObject.Destroy (characters[key].gameObject);
                        characters.Remove (key);
                        continue;
                    }

                    isPlayAnimation = true;
                    switch (exitPattern)
                    {
                        case "left":
                        case "right":
                        case "top":
                        case "bottom":
                            ExitCharacterToSomewhere(characters[key], args, key);
                            break;
                        case "fade":
                        default:
                            ExitCharacterWhileFading(characters[key], args);
                            break;
                    }
                }
            }

            // Fast mode always waits 0.5 s before releasing one count. Otherwise the wait equals
            // the exit duration, or zero when nothing matched, and runs alongside the tweens
            // rather than after their callbacks.
            if (TalkView.playMode == TalkPlayMode.Fast) {
                Observable.Timer (TimeSpan.FromSeconds (0.5f)).Subscribe (_ => {
                    this.InvokeCallback ();
                });
            }
            else {
                float requiredSeconds = isPlayAnimation ? TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]) : 0.0f;

                Observable.Timer(TimeSpan.FromSeconds(requiredSeconds)).Subscribe (_ => {
                    this.InvokeCallback ();
                });
            }
        }


        /// <summary>
        /// 徐々に消す
        /// </summary>
        /// <param name="characterImage"></param>
        void ExitCharacterWhileFading(UICharacter characterImage, JsonObject args)
        {
            JsonObject target = args[Constants.TargetIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            playingAnimation = TweenA.Add(characterImage.gameObject, requiredSeconds, 0f).From(1f)
                .EaseInCubic()
                .Then(() => {
                    GameObject.Destroy(characterImage.gameObject);
                    if ((string)target == "all")
                    {
                        // The closure has no key, so for "all" the entry is found by comparing
                        // image references.
                        string key = null;
                        foreach (KeyValuePair<string, UICharacter> entry in characters)
                        {
                            if (entry.Value == characterImage) key = entry.Key;
                        }
                        if (key != null) characters.Remove(key);
                    }
                    else
                    {
                        characters.Remove((string)target["card_id"]);
                    }
                });
        }


        /// <summary>
        /// 指定した方向へ消える
        /// </summary>
        void ExitCharacterToSomewhere(UICharacter characterImage, JsonObject args, string cardId)
        {
            JsonObject target = args[Constants.TargetIndex];
            string exitPattern = (string)args[Constants.PatternIndex];
            float requiredSeconds = TalkCommandHelper.ParseMilliSecToSec(args[Constants.RequiredMilliSecondsIndex]);

            // Left and right exits move x outward and leave y at -300; top and bottom exits keep
            // the current x.
            float destX = exitPattern.Substring(0, 1) == "l" ? Constants.OuterLeft : exitPattern.Substring(0, 1) == "r" ? Constants.OuterRight : characterImage.transform.localPosition.x;
            float destY = exitPattern.Substring(0, 1) == "t" ? Constants.OuterTop : exitPattern.Substring(0, 1) == "b" ? Constants.OuterBottom : Constants.InnerY;

            if (exceptionList.Find(i => i == cardId) != null)
            {
                destX += exitPattern.Substring(0, 1) == "l" ? characterImage.GetImage().rectTransform.sizeDelta.x * -.5f : exitPattern.Substring(0, 1) == "r" ? characterImage.GetImage().rectTransform.sizeDelta.x * .5f : 0;
                int charaYOffset = -165;
                destY += charaYOffset;
                destY += exitPattern.Substring(0, 1) == "t" ? characterImage.GetImage().rectTransform.sizeDelta.y * .5f : exitPattern.Substring(0, 1) == "b" ? characterImage.GetImage().rectTransform.sizeDelta.y * -.5f : 0;

            }
            // No From is set, so the slide starts wherever the image is now.
            playingAnimation = TweenXY.Add(characterImage.gameObject, requiredSeconds, new Vector2(destX, destY))
                .EaseInCubic()
                .Then(() => {
                    GameObject.Destroy(characterImage.gameObject);
                    if ((string)target == "all")
                    {
                        // cardId comes from the caller's loop and is needed because an "all"
                        // target carries no card_id.
                        characters.Remove(cardId);
                    }
                    else
                    {
                        characters.Remove((string)target["card_id"]);
                    }
                });
        }


        /// <summary>
        /// キャラImageのインスタンスを生成
        /// </summary>
        /// <returns></returns>
        UICharacter CreateInstance(string cardId, string expression, string position)
        {
            // An existing image for this card id is reused and refreshed; otherwise a new one is
            // instantiated from the prefab.
            UICharacter image = characters.ContainsKey(cardId) ? characters[cardId] : Instantiate(characterImagePrefab) as UICharacter;
            if (image)
            {
                // int.Parse throws when the card id is not an integer string.
                image.ShowCharacterSync(int.Parse(cardId), expression);
                image.transform.SetParent(characterManager.transform, false);
                image.transform.localPosition = new Vector3(GetPositionX(image, position), Constants.InnerY, 0f);

                // childのindexを調整

                if (GetPositionZ(position, characterManager.transform.childCount) == 0)
                {
                    image.transform.SetAsFirstSibling();
                }
                else if (GetPositionZ(position, characterManager.transform.childCount) == 2)
                {
                    image.transform.SetAsLastSibling();
                }
                else
                {
                    image.transform.SetSiblingIndex(GetPositionZ(position, characterManager.transform.childCount));
                }
            }
            // Returning null for a reused image tells callers not to add it again or animate it.
            return characters.ContainsKey(cardId) ? null : image;
        }


        /// <summary>
        /// 座標の取得
        /// </summary>
        /// <returns>左なら-x/右ならx/その他は0</returns>
        public float GetPositionX(UICharacter chara, string position)
        {
            // Substring throws on an empty position; "l" gives -240, "r" gives 240, and anything
            // else centers at 0.
            switch (position.Substring(0, 1))
            {
                case "l":
                    return Constants.InnerLeft;

                case "r":
                    return Constants.InnerRight;

                default:
                    return 0f;
            }
        }


        /// <summary>
        /// 座標の取得
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public int GetPositionZ(string position, int childCount)
        {
            // A final digit from 1 to 5 maps to index 0 to 4, capped at childCount - 1 and floored
            // at 0; any other ending gives 0.
            switch (position.Substring(position.Length - 1, 1))
            {
                case "1":
                    return Math.Max(Math.Min(0, childCount - 1), 0);

                case "2":
                    return Math.Max(Math.Min(1, childCount - 1), 0);

                case "3":
                    return Math.Max(Math.Min(2, childCount - 1), 0);

                case "4":
                    return Math.Max(Math.Min(3, childCount - 1), 0);

                case "5":
                    return Math.Max(Math.Min(4, childCount - 1), 0);

                default:
                    return 0;
            }
        }


        public void FinishAnimation(Action callback)
        {
            // Replaces the pending callback and asks the text manager to finish its stream with
            // InvokeCallback; only the latest tween is skipped.
            commandFinishedEvent = callback;
            textManager.FinishStream(this.InvokeCallback);
            if (playingAnimation != null)
            {
                playingAnimation.Skip();
                playingAnimation = null;
            }
        }
    }
}
