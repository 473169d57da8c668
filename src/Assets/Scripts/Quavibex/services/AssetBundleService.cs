/*
 * Loads asset bundles, and the assets inside them, on demand. It keeps one AssetBundleLoader per
 * bundle name in assetList, so repeated or concurrent requests for a bundle share one download.
 * GetIndex must run and succeed first: it fills AssetIndices, which maps asset paths to bundle
 * names and bundles to manifest hashes. An asset load resolves its bundle with GetAssetBundleName,
 * runs LoadAssetBundleCoroutine, waits on the shared loader, then loads the asset from that
 * bundle. Cached bundles are released by name or by cache level, and load failures and timeouts
 * are passed to ErrorService.ShowError.
 */
namespace Quavibex
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Quavibex.Helpers;
	using UnityEngine;

	public class AssetBundleService : SingletonComponent<AssetBundleService>
	{
		/// <summary>
		/// When set, OnInitialize turns UseAssetBundle on even in the editor.
		/// </summary>
		[SerializeField] bool forceUseAssetBundle;
		/// <summary>
		/// Length of the window, in minutes, during which GetIndex requests the same URL; it must
		/// be above zero because GetIndex divides by it.
		/// </summary>
		[SerializeField] int indexExpirationMinutes = 30;
		public bool IsLoadVoice = true;
		/// <summary>
		/// Keyed by bundle name. An entry is added when a bundle load starts, before the download
		/// finishes, so it may not hold a bundle yet; UnloadAsset and Unload remove entries.
		/// </summary>
		Dictionary<string, AssetInfo> assetList = new Dictionary<string, AssetInfo>();

		/// <summary>
		/// A load whose context has force set also uses bundles when this is false; otherwise the
		/// index is not consulted, and LoadAssetCoroutine hands null to its callback.
		/// </summary>
		public bool UseAssetBundle { get; set; }

		/// <summary>
		/// Null until the first GetIndex succeeds; each later success adds another index to the
		/// same object.
		/// </summary>
		public AssetIndices AssetIndices { get; private set; }

		public AssetBundle GetAssetBundle(string bundleName)
		{
			// Returns null both for a name never requested and for one whose download has not yet
			// produced a bundle.
			if (assetList.ContainsKey (bundleName))
			{
				return this.assetList [bundleName].AssetBundle;
			} else
			{
				return null;
			}
		}

        /// <summary>
        /// Calls to this method are compiled away unless the DEBUG_LOG symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_LOG")]
        static void DebugLog(string message)
        {
            MonoBehaviour.print(message);
        }


		/// <summary>
		/// The inspector flag takes precedence; otherwise the editor loads without bundles and
		/// player builds use them.
		/// </summary>
		protected override void OnInitialize()
		{
			if (this.forceUseAssetBundle) {
				this.UseAssetBundle = true;
			} else
			{
				if (Application.isEditor) {
					this.UseAssetBundle = false;
				} else {
					this.UseAssetBundle = true;
				}
			}
		}

		/// <summary>
		/// インデックスを取得する
		/// </summary>
		/// <param name="indexName">インデックス名</param>
		public IEnumerator GetIndex(string indexName)
		{
			// Waits until Unity's cache system is ready before any request is made.
			while (Caching.ready == false) {
				yield return null;
			}

			var request = new WWWRequest (this);
			int timestamp = TimeHelper.GetUnixTimestamp ();
			// Integer division buckets time into windows. With 30 minutes (1800 seconds),
			// timestamps 3600 to 5399 all give key 2 and 5400 gives 3, so the URL stays the same
			// within a window and changes when the window ends.
			int expirationKey = timestamp / (this.indexExpirationMinutes * 60);

			var path = PathHelper.Combine (new [] {
				PathHelper.GetAssetPath (),
				indexName
			}) + "?" + expirationKey;

			//ロード完了
			LoadedDelegate<WWW> onSuccess = (WWW www) =>
			{
				// Created only on success, so a failed first fetch leaves AssetIndices null.
				if (this.AssetIndices == null) {
					this.AssetIndices = new AssetIndices ();
				}
				// The downloaded bytes are decoded by ConvertByEncryptByte and added to the
				// existing set, so several index files can be loaded one after another.
				this.AssetIndices.Add(AssetBundleManager.AssetIndex.ConvertByEncryptByte(www.bytes));
			};

			//タイムアウト
			LoadedDelegate<WWW> onTimeOut = (WWW www) =>
			{
				this.OnAssetLoadTimeout (www);
			};

			//失敗
			LoadedDelegate<WWW> onFail = (WWW www) =>
			{
				this.OnAssetLoadFail (www);
			};

			//ロード開始
			request.Request (path, onSuccess, onFail, 60f, onTimeout: onTimeOut);

			// Keeps the caller suspended until the request is done, so a caller that yields on
			// GetIndex resumes only after the index step has ended.
			while (request.isDone == false) {
				yield return null;
			}

			request.Dispose ();
		}

		/// <summary>
		/// 指定したAssetBundleが存在するか返す
		/// </summary>
		public bool ExistAssetBundle(string bundleName)
		{
			// Requires a successful GetIndex first, because AssetIndices is null until then.
			return this.AssetIndices.ContainsKey (bundleName);
		}

		/// <summary>
		/// 指定したAssetが存在するか返す
		/// </summary>
		public bool ExistAsset(string assetName)
		{
			// Checks assetList, which is keyed by bundle name, so this is true only for bundles
			// whose load has started and that have not been unloaded.
			return this.assetList.ContainsKey (assetName);
		}

        public string GetAssetBundleName(string assetPath)
        {
            // The path is completed with the base path before the lookup, the same form that
            // LoadAsset and LoadAssetCoroutine use to load from the bundle.
            string path = AssetBundleManager.AssetBundleHelper.ComplementBasePath(assetPath);
            AssetBundleManager.AssetIndex.Manifest manifest = null;
            if (this.AssetIndices.TyrGetAssetBundleName(path, out manifest))
            {
                return manifest.Name;
            }
            else
            {
                // An empty result makes LoadAssetBundleCoroutine exit at once, so asset loads for
                // unindexed paths end with null.
                return string.Empty;
            }
        }

		/////////////////////////////////////////////////////////////////////////
		///
		/// 以下、新仕様
		/// 仕様については外部からLoadAssetを行った際に、
		/// 対象のアセットが同じAssetBundle内に存在すれば合わせて読み込みが行われる.
		/// このためAssetBundle単位を基本ロードの単位としている
		/// 
		/// AssetInfoファイルが存在しない場合は失敗するため初期にAssetInfoをロードしておく必要がある
		/// 
		/////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// AssetBundleロードコンテキスト
        /// </summary>
        public class AssetBundleLoadContext
        {
            public readonly string name;
            public readonly BundleCacheLevel level;
            public readonly bool force;
            public readonly string indexName;

            /// <summary>
            /// The defaults are the MIN cache level and no forcing; the public async loaders pass
            /// force true explicitly.
            /// </summary>
            public AssetBundleLoadContext(string name, BundleCacheLevel level = BundleCacheLevel.MIN, bool force = false, string indexName = "")
            {
                this.name = name;
                this.level = level;
                this.force = force;
                this.indexName = indexName;
            }
        }

		/// <summary>
		/// AssetBundle情報
		/// </summary>
		class AssetInfo
		{
			/// <summary>
			/// The loader starts empty; nothing is downloaded until LoadAssetBundleCoroutine calls
			/// Request, and the level is fixed by whichever caller created this entry.
			/// </summary>
			public AssetInfo(BundleCacheLevel level)
			{
				this.Loader = new AssetBundleLoader ();
				this.Level = level;
			}

			/// <summary>
			/// アセットバンドル情報
			/// </summary>
			public AssetBundleLoader Loader { get; private set; }

			/// <summary>
			/// キャッシュレベル
			/// </summary>
			public BundleCacheLevel Level { get; private set; }

			/// <summary>
			/// ダウンロードが完了したか返す
			/// </summary>
			public bool isDone { get { return Loader.IsDone; } }

			/// <summary>
			/// ダウンロードリクエストを投げたか返す
			/// </summary>
			public bool isRequested { get { return Loader.IsRequested; } }

			/// <summary>
			/// アセットバンドルを返す
			/// </summary>
			public AssetBundle AssetBundle { get { return Loader.AssetBundle; } }

		}

		/// <summary>
		/// 指定したアセットを読み込む
		/// assetNameがアセットバンドルに含まれていれば合わせてロードを行う
		/// </summary>
		/// <param name="assetPath">ロードするアセット名。</param>
		/// <param name="onSuccess">完了コールバック。</param>
		/// <param name="level">キャッシュレベル。</param>
		public Coroutine LoadAssetBundleAsync(
			string assetPath, 
			LoadedDelegate<AssetBundle> onSuccess = null, 
			BundleCacheLevel level = BundleCacheLevel.MIN, 
			bool force = true
		)
		{
            // The asset path is mapped to a bundle name here, so the whole bundle is loaded rather
            // than a single asset.
            var context = new AssetBundleLoadContext(AssetBundleManager.AssetBundleHelper.PathToAssetBundleName(assetPath),level,force);

            // The coroutine runs on this component, so it keeps running after the caller's
            // coroutine ends, but ErrorService.ShowError stops it along with all others.
            return this.StartCoroutine(LoadAssetBundleCoroutine(context, onSuccess));
		}

		/// <summary>
		/// 指定したアセットを読み込む
		/// assetNameがアセットバンドルに含まれていれば合わせてロードを行う
		/// </summary>
		/// <param name="assetPath">ロードするアセット名。</param>
		/// <param name="onSuccess">完了コールバック。</param>
		/// <param name="level">キャッシュレベル。</param>
		public IEnumerator LoadAssetBundleAsyncCoroutine(
			string assetPath, 
			LoadedDelegate<AssetBundle> onSuccess = null, 
			BundleCacheLevel level = BundleCacheLevel.MIN, 
			bool force = true
		)
		{
            var context = new AssetBundleLoadContext(AssetBundleManager.AssetBundleHelper.PathToAssetBundleName(assetPath), level, force);

            // Returns the enumerator without starting it; the caller must drive it, for example
            // with yield return inside its own coroutine.
            return LoadAssetBundleCoroutine(context, onSuccess);
		}

		/// <summary>
		/// 指定したアセットを非同期で読み込む
		/// </summary>
		/// <param name="assetName">ロードするアセット名</param>
		/// <param name="onDone">完了コールバック</param>
		/// <param name="level">キャッシュレベル</param>
		public Coroutine LoadAssetAsync<T>(string assetName, LoadedDelegate<T> onDone = null, BundleCacheLevel level = BundleCacheLevel.MIN, bool force = true) where T : UnityEngine.Object
		{
            var context = new AssetBundleLoadContext(assetName,level,force);
            
            return this.StartCoroutine(LoadAssetCoroutine(context, onDone));
		}

		/// <summary>
		/// 指定したアセットを非同期で読み込む
		/// </summary>
		/// <param name="assetName">ロードするアセット名</param>
		/// <param name="onDone">完了コールバック</param>
		/// <param name="level">キャッシュレベル</param>
		public IEnumerator LoadAssetAsyncCoroutine<T>(string assetName, LoadedDelegate<T> onDone = null, BundleCacheLevel level = BundleCacheLevel.MIN, bool force = true) where T : UnityEngine.Object
		{
			var context = new AssetBundleLoadContext(assetName,level,force);
			
			return LoadAssetCoroutine(context, onDone);
		}

		/// <summary>
		/// 指定したアセットを読み込む
		/// </summary>
		/// <param name="assetName">ロードするアセット名。</param>
		/// <param name="level">キャッシュレベル。</param>
		public T LoadAsset<T>(string assetName, BundleCacheLevel level = BundleCacheLevel.MIN, bool force = false) where T : UnityEngine.Object
		{
            // Unlike the async overloads, force defaults to false here.
            var context = new AssetBundleLoadContext(assetName, level, force);

			return this.LoadAsset<T>(context);
		}

		/// <summary>
		/// 指定したアセットを読み込み済みのAssetBundleから読み込む
		/// </summary>
		/// <param name="context">ロードコンテキスト。</param>
		public T LoadAsset<T>(AssetBundleLoadContext context) where T : UnityEngine.Object
		{
			// Never starts a download: the result is null unless the bundle is already in
			// assetList with a loaded bundle.
			T asset = null;
			var bundleName = GetAssetBundleName(context.name);
			var assetPath = AssetBundleManager.AssetBundleHelper.ComplementBasePath(context.name);

			if (this.assetList.ContainsKey(bundleName) && this.assetList [bundleName].AssetBundle != null) {
				asset = this.assetList [bundleName].AssetBundle.LoadAsset<T> (assetPath);
			}

			return asset;
		}

		/// <summary>
		/// 指定したAssetBundleを破棄する
		/// </summary>
		/// <param name="assetName">破棄するAssetBundle名。</param>
		/// <param name="unloadAllLoadedObjects">読み込み済みのオブジェクトも破棄するか。</param>
		public void UnloadAsset(string assetName, bool unloadAllLoadedObjects = false)
		{
			// Keys are collected first because removing from a Dictionary while enumerating it
			// throws InvalidOperationException; since keys are unique, at most one entry matches.
			var targets = new List<string>();
			foreach (var pair in this.assetList) {
				if (pair.Key == assetName) {
					targets.Add(pair.Key);
				}
			}

			for (int i = 0; i < targets.Count; i++) {
				var key = targets [i];
				if (this.assetList [key].AssetBundle != null) {
					this.assetList [key].AssetBundle.Unload(unloadAllLoadedObjects);
				}
				// The entry is removed even if its bundle was still loading, so the next load for
				// that name creates a new loader.
				this.assetList.Remove(key);
			}
		}

		/// <summary>
		/// 指定したキャッシュレベル以下のAssetBundleを破棄する
		/// </summary>
		/// <param name="level">キャッシュレベル。</param>
		/// <param name="ignoreName">破棄しないAssetBundle名。</param>
		/// <param name="unloadAllLoadedObjects">読み込み済みのオブジェクトも破棄するか。</param>
		public void Unload(BundleCacheLevel level = BundleCacheLevel.MIN, string ignoreName = "", bool unloadAllLoadedObjects = false)
		{
			var targets = new List<string>();
			foreach (var pair in this.assetList) {
				// Skips entries without a bundle yet, entries above the given level and the
				// ignored name; every other entry is unloaded.
				if (pair.Value.AssetBundle == null || pair.Value.Level > level || pair.Key == ignoreName) {
					continue;
				}
				targets.Add(pair.Key);
			}

			for (int i = 0; i < targets.Count; i++) {
				var key = targets [i];
				// AssetBundle is non-null here because entries without a bundle were skipped while
				// collecting.
				this.assetList [key].AssetBundle.Unload(unloadAllLoadedObjects);
				this.assetList.Remove(key);
			}
		}

        /// <summary>
        /// 指定したAssetBundleのロードを行うコルーチン
        /// </summary>
        private IEnumerator LoadAssetBundleCoroutine(
			string assetBundleName,
			LoadedDelegate<AssetBundle> onSuccess = null, 
			BundleCacheLevel level = BundleCacheLevel.MIN,
			bool force = false
		)
        {
			var context = new AssetBundleLoadContext(assetBundleName, level, force);

            return LoadAssetBundleCoroutine(context, onSuccess);
        }

		/// <summary>
		/// 指定したAssetのロードを行うコルーチン
		/// </summary>
		private IEnumerator LoadAssetCoroutine<T>(
			string assetName, 
			LoadedDelegate<T> onDone = null,
			BundleCacheLevel level = BundleCacheLevel.MIN,
			bool force = false
		) where T : UnityEngine.Object
		{
			var context = new AssetBundleLoadContext(assetName, level, force);

			return LoadAssetCoroutine(context, onDone);
		} 

		/// <summary>
		/// 指定したAssetBundleのロードを行うコルーチン
		/// </summary>
		IEnumerator LoadAssetBundleCoroutine(AssetBundleLoadContext context, LoadedDelegate<AssetBundle> onSuccess = null)
		{
            // An empty name, such as GetAssetBundleName returns for an unindexed path, ends the
            // load without calling onSuccess.
            if (string.IsNullOrEmpty(context.name))
            {
                yield break;
            }

			if (this.assetList.ContainsKey(context.name) == false) {
				// The entry is registered before any download begins, so a second caller for the
				// same bundle finds it and waits on the same loader instead of requesting again.
				this.assetList.Add (context.name, new AssetInfo (context.level));
			}

			var assetInfo = this.assetList [context.name];	

			//ロードが行われていなければ開始
			if (!assetInfo.isDone && !assetInfo.isRequested)
			{
				// A forced context uses bundles even when UseAssetBundle is off, as in the editor.
				var useAssetBundle = this.UseAssetBundle || context.force;
				

				//アセットバンドルを使用する場合でかつkeyがインデックスに含まれていない場合
				//ロードを抜ける
				if (useAssetBundle && this.AssetIndices.ContainsKey(context.name) == false) {
				    // The entry added above stays unrequested, so a later call for this name tries
				    // again; onSuccess is not called.
				    yield break;
				}
					
				// Bundle loads pass the manifest hash from the index; non-bundle loads pass a
				// default Hash128.
				var hash = useAssetBundle ? this.AssetIndices.GetManifestFromIndex(context.name).Hash : new Hash128();

                // Download failures reach the string overload of OnAssetLoadFail.
                assetInfo.Loader.Request(
                    context.name,
					hash,
                    this,
					context.force,
                    fail : OnAssetLoadFail
                );
			}

			// Every caller waits here on the shared loader, whether or not it started the request.
			while (assetInfo.isDone == false) {
				yield return null;
			}

			// onSuccess is skipped when the finished load produced no bundle.
			if (onSuccess != null && assetInfo.AssetBundle != null) {
				onSuccess.Invoke (assetInfo.AssetBundle);
			}
		}

        /// <summary>
        /// 指定したAssetのロードを行うコルーチン
        /// </summary>
		IEnumerator LoadAssetCoroutine<T>(AssetBundleLoadContext context, LoadedDelegate<T> onDone = null) where T : UnityEngine.Object
        {
			var assetPath = AssetBundleManager.AssetBundleHelper.ComplementBasePath(context.name);
			// Both values come from the same asset name: the bundle name finds the loader, and the
			// completed path (assetPath) is what is loaded from inside the bundle.
			var bundleName = GetAssetBundleName(context.name);

			AssetInfo assetInfo = this.assetList.ContainsKey(bundleName) ? this.assetList [bundleName] : null;

			//ロードが行われていなければ開始
			if (assetInfo == null || (!assetInfo.isDone && !assetInfo.isRequested))
			{
				// Yielding the nested enumerator runs the bundle load to its end inside this
				// coroutine before it continues.
				yield return LoadAssetBundleCoroutine (
					bundleName,
					null,
					context.level,
					context.force
				);

				// Read again because the nested load may have created the entry, or left it absent
				// when the bundle name was empty.
				assetInfo = this.assetList.ContainsKey(bundleName) ? this.assetList [bundleName] : null;
			}

			T asset = null;

			var useAssetBundle = this.UseAssetBundle || context.force;
			// Without bundles, or when no entry exists, asset stays null and onDone receives null.
			if (useAssetBundle && assetInfo != null) {
				// Needed when another caller had already requested the bundle, so the branch above
				// was skipped.
				while (assetInfo.isDone == false) {
					yield return null;
				}

				AssetBundleRequest req = assetInfo.AssetBundle.LoadAssetAsync<T> (assetPath);
				// Polls the asynchronous asset request until it finishes.
				while (!req.isDone && req.progress != 1.0f) {
					yield return null;
				}

				asset = req.asset as T;
			}
			
			if (onDone != null) {
				// onDone is called whether or not an asset was found, so callers must handle null.
				onDone.Invoke (asset);
			}
        }

        /// <summary>
        /// ロード失敗時のコールバック
        /// </summary>
        /// <param name="error">エラー内容。</param>
        private void OnAssetLoadFail(string error)
        {
            // Only the error code reaches ErrorService, which picks the message to show; the error
            // text is not passed on.
            SingletonComponent<ErrorService>.Instance.ShowError(ErrorCode.FailedLoadAssetBundle);
        }

        /// <summary>
        /// ロード失敗時のコールバック
        /// </summary>
        /// <param name="www">www.</param>
        private void OnAssetLoadFail(WWW www)
        {
            SingletonComponent<ErrorService>.Instance.ShowError(ErrorCode.FailedLoadAssetBundle);
        }

		/// <summary>
		/// ロードタイムアウト時コールバック
		/// </summary>
		/// <param name="www">www.</param>
		private void OnAssetLoadTimeout(WWW www)
		{
			// A separate code from load failure, so a different message is shown.
			SingletonComponent<ErrorService>.Instance.ShowError (ErrorCode.TimeOut);
		}

        /// <summary>
        /// 外部画像を読み込む
        /// </summary>
        /// <param name="path">画像のパスまたはURL。</param>
        /// <param name="onDone">完了コールバック。</param>
        public IEnumerator LoadExternalAsync(string path, Action<Texture2D> onDone)
        {
            //外部画像のURLを組み立て
            string uri = PathHelper.Combine(new[] {
                ConfigService.Instance.General.ImgUri, path
            });

            //貼付URLの場合はそちらを利用
            if (System.Text.RegularExpressions.Regex.IsMatch(path, "^https?://"))
            {
                // A full http or https URL in path replaces the URL built from ImgUri.
                uri = path;
            }

            Texture2D texture = null;
            using (var www = new WWW(uri))
            {
                // Yielding the WWW suspends the coroutine until the download finishes.
                yield return www;

                // On any error the coroutine ends without calling onDone, so the caller gets no
                // callback at all.
                if (!string.IsNullOrEmpty(www.error))
                {
                    //注意: 外部画像は存在しなくても無視される
                    yield break;
                }

                texture = www.textureNonReadable;
            }


            onDone(texture);
        }
    }
}
