/*
 * Loads sprite sheets for a card's body and its equipment layers, then drives one UVAnimatorBase
 * on this object plus one cloned animator per layer. Play starts InnerPlay as a coroutine, which
 * first shows a still "pause" pose and then, unless the general config reports SP, loads the
 * requested motion and sets up the same animators again with it. LoadSprites must finish before
 * SetAnimators, because SetAnimator reads the sheets back from SpriteSheetService by directory,
 * motion and layer suffix. Layer animators are kept in the animators list and reused across calls
 * by name.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Quavibex.Battle;
using Quavibex.Models;

namespace Quavibex.Development
{
    public class UVAnimationTester : MonoBehaviour
    {
        UVAnimatorBase uvAnimator;
        public UVAnimatorBase UVAnimator
        {
            // Caches the GetComponent result; as long as no UVAnimatorBase is found, every access
            // searches again.
            get { return uvAnimator == null ? uvAnimator = GetComponent<UVAnimatorBase>() : uvAnimator; }
        }

        /// <summary>
        /// Only ever set to true, when InnerPlay finishes either path; CheckLoad returns it.
        /// </summary>
        bool bLoad;
        /// <summary>
        /// Holds the layer animators created by GetAnimator, found again by their GameObject name,
        /// which is the layer suffix.
        /// </summary>
        List<UVAnimatorBase> animators = new List<UVAnimatorBase>();

        public bool CheckLoad()
        {
            return bLoad;
        }

        /// <summary>
        /// A side of 0 selects "right" and any other value selects "left"; a null or empty motion
        /// falls back to "idle". Returns at once, since loading runs in the coroutine.
        /// </summary>
        public void Play(long cardId, long jobRank, long jobType, long gender, string weaponImageId, int side = 0, string motionName = "idle", int startFrame = 0, int frames = 30, bool debug = false)
        {
            string sideString = side == 0 ? "right" : "left";
            motionName = string.IsNullOrEmpty(motionName) ? "idle" : motionName;

            StartCoroutine(InnerPlay(cardId, jobRank, jobType, gender, weaponImageId, sideString, motionName, startFrame, frames, debug));
        }

        public void Play(Models.Card card, int side, string motionName = "idle", int startFrame = 0, int frames = 30)
        {
            Play(card.cardId, card.jobRank, card.jobType, card.gender, card.weaponImageId, side, motionName, startFrame, frames);
        }

        /// <summary>
        /// Arguments pass by position: rarity arrives as jobRank, weaponRarity as jobType,
        /// weaponProficiency as weaponImageId, weaponCcMode as side, beforeFrames as startFrame and
        /// afterFrames as frames. Debug is set, so sheets load through LoadSpriteSheetWWW.
        /// </summary>
        public void DebugPlay(long cardId, long rarity, long weaponRarity, long gender, string weaponProficiency, int weaponCcMode, string animationName, int beforeFrames, int afterFrames)
        {
            Play(cardId, rarity, weaponRarity, gender, weaponProficiency, weaponCcMode, animationName, beforeFrames, afterFrames, true);
        }

        IEnumerator InnerPlay(long cardId, long jobRank, long jobType, long gender, string weaponImageId, string side, string motionName, int offsetFrame, int frames, bool debug = false)
        {
            // Keeps the first three characters of the converted id's text, so 1234567 gives jobId
            // 123; a value shorter than three characters makes Substring throw.
            long jobId = long.Parse(CardHelper.ConvertGeneration1Image3dMotion(cardId).ToString().Substring(0, 3));

            ResetAnimators();
           
            // The first pass loads the "pause" motion from the "StillUnitImages/" base path and
            // plays it with loop 0.
            yield return LoadSprites(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, "pause", debug, "StillUnitImages/");
            SetAnimators(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, "pause", offsetFrame, frames);
            PlayAnimators(0, 0);
            // On SP the still pose is final: it is shown white, marked loaded, and no motion sheet
            // is fetched.
            if (ConfigService.Instance.General.IsSP())
            {
                SetAnimatorsColor(Color.white);
                bLoad = true;
                yield break;
            }

            // In every other case the still pose stays grey while the requested motion loads.
            SetAnimatorsColor(Color.gray);

            yield return LoadSprites(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, motionName, debug);
            // The same animators are reset and set up again with the motion sheets, then played
            // with loop 1. offsetFrame reaches only the layer order lookup; Play always gets
            // offset 0.
            ResetAnimators();
            SetAnimators(cardId, jobId, jobRank, jobType, gender, weaponImageId, side, motionName, offsetFrame, frames);

            PlayAnimators(1, 0);

            SetAnimatorsColor(Color.white);

            bLoad = true;
        }

        /// <summary>
        /// Loads the body sheet with an empty suffix, then one sheet per default layer with the
        /// layer name as suffix, one after another. SetAnimators looks the sheets up with the same
        /// suffixes.
        /// </summary>
        IEnumerator LoadSprites(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string sideText, string motionName, bool debug = false, string basePath = "")
        {
            // スプライトシートファイル読み込み
            // 本体
            var dir = MotionHelper.GetDir(cardId, jobRank, jobType, sideText);
            yield return LoadSpriteSheet(dir, motionName, string.Empty, debug, basePath);

            var defaultLayers = MotionHelper.GetDefaultLayers(cardId, jobId, jobRank, jobType, gender, sideText);
            for(int i = 0; i < defaultLayers.Count; i++)
            {
                var defaultLayer = defaultLayers[i];
                var weaponDir = MotionHelper.GetWeaponDir(cardId, jobId, jobRank, jobType, gender, weaponImageId, sideText, defaultLayer.layer);
                yield return LoadSpriteSheet(weaponDir, motionName, defaultLayer.layer, debug, basePath);
            }
        }

        void SetAnimators(long cardId, long jobId, long jobRank, long jobType, long gender, string weaponImageId, string sideText, string motionName, int offsetFrame, int frames)
        {
            // 親
            var dir = MotionHelper.GetDir(cardId, jobRank, jobType, sideText);
            SetAnimator(UVAnimator, dir, motionName, frames);

            // 親のUVAnimatorを設定する
            int defaultOrder = MotionHelper.GetOrder(-transform.position.z);
            UVAnimator.SetOrders(defaultOrder);

            // レイヤー調整
            var defaultLayers = MotionHelper.GetDefaultLayers(cardId, jobId, jobRank, jobType, gender, sideText);       // アニメのデフォルトレイヤー
            // The current motion's layers are passed to each layer animator so that its ordering
            // can differ from the default layer list.
            var currentLayers = MotionHelper.GetLayers(cardId, jobId, jobRank, jobType, gender, sideText, motionName);  // 現在のアニメのレイヤー

            // 子UVAnimatorを取得／生成し、設定する
            for (int l = 0; l < defaultLayers.Count; l++)
            {
                var defaultLayer = defaultLayers[l];
                var weaponDir = MotionHelper.GetWeaponDir(cardId, jobId, jobRank, jobType, gender, weaponImageId, sideText, defaultLayer.layer);
                var subUVAnimator = GetAnimator(defaultLayer.layer);
                SetSubAnimator(subUVAnimator, weaponDir, motionName, frames, defaultLayer.layer, currentLayers, defaultLayer, sideText, offsetFrame);
            }
        }

        void SetAnimator(UVAnimatorBase animator, string dir, string motionName, int frames, string suffix = "")
        {
            var spriteSheet = SingletonComponent<SpriteSheetService>.Instance.GetSpriteSheet(dir, motionName, suffix);
            // A missing sheet or texture leaves the animator as it was.
            if (spriteSheet == null || spriteSheet.texture == null) return;

            animator.SetTexture(spriteSheet.texture, frames);
            animator.SetSpritesJson(spriteSheet.json, frames);
        }

        void SetSubAnimator(UVAnimatorBase animator, string dir, string motionName, int frames, string suffix, List<JobEquipmentLayer> layers, JobEquipmentLayer defaultLayer, string side, int offsetFrame)
        {
            SetAnimator(animator, dir, motionName, frames, suffix);

            // レイヤー調整
            // 本体に対して
            int defaultOrder = MotionHelper.GetOrder(-transform.position.z);

            // デフォルトの武器レイヤーに対して、本体との相対位置を指定する
            int layerOrder = MotionHelper.GetOrder(defaultLayer, side);

            // 現在の武器レイヤーに対して、デフォルトの武器レイヤーの相対位置を指定する
            Dictionary<int, int> layerOrders = MotionHelper.GetLayerOrders(layers, defaultLayer.layer, side, offsetFrame);

            // Passes the body's base order from the z position, this layer's order relative to the
            // body, and the per-motion orders from GetLayerOrders.
            animator.SetOrders(defaultOrder, layerOrder, layerOrders);
        }

        IEnumerator LoadSpriteSheet(string dir, string action, string suffix, bool debug, string basePath = "")
        {
            // The WWW path takes no basePath, so debug loads ignore it.
            if (debug)
            {
                yield return SingletonComponent<SpriteSheetService>.Instance.LoadSpriteSheetWWW(dir, action, suffix);
            }
            else
            {
                yield return SingletonComponent<SpriteSheetService>.Instance.LoadSpriteSheet(dir, action, suffix, basePath);
            }
        }

        UVAnimatorBase GetAnimator(string suffix)
        {
            // The first request for a suffix clones the parent UVAnimator's GameObject and names
            // it after the suffix. The clone goes under this object's parent without keeping its
            // world position, and stays hidden at alpha 0 until PlayAnimators shows it.
            var animator = animators.Find(i => i.name == suffix);
            if (animator == null)
            {
                animator = Instantiate(UVAnimator);
                animator.name = suffix;
                animator.transform.SetParent(transform.parent, false);

                animator.alpha = 0f;

                animators.Add(animator);
            }
            return animator;
        }

        void PlayAnimators(int loop, int offsetFrame)
        {
            // When the parent animator is not Valid, none of the layer animators are played
            // either.
            if (!UVAnimator.Valid) return;    // Validが無ければ、アニメーションの存在がない
            UVAnimator.Play(loop, offsetFrame);
            UVAnimator.alpha = 1f;

            for (int l = 0; l < animators.Count; l++)
            {
                // A layer animator that is not Valid keeps its current alpha, so a newly created
                // one stays hidden.
                if (!animators[l].Valid) continue;
                animators[l].Play(loop, offsetFrame);
                animators[l].alpha = 1f;
            }
        }

        void ResetAnimators()
        {
            var animators = GetComponentsInChildren<UVAnimatorBase>();
            for (int i = 0; i < animators.Length; i++)
            {
                animators[i].Reset();
            }
        }

        public void SetAnimatorsColor(Color color)
        {
            UVAnimator.color = color;
            for (int c = 0; c < animators.Count; c++)
            {
                animators[c].color = color;
            }
        }

        public void SetAnimatorsTint(Color tint)
        {
            UVAnimator.tint = tint;
            for (int c = 0; c < animators.Count; c++)
            {
                animators[c].tint = tint;
            }
        }
    }
}
