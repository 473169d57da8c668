/*
 * Boots and restarts the game. Start keeps this object across scene loads and runs Boot, which
 * shows the first loading screen, fetches the initialize JSON and points the config and network
 * services at the addresses it gives. Boot then loads the main asset index and opens the
 * version-up, maintenance, debug-login, warning or loading view. StartGame, called later, logs in,
 * loads master data through AppInit, calls General.Top and opens the prologue or home. Restart
 * stops requests and views, logs out, clears master data and optionally the asset cache, then runs
 * Boot again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// 起動シーンのルート。常駐するサービスを子に持ち、起動・ログイン・再起動を行う
	/// </summary>
	public class Engine : SingletonComponent<Engine>
	{
		/// <summary>
		/// 起動時に読み込むアセットインデックス (全Viewのシーンを含む)
		/// </summary>
		public const string MainIndexName = "index_asset_main";

		[SerializeField] ViewService viewService;
		[SerializeField] ModalService modalService;
		[SerializeField] CameraService cameraService;
		[SerializeField] SoundService soundService;
		[SerializeField] AssetBundleService assetBundleService;
		[SerializeField] HttpRequester httpRequester;
		[SerializeField] TapEffectService tapEffectService;

		/// <summary>
		/// 開発版: デバッグログイン後に開くView (チェッカーのビルドではそのチェッカー)。空ならホーム、開発ビルドはデバッグメニュー
		/// </summary>
		[SerializeField] string debugLoginNextView;

		/// <summary>
		/// 起動後、タイトル画面を経ていないか (エラーからの再起動ではfalse)
		/// </summary>
		public static bool IsFirst = true;

		void Start()
		{
			DontDestroyOnLoad(this.gameObject);
			StartCoroutine(Boot());
		}

		/// <summary>
		/// 起動: 接続先とメンテナンスを確認し、サービスを設定して最初のViewを開く
		/// </summary>
		IEnumerator Boot()
		{
			SingletonComponent<ModalService>.Instance.OpenLoadingFirst();

			JsonObject initialize = null;
			yield return GetInitialize(result => initialize = result);
			SingletonComponent<ModalService>.Instance.CloseLoadingFirst(true);

			// A missing or non-object answer counts as ERROR; only OK, VERSION_ERROR and
			// MAINTENANCE carry on past this check.
			var status = initialize != null && initialize.IsDictionary ? (int)initialize["status_code"] : RpcStatusCode.ERROR;
			if (status != RpcStatusCode.OK && status != RpcStatusCode.VERSION_ERROR && status != RpcStatusCode.MAINTENANCE) {
				SingletonComponent<ErrorService>.Instance.ShowError(ErrorCode.Default);
				yield break;
			}

			// 接続先の指定が無ければ設定のまま (バージョンアップ・メンテナンス画面もアセットから読む)
			var uri = initialize.dictionary;
			ConfigService.Instance.SetupUri(uri.GetValue("app_uri", string.Empty), uri.GetValue("asset_uri", string.Empty), uri.GetValue("img_uri", string.Empty), uri.GetValue("temporary_uri", string.Empty));
			SingletonComponent<RpcService>.Instance.SetupUri();
			SpriteSheetService.SetupUri();
			LWFBundleLoader.SetupUri();

			// Awaited before any ChangeView below, so each of the following branches opens its
			// view with the index already loaded.
			yield return SingletonComponent<AssetBundleService>.Instance.GetIndex(MainIndexName);

			if (status == RpcStatusCode.VERSION_ERROR) {
				SingletonComponent<ViewService>.Instance.ChangeView(new VersionUpView.Context());
				yield break;
			}
			if (status == RpcStatusCode.MAINTENANCE) {
				SingletonComponent<ViewService>.Instance.ChangeView(new MaintenanceView.Context { Maintenance = initialize.dictionary.GetObject("maintenance") });
				yield break;
			}

			// 開発版: プラットフォームIDでログインする
			var general = ConfigService.Instance.General;
			if (general.IsDebugLogin) {
				// The inspector value wins when set; otherwise a development build goes to
				// DebugMenuView and any other build to HomeView, e.g. an empty field on a
				// development build gives DebugMenuView.
				var next = !string.IsNullOrEmpty(debugLoginNextView) ? debugLoginNextView : general.IsDevelopment ? "DebugMenuView" : "HomeView";
				SingletonComponent<ViewService>.Instance.ChangeView(new DebugLoginView.Context { NextView = next });
			} else if (IsFirst) {
				// IsFirst is cleared by a completed StartGame, so when Boot runs again after a
				// restart it opens LoadingView instead of the warning view.
				SingletonComponent<ViewService>.Instance.ChangeView(new WarningView.Context());
			} else {
				SingletonComponent<ViewService>.Instance.ChangeView(new LoadingView.Context());
			}
		}

		/// <summary>
		/// 初期化URIから接続先・メンテナンス情報を取得する
		/// {"status_code", "app_uri", "asset_uri", "img_uri", "temporary_uri", "maintenance": false | {"begin_at", "end_at"}}
		/// </summary>
		Coroutine GetInitialize(Action<JsonObject> onResult)
		{
			return StartCoroutine(GetInitializeCoroutine(onResult));
		}

		IEnumerator GetInitializeCoroutine(Action<JsonObject> onResult)
		{
			var general = ConfigService.Instance.General;
			var items = new Dictionary<string, string> { { "version", general.Version } };
			JsonObject result = null;
			// The same handler serves success and failure; a failed request leaves result null.
			HttpResponseDelegate onDone = (request, response) => {
				result = response.success ? Json.Deserialize(response.text) : null;
			};
			var http = new HttpWebRequest().Get(general.InitializeUri, items, null, onDone, onDone).Request();
			// Polled once per frame; onResult is then called exactly once, with null when the
			// request failed.
			while (!http.isDone) {
				yield return null;
			}
			onResult(result);
		}

		/// <summary>
		/// メンテナンス情報を取得する。終了していればfalse、メンテナンス中なら {"begin_at", "end_at"}
		/// </summary>
		public Coroutine GetMaintenance(Action<JsonObject> onResult)
		{
			return GetInitialize(result => {
				// Gives null when the initialize call failed or did not return an object.
				onResult(result != null && result.IsDictionary ? result.dictionary.GetObject("maintenance") : null);
			});
		}

		/// <summary>
		/// ゲスト(またはデバッグ)ログインしてマスターを読み込み、ホームへ (新規プレイヤーはプロローグへ)
		/// 失敗した時は onDone を呼ぶ
		/// </summary>
		public void StartGame(Action onDone = null)
		{
			StartCoroutine(StartGameCoroutine(onDone));
		}

		IEnumerator StartGameCoroutine(Action onDone)
		{
			var guest = SingletonComponent<GuestService>.Instance;
			var user = SingletonComponent<UserService>.Instance;
			// With guest login off, the game goes on only if UserService already reports a login.
			if (guest.Enabled) {
				yield return guest.Login();
				if (string.IsNullOrEmpty(guest.UserId)) {
					if (onDone != null) {
						// onDone runs before the error dialog; it is called only on these failure
						// paths.
						onDone();
					}
					SingletonComponent<ErrorService>.Instance.ShowError(ErrorCode.FailedLogin);
					yield break;
				}
				user.Login(guest.UserId, guest.SessionId);
			}
			// Reaching this point without a login ends quietly, calling onDone but showing no
			// error dialog.
			if (!user.isLoggedin) {
				if (onDone != null) {
					onDone();
				}
				yield break;
			}

			yield return AppInit();
			yield return SingletonComponent<RpcService>.Instance.CallWait(Commands.General.Top());
			// Cleared only after master data and General.Top have loaded.
			IsFirst = false;

			// A missing status goes to home; tutorialStage 0 sends a new player to the prologue.
			if (user.status != null && user.status.tutorialStage == 0) {
				SingletonComponent<ViewService>.Instance.ChangeView(new PrologueView.Context());
			} else {
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
			}
		}

		/// <summary>
		/// マスターデータと設定 (サーバーの user_settings と端末に保存した音量) を読み込む
		/// </summary>
		public Coroutine AppInit()
		{
			return StartCoroutine(AppInitCoroutine());
		}

		IEnumerator AppInitCoroutine()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.General.AppInit(), response);
			var master = SingletonComponent<MasterService>.Instance;
			// Old master data is cleared before the new set is stored, so a repeated AppInit does
			// not mix the two.
			master.Clear();
			master.SetAppInit(response.result);
			SingletonComponent<SaveDataService>.Instance.Load(response.result.dictionary.GetObject("user_settings"));
		}

		/// <summary>
		/// 再起動する。呼び出し元を止めないよう次のフレームで行う
		/// </summary>
		/// <param name="clearCache">ダウンロードしたアセットのキャッシュを消すか</param>
		public static void Restart(bool clearCache)
		{
			// Runs on the singleton Instance, so an Engine must already exist when this is called.
			Instance.StartCoroutine(Instance.RestartCoroutine(clearCache));
		}

		IEnumerator RestartCoroutine(bool clearCache)
		{
			yield return null;

			// Teardown order: RPC and HTTP first, then the views, then user and master data, then
			// the asset cache.
			SingletonComponent<RpcService>.Instance.Terminate();
			SingletonComponent<HttpRequester>.Instance.Terminate();
			var views = SingletonComponent<ViewService>.Instance;
			views.StopAllCoroutines();
			views.RemoveAllView();
			// 読み込み途中で止めたViewは一覧から外れたまま残るので壊す
			foreach (var view in views.GetViews<ViewBase>()) {
				Destroy(view.gameObject);
			}
			// IsFirst is not reset here, so after a completed game start the rebooted client skips
			// the warning view.
			SingletonComponent<UserService>.Instance.Logout();
			SingletonComponent<MasterService>.Instance.Clear();
			if (clearCache) {
				SingletonComponent<AssetBundleService>.Instance.Unload(BundleCacheLevel.MAX, string.Empty, true);
				// Clears both the bundles held in memory and Unity's download cache.
				Caching.CleanCache();
			}

			// Boot starts again from the initialize request, as it does at start-up.
			StartCoroutine(Boot());
		}
	}
}
