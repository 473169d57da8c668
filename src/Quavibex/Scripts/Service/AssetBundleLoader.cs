/*
 * Loads one asset bundle by name and exposes the result and completion flags to polling callers.
 * Request either completes at once with a null bundle, when bundles are off and not forced, or
 * builds the bundle URL and starts a WWWRequest with a 60-second timeout and 3 retries. The
 * success, failure and timeout handlers each update state or report the outcome, then dispose the
 * request.
 */
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// アセットバンドル用ローダー
	/// </summary>
	public class AssetBundleLoader
	{
		/// <summary>
		/// AssetBundle通信関連定数
		/// </summary>
		class Constants
		{
			/// <summary>アセットバンドルのロードのタイムアウト時間(秒). </summary>
			public const float TimeOutSec = 60f;

			/// <summary>アセットバンドルのロードリトライ数. デフォルトは3回. </summary>
			public const int RetryCount = 3;
		}

		WWWRequest wwwRequest;

		public AssetBundleLoader()
		{
			this.IsDone = false;
			this.IsRequested = false;
			this.AssetBundle = null;
		}

		/// <summary>スクリプト読み込み完了判定用フラグ</summary>
		public bool IsDone { get; private set; }

		/// <summary>スクリプト読み込みリクエスト判定用フラグ</summary>
		public bool IsRequested { get; private set; }

		/// <summary>
		/// Stays 0 until Request has created a WWWRequest, including when bundles are off.
		/// </summary>
		public float Progress { get { return this.wwwRequest != null ? this.wwwRequest.Progress : 0; } }

		/// <summary>
		/// アセットバンドル
		/// </summary>
		public AssetBundle AssetBundle { get; private set; }

		public void Request(string bundleName, Hash128 hash, MonoBehaviour observeObject=null, bool force=false, LoadedDelegate<AssetBundle> success = null,	LoadedDelegate<string> fail = null)
		{
			this.IsRequested = true;

			bool isUseBundle = SingletonComponent<AssetBundleService>.Instance.UseAssetBundle || force;

			// アセットバンドルを利用しない場合
			if (!isUseBundle)
			{
				// IsDone true with AssetBundle still null tells polling code the load finished
				// without a bundle.
				this.IsDone = true;
				if (success != null)
				{ success.Invoke(null); }
				return;
			}
			var assetUrl = PathHelper.Combine(new string[] { PathHelper.GetAssetPath(), bundleName });

			if (observeObject == null)
			{
				observeObject = SingletonComponent<AssetBundleService>.Instance;
			}
			this.wwwRequest = new WWWRequest(observeObject);
			this.wwwRequest.Request(assetUrl,
				// ダウンロード成功
				(www) =>
				{
					AssetBundle = www.assetBundle;
					IsDone = true;
					if (success != null) { success.Invoke(www.assetBundle); }
					wwwRequest.Dispose();
				},
				// ダウンロード失敗
				(www) =>
				{
					// Failure leaves IsDone false; only the fail delegate reports it.
					if (fail != null) { fail.Invoke(www.error); }
					wwwRequest.Dispose();
				},
				Constants.TimeOutSec,
				hash,
				(www) => { this.OnAssetLoadTimeout(www); wwwRequest.Dispose(); },
				Constants.RetryCount
			);
		}

		/// <summary>
		/// A timeout shows an error dialog through ErrorService with a fixed code and calls neither
		/// delegate.
		/// </summary>
		private void OnAssetLoadTimeout(WWW www)
		{
			// タイムアウトダイアログ表示
			SingletonComponent<ErrorService>.Instance.ShowError(-1004);
		}
	}
}
