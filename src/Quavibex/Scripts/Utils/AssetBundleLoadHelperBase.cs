/*
 * Loads a list of asset bundles or index files and reports progress. A subclass builds a list of
 * LoadInfo entries and passes it to the protected LoadWait(List). That method resets the counters,
 * adds one LoadWait(LoadInfo) per entry to a CoroutineUnifier and waits for all of them. Each
 * finished entry calls UpdateProgress, which raises ProgressLoadEvent with the finished fraction,
 * or CompleteLoadEvent once the count reaches the total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
    public class AssetBundleLoadHelperBase
    {
        /// <summary>
        /// One load request. It holds the asset name, the cache level, whether to force the load,
        /// and whether the asset is an index fetched through GetIndex instead of a bundle.
        /// </summary>
        protected class LoadInfo
        {
            public readonly string assetName;
            public readonly bool force;
            public readonly BundleCacheLevel level;
            public readonly bool isIndex;

            public LoadInfo(string assetName, BundleCacheLevel level = default(BundleCacheLevel), bool force = true, bool isIndex = false)
            {
                this.assetName = assetName;
                this.level = level;
                this.force = force;
                this.isIndex = isIndex;
            }
        }

        // 進捗更新
        public event System.Action<float> ProgressLoadEvent = (_) => {};

        // 進捗が100%になった時に発火する
        public event System.Action CompleteLoadEvent = () => {};

        /// <summary>
        /// Shared by every entry of one LoadWait(List) run. Starting another run resets both
        /// counters.
        /// </summary>
        private float loadCount;
        private int max;

        public AssetBundleLoadHelperBase()
            : base()
        {
        }

        public virtual IEnumerator LoadWait()
        {
            yield break;
        }

        protected IEnumerator LoadWait(List<LoadInfo> infos)
        {
            max = infos.Count;
            loadCount = 0;

            using (var unifier = new CoroutineUnifier(AssetBundleService.Instance))
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    unifier.Add(LoadWait(infos[i]));
                }
                yield return unifier.Wait();
            }
        }

        public IEnumerator LoadWait(string assetPath, BundleCacheLevel level, bool force)
        {
            yield return AssetBundleService.Instance.LoadAssetBundleAsync(assetPath, null, level, force);
        }

        protected IEnumerator LoadWait(LoadInfo info)
        {
            var assetService = AssetBundleService.Instance;

            if (info.isIndex)
            {
                yield return assetService.GetIndex(info.assetName);
            }
            else
            {
                yield return assetService.LoadAssetBundleAsync(info.assetName, null, info.level, info.force);
                // もしログインアセット群だったら
                if ((int)info.level < 100)
                {
                    // ゲーム本体のアセットは捨てる
                    assetService.Unload(BundleCacheLevel.MIN, string.Empty, false);
                }
            }

            // Runs once per entry, whether it was an index or a bundle, so the count reaches max
            // only after all entries are done.
            UpdateProgress();
        }

        protected void UpdateProgress()
        {
            loadCount++;

            // Example: with 4 entries, the first three calls report 0.25, 0.5 and 0.75, and the
            // fourth raises CompleteLoadEvent instead of reporting 1.
            if (loadCount < max)
            {
                ProgressLoadEvent(loadCount / (float)max);
            }
            else
            {
                CompleteLoadEvent();
            }
        }
    }
}
