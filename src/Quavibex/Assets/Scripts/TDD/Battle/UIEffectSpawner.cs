/*
 * Plays full-screen battle announcements as UI children of this singleton: battle start, round
 * number, win, lose, skill names, special skills and knockouts. Each routine builds its pieces
 * with SpawnEffect, which loads an animation from under BaseDir, or with GetImage, which loads a
 * sprite. It groups them under transparent full-screen layers from GetBackground and
 * GetForeground. Timed Uween tweens or coroutine waits then destroy those layers, and every child
 * goes with them. The start, round, win and lose effects also enable the battle camera blur, and
 * all of them except win turn it off again during cleanup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex.Battle
{
    public class UIEffectSpawner : SingletonComponent<UIEffectSpawner>
    {
        public class Constants
        {
            /// <summary>
            /// Prefix joined to every path given to SpawnEffect, so callers pass only the part
            /// beneath it.
            /// </summary>
            public const string BaseDir = "BattleImages/Lwf";

            /// <summary>
            /// One frame at 30 frames per second. The skill-name timings are frame counts times
            /// this value, so 7 frames is 7/30 s, about 0.233 s.
            /// </summary>
            public const float DurationValue = 1f / 30;
            /// <summary>
            /// Seconds SpawnSpecialSkillEffect waits before destroying its background and
            /// foreground layers.
            /// </summary>
            public const float SpecialSkillEffectTime = 2.5f;
            /// <summary>
            /// Seconds the KO coroutine waits before it tears down its layers and calls its
            /// callback.
            /// </summary>
            public const float KOEffectTime = 3.1333334f;
            public const float RoundEffectTime  = 2f;
        }

        [SerializeField] private BattleEffect effectPrefab;

        /// <summary>
        /// Cloned once per KO effect, and the knocked-out character image is placed inside the
        /// clone.
        /// </summary>
        [SerializeField] private Image koMask;

        /// <summary>
        /// Creates an effect, loads its animation file, attaches the linkage and blend mode, and
        /// parents it under this object. The shared entry point for every animated piece in this
        /// class.
        /// </summary>
        public BattleEffect SpawnEffect(string path, string linkageName, string blendMode = "normal")
        {
            var effect = Instantiate(effectPrefab);
            effect.UseUIVertexRenderer();
            // When loading fails, the fresh instance is destroyed before returning null, so no
            // empty object is left in the hierarchy.
            if (!effect.Load(PathHelper.Combine(Constants.BaseDir, path), string.Empty, null))
            {
                Destroy(effect.gameObject);
                return null;
            }
            effect.Attach(linkageName, blendMode);
            // worldPositionStays false keeps the prefab's local position and scale relative to
            // this object.
            effect.transform.SetParent(transform, false);
            return effect;
        }

        public void SpawnBattleStartEffect()
        {
            SoundService.Instance.PlaySe("_10550001", SoundService.AudioSourceChannel.COMMON);
            BattleCamera.Instance.EnableBlur();
            var effect = SpawnEffect("battle_start/battle_start", "start");

            // TweenNull serves as a 2 s timer bound to the effect object, and its callback ends
            // the blur and removes the effect.
            TweenNull.Add(effect.gameObject, 2f).Then(() =>
            {
                BattleCamera.Instance.DisableBlur();
                Destroy(effect.gameObject);
            });
        }
        public void SpawnBattleRoundEffect(int round)
        {
            SoundService.Instance.PlaySe("_10600001", SoundService.AudioSourceChannel.COMMON);
            // Runs as a coroutine because the digit images are revealed one after another with
            // waits in between.
            StartCoroutine(InnerSpawnBattleRoundEffect(round));
        }

        /// <summary>
        /// Builds the round banner from a base effect plus per-digit sprites on a foreground layer,
        /// holds it for 1 s, then fades and removes it. Must be run through StartCoroutine.
        /// </summary>
        public IEnumerator InnerSpawnBattleRoundEffect(int round)
        {
            BattleCamera.Instance.EnableBlur();

            var roundBaseEffect = SpawnEffect("round_start/round_start", "round_start_mc");
            roundBaseEffect.transform.localPosition = new Vector2(-512f, 288f);

            var foreground = GetForeground();
            // Rounds above 99 show four fixed text images instead of the round's digits, and no
            // round_start_text_mc effect is added.
            if (round > 99)
            {

                // (過去戦のエラーを防止するため、曖昧に3桁までの向こうへの対応にしておきます）
                // 100
                yield return SpawnScaleImage(foreground.transform, new Vector2(-159f, 10f), ImageHelper.GetRoundTextImage(1));
                yield return SpawnScaleImage(foreground.transform, new Vector2(-45f, 24f) , ImageHelper.GetRoundTextImage(2));
                yield return SpawnScaleImage(foreground.transform, new Vector2(70f, 4f)   , ImageHelper.GetRoundTextImage(3));
                yield return SpawnScaleImage(foreground.transform, new Vector2(204f, 10f) , ImageHelper.GetRoundTextImage(4));
            }
            else
            {
                // テキストの周りのNumber
                var roundTextPosition = new Vector2(0f, 288f);
                // Rounds up to 10 draw one number image for round % 10. Round 7 draws 7, round 10
                // draws 0, and the text sits at x -512.
                if (round <= 10)
                {
                    roundTextPosition.x = -512f;
                    // 1-10
                    yield return SpawnScaleImage(foreground.transform, new Vector2(-117f, 19f), ImageHelper.GetRoundNumberImage(round % 10));
                }
                else if (round % 10 == 0 || round < 20)
                {
                    // Exact tens and 11-19 draw two digits. Round 15 gives round10 = 0 and draws 0
                    // then 5, while round 30 draws 3 then 0. The text shifts to x -462.
                    roundTextPosition.x = -462f;
                    // 10
                    // 11-19
                    var round10 = round < 20 ? 0 : round / 10;
                    yield return SpawnScaleImage(foreground.transform, new Vector2(-182f, 19f), ImageHelper.GetRoundNumberImage(round10));
                    yield return SpawnScaleImage(foreground.transform, new Vector2(-67f, 19f) , ImageHelper.GetRoundNumberImage(round % 10));
                }
                else
                {
                    // Rounds 21-99 that are not multiples of ten draw the tens digit, number image
                    // 11, then the units, so round 25 draws 2, 11, 5. The text shifts to x -382.
                    roundTextPosition.x = -382f;
                    // 20-
                    yield return SpawnScaleImage(foreground.transform, new Vector2(-187f, 19f), ImageHelper.GetRoundNumberImage(round / 10));
                    yield return SpawnScaleImage(foreground.transform, new Vector2(-81f, 15f), ImageHelper.GetRoundNumberImage(11));
                    yield return SpawnScaleImage(foreground.transform, new Vector2(12f, 19f), ImageHelper.GetRoundNumberImage(round % 10));
                }
                // Textの取得
                var roundTextEffect = SpawnEffect("round_start/round_start", "round_start_text_mc");
                // Parenting to foreground lets the final fade and destroy take this effect too.
                // Making it the first sibling draws it behind the digits.
                roundTextEffect.transform.SetParent(foreground.transform);
                roundTextEffect.transform.SetAsFirstSibling();
                roundTextEffect.transform.localPosition = roundTextPosition;
            }
            yield return new WaitForSeconds(1f);

            // Tweens the foreground's alpha to 0 over 0.2 s, then ends the blur and destroys the
            // base effect and the foreground along with all digits and text.
            Uween.TweenA.Add(foreground.gameObject, 0.2f, 0).Then(() =>
            {
                BattleCamera.Instance.DisableBlur();
				Destroy(roundBaseEffect.gameObject);
                Destroy(foreground.gameObject);
            });
        }

        /// <summary>
        /// Adds one sprite under parent and pops it from scale 2 down to 1 in 0.08 s. The matching
        /// wait makes the caller's successive yields reveal images in sequence.
        /// </summary>
        IEnumerator SpawnScaleImage(Transform parent, Vector2 position, string path)
        {
            var image = GetImage(parent, path);
            image.transform.localPosition = position;
            // First sibling means each later image is drawn beneath the earlier ones.
            image.transform.SetAsFirstSibling();
            Uween.TweenSXY.Add(image.gameObject, 0.08f, 1).From(2f);
            yield return new WaitForSeconds(0.08f);
        }

        /// <summary>
        /// Leaves the blur on and schedules no destruction, so the caller owns the returned effect
        /// and the blur reset.
        /// </summary>
        public BattleEffect SpawnWinEffect()
        {
            SoundService.Instance.PlaySe("_10640001", SoundService.AudioSourceChannel.COMMON);
            BattleCamera.Instance.EnableBlur();
            return SpawnEffect("win/win", "_mcmain_win_anime");
        }

        public void SpawnLoseEffect()
        {
            SoundService.Instance.PlaySe("_10650001", SoundService.AudioSourceChannel.COMMON);
            BattleCamera.Instance.EnableBlur();
            var effect = SpawnEffect("lose/lose", "win_anime");
            TweenNull.Add(effect.gameObject, 2f).Then(() =>
            {
                BattleCamera.Instance.DisableBlur();
                Destroy(effect.gameObject);
            });
        }

        /// <summary>
        /// Shows a skill-name band with a sliding name sprite. isLeft selects enemy_skill at the
        /// top right, and otherwise player_skill at the bottom left.
        /// </summary>
        public void SpawnActiveSkillNameEffect(long skillId, bool isLeft)
        {
            var linkageName = isLeft ? "enemy_skill" : "player_skill";
            var position    = isLeft ? new Vector2(512f, 288f) : new Vector2(-512f, -288f);
            // The sign flips every Y offset below, so both sides move toward the centre.
            var baseDir     = isLeft ? 1 : -1;
            var effect      = SpawnEffect("skill_obi/skill_obi", linkageName);
            effect.transform.localPosition = position;

            const    int BaseX            = 492;
            const    int BaseY            = 538;
            var      x                    = BaseX * baseDir;
            var      y                    = BaseY * baseDir;
            // For isLeft, y = 538, baseY0 = 127, baseY2 = 120 and baseY4 = 70. Otherwise x = -492
            // and all four values are negated.
            var      baseY0               = y - 411 * baseDir;
            var      baseY2               = y - 418 * baseDir;
            var      baseY4               = y - 468 * baseDir;
            const    float first          = 7f;
            const    float second         = 28f;

            var textImage = new GameObject().AddComponent<Image>();
            textImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetActiveSkillNameImage(skillId, isLeft));
            textImage.transform.SetParent(transform, false);
            textImage.transform.transform.localPosition = new Vector2(x, y);
            textImage.SetNativeSize();
            // Falls from y to baseY0 in 7 frames, then drifts to baseY2 over 28 frames.
            TweenY.Add(textImage.gameObject, first * Constants.DurationValue, baseY0).From(y).Then(() =>
            {
                TweenY.Add(textImage.gameObject, second * Constants.DurationValue, baseY2).From(baseY0).Then(() =>
                {
                    // The 1-frame fade and the 5-frame move to baseY4 start together. Only the
                    // move's completion destroys the band and the sprite, about 40/30 s after the
                    // start.
                    TweenA.Add(textImage.gameObject, Constants.DurationValue, 0).From(1);
                    TweenY.Add(textImage.gameObject, 5 * Constants.DurationValue, baseY4).From(baseY2).Then(() =>
                    {
                        Destroy(effect.gameObject);
                        Destroy(textImage.gameObject);
                    });
                });
            });
        }

        /// <summary>
        /// Returned to the caller to iterate. It plays the voice and sound, builds the brush, spark
        /// and character layers, waits SpecialSkillEffectTime, then removes everything.
        /// </summary>
        public IEnumerator SpawnSpecialSkillEffect(long cardId, long skillId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);

            var battleResource = BattleEngine.Instance.Resources;
            battleResource.LoadAndPlayVoice(cardId, BattleRules.GetSpecialSkillVoice(skillId));
            SoundService.Instance.PlaySe("_10700001", SoundService.AudioSourceChannel.COMMON);

            var background = GetBackground();
            var foreground = GetForeground();

            // The second decimal digit of skillId picks the animation folder, so 2345 gives
            // special_skill3. An id with fewer than two digits makes Substring throw.
            var skillType = skillId.ToString().Substring(1, 1);
            var path = $"special_skill{skillType}/special_skill{skillType}";
            var skillEffect = SpawnEffect(path, "speciall_skill_fude", "add");
            skillEffect.transform.SetParent(background.transform);

            // The 0.6 s delay is bound to this object, so the spark and white flash appear after
            // the brush stroke. They are parented to background and are destroyed with it.
            TweenNull.Add(this.gameObject, 0.6f).Then(() =>
            {
                var effect = SpawnEffect(path, "speciall_skill_effect_spark_anime", "add");
                effect.transform.SetParent(background.transform);
                var white = SpawnEffect("special_skill_main/special_skill_main", "speciall_skill_effect_thunder_white", "add");
                white.transform.SetParent(background.transform);
            });

            var fudeEffect = SpawnEffect("special_skill_main/special_skill_main", "speciall_skill_effect_fude_anime");
            fudeEffect.transform.SetParent(foreground.transform);

            var charaImage = GetImage(foreground.transform, ImageHelper.GetCharacterSpecial(cardId));
            // Slides the character in from x -1064 to 251.9 over 10 frames after a 4-frame delay,
            // then drifts on to 272 over 45 frames.
            TweenX.Add(charaImage.gameObject, 10f/30f, 251.9f).From(-1064f).Delay(4f/30f).Then(() =>
            {
                TweenX.Add(charaImage.gameObject, 45f/30, 272).From(251.9f);
            });

            var textImage = GetImage(foreground.transform, ImageHelper.GetSpecialSkillNameLPath(skillId));
            textImage.transform.localPosition = new Vector2(-179f, 30);
            // The skill name shrinks from 4.44× to normal size in 6 frames.
            TweenSXY.Add(textImage.gameObject, 6f/30, 1f).From(4.44f);

            yield return new WaitForSeconds(Constants.SpecialSkillEffectTime);

            // Destroying the two layers also removes every effect and image parented beneath them.
            Destroy(background.gameObject);
            Destroy(foreground.gameObject);
        }

        public void SpawnKOEffect(long cardId, System.Action callback)
        {
            StartCoroutine(InnerSpawnKOEffect(cardId, callback));
        }

        /// <summary>
        /// Stacks background, mask and foreground under this object in creation order. It fills
        /// them with knockout effects, waits KOEffectTime, destroys all three and only then calls
        /// callback, which must not be null.
        /// </summary>
        IEnumerator InnerSpawnKOEffect(long cardId, System.Action callback)
        {
            var background = GetBackground();
            // Created between background and foreground, so the mask and its character sit between
            // the dimmed backdrop and the foreground effects.
            var mask = Instantiate(koMask);
            mask.transform.SetParent(transform, false);
            var foreground = GetForeground();

            var charaImage = GetImage(mask.transform, ImageHelper.GetCharacterKoPath(cardId));
            // After a 15-frame delay, the character slides from x -1064 to 251.9 with ease-out and
            // fades in from alpha 0, both over 16 frames.
            TweenX.Add(charaImage.gameObject, 16f/30f, 251.9f).From(-1064f).Delay(15f/30f).EaseOutCirc();
            TweenA.Add(charaImage.gameObject, 16f/30f, 1).From(0).Delay(15f/30f);
            charaImage.transform.SetParent(mask.transform, false);
            charaImage.SetNativeSize();

            var bgEffect = SpawnEffect("kockout/kockout", "knockedout_bg_mc");
            bgEffect.transform.SetParent(background.transform);

            var knockedoutBlur1Effect = SpawnEffect("kockout/kockout",  "knockedout_blur1_mc");
            knockedoutBlur1Effect.transform.SetParent(foreground.transform);
            var knockedoutBlur2Effect = SpawnEffect("kockout/kockout",  "knockedout_blur2_mc");
            knockedoutBlur2Effect.transform.SetParent(foreground.transform);
            var line1Effect = SpawnEffect("kockout/kockout",            "knockedout_line1_mc");
            line1Effect.transform.SetParent(foreground.transform);
            var line2Effect = SpawnEffect("kockout/kockout",            "knockedout_line2_mc");
            line2Effect.transform.SetParent(foreground.transform);
            var effect1Effect = SpawnEffect("kockout/kockout", "knockedout_effect1_mc");
            effect1Effect.transform.SetParent(foreground.transform);
            var effect2Effect = SpawnEffect("kockout/kockout", "knockedout_effect2_mc");
            effect2Effect.transform.SetParent(foreground.transform);
            var textEffect = SpawnEffect("kockout/kockout", "knockedout_text_mc");
            textEffect.transform.SetParent(foreground.transform);

            yield return new WaitForSeconds(Constants.KOEffectTime);

            Destroy(background.gameObject);
            Destroy(mask.gameObject);
            Destroy(foreground.gameObject);

            callback();
        }

        /// <summary>
        /// Full-screen layer that starts as transparent black and reaches 0.6 alpha in 0.1 s,
        /// dimming the battle behind the effects.
        /// </summary>
        Image GetBackground()
        {
            var image = new GameObject().AddComponent<Image>();
            image.transform.SetParent(transform, false);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            image.color = Color.clear;
            TweenA.Add(image.gameObject, 0.1f, 0.6f);
            return image;
        }

        /// <summary>
        /// Same full-screen layer as the background but left fully transparent. It serves only as a
        /// container whose destruction clears its children.
        /// </summary>
        Image GetForeground()
        {
            var image = new GameObject().AddComponent<Image>();
            image.transform.SetParent(transform, false);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            image.color = Color.clear;
            return image;
        }

        /// <summary>
        /// Loads a sprite by asset path, parents it without changing its local layout, and sizes it
        /// to the sprite's native size.
        /// </summary>
        Image GetImage(Transform parent, string path)
        {
            var image = new GameObject().AddComponent<Image>();
            image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(path);
            image.transform.SetParent(parent, false);
            image.SetNativeSize();
            return image;
        }
    }
}
