/*
 * Loads each view as an additively loaded Unity scene and records which scene belongs to each
 * ViewBase so it can be unloaded later. ChangeView notifies the current views, optionally plays a
 * transition in, and removes every view. It then unloads sprites, sounds, bundles and unused
 * assets, adds the new view and plays the transition out. AddView waits for the view's bundle
 * through LoadViewAsset, loads the scene, holds the view under Loading while OnViewDidLoad runs,
 * then moves it into its scene, optionally parents it and re-sorts canvases. Loading indicators
 * escalate after one second and are then held for at least another second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Quavibex.Models;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Quavibex {
	/// <summary>
	/// Passed to OnViewDidLoad and to every IViewDidAddHandler of the view; ViewService does not
	/// set Path.
	/// </summary>
	public class ViewLoadEvent {
		/// <summary>
		/// Get the context proxy.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T GetContext<T>() where T : ViewContext, new() {
			// Only a null Context is replaced by a new T; a context of another ViewContext type is
			// kept, and the as-cast then returns null.
			if( !(Context is ViewContext) ) {
				Context = new T();
			}
			return (Context as T);
		}

		public string Path;

		public ViewContext Context;
	}

	public abstract class ViewContext {
		protected ViewContext() {}

		/// <summary>
		/// Returns a string signature of this component.
		/// (defaults to the name of the declared class.)
		/// </summary>
		/// <returns></returns>
		public virtual string GetViewName() {
			// Uses the enclosing type's name, so a context must be a nested class; for a top-level
			// subclass DeclaringType is null and this throws.
			return GetType().DeclaringType.Name;
		}
	}

	public sealed class ViewService : SingletonComponent<ViewService> {
		public GameObject Loading;
		public GameObject TransitionResource;
		private ITransitionEffect transitionEffect;
		public GameObject BackgroundResource;
		private string currentView;
		/// <summary>
		/// Maps each added view to the scene name it was loaded from; RemoveView looks views up
		/// here.
		/// </summary>
		private Dictionary<ViewBase, string> viewDictionary = new Dictionary<ViewBase, string>();
		private readonly string spFooter = "_sp";

		public string CurrentView {
			// Null is turned into empty on first read.
			get { return currentView = currentView ?? string.Empty; }
		}

		void Update() {
			if(Input.GetKey(KeyCode.Escape)) {
			}
		}

		/// <summary>
		/// Runs as a coroutine; onChange fires after the new view's did-change handlers.
		/// </summary>
		public void ChangeView(string viewName, ViewContext context = null, System.Action onChange = null) {
			StartCoroutine( ChangeViewCoroutine(viewName, context, onChange) );
		}

		public void ChangeView(ViewContext context, System.Action onChange = null) {
			ChangeView( context.GetViewName(), context, onChange );
		}

		/// <summary>
		/// Adds on top of the current views without removing any; modal also adds a background
		/// behind the view.
		/// </summary>
		public void AddView(string viewName, ViewContext context = null, Transform parent = null, bool modal = false) {
			StartCoroutine( AddViewCoroutine(viewName, GetPlatformSceneName(viewName), context, parent, modal) );
		}

		public void AddView(ViewContext context, Transform parent = null) {
			AddView( context.GetViewName(), context, parent, false );
		}

		public void AddModalView(ViewContext context) {
			AddModalView( context.GetViewName(), context );
		}

		public void AddModalView(string viewName) {
			AddModalView( viewName, null );
		}

		public void AddModalView(string viewName, ViewContext context) {
			AddView( viewName, context, null, true );
		}

		public void RemoveView(ViewBase view, bool withRelease = true) {
			if(view == null) {
				return;
			}

			// The true argument includes handlers on inactive children.
			IViewWillRemoveHandler[] handlers = view.GetComponentsInChildren<IViewWillRemoveHandler>(true);
			for(int i = 0; i < handlers.Length; i++) {
				handlers[i].OnViewWillRemove();
			}
			// The indexer throws KeyNotFoundException for a view that AddViewCoroutine did not
			// register.
			string platformSceneName = viewDictionary[view];
			viewDictionary.Remove(view);
			SceneManager.UnloadScene(platformSceneName);
			// メモリ上からインスタンスが参照されなくなった場合に、アプリケーション終了を待たずに
			// Finalize() → Dispose() が呼び出される
			// 呼び出しタイミングは不確定
			if(withRelease) {
				// ChangeView passes false and collects once after removing every view.
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
			}
		}

		public void RemoveViewInParent(GameObject gameObject) {
			RemoveView( gameObject.GetComponentInParent<ViewBase>(), true );
		}


		public T[] GetViews<T>() where T : ViewBase {
			// FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only scene
			// instances, in no guaranteed order.
			return Resources.FindObjectsOfTypeAll<T>();
		}

		public T GetView<T>() where T : ViewBase {
			return GetViews<T>().FirstOrDefault();
		}

		public T GetView<T>(string viewName) where T : ViewBase {
			// Matches the GameObject name, so a view's root object must be named after its view
			// name.
			return GetViews<T>().Where( i => i.name == viewName ).FirstOrDefault();
		}

		public void LoadViewAsset(ViewContext viewContext, UnityAction onDone = null) {
			LoadViewAsset( viewContext.GetViewName(), onDone );
		}

		public void LoadViewAsset(string platformViewName, UnityAction onDone) {
			AssetBundleService assetBundleService = SingletonComponent<AssetBundleService>.Instance;
			// Scenes are found in the bundle index by a path of the form /Name.unity.
			string assetPath = "/" + platformViewName + ".unity";
			// Without asset bundles, completion is reported at once.
			if(!assetBundleService.UseAssetBundle) {
				if(onDone != null) {
					onDone();
				}
				return;
			} else {
				// With no index, a retry dialog is shown and either answer restarts the engine;
				// onDone is not called in this case.
				if(assetBundleService.AssetIndices == null) {
					DialogManager.Instance.SetLabel("Yes", "No", "再接続");
					DialogManager.Instance.ShowSubmitDialog("通信に失敗しました。\r\n通信環境をお確かめの上、再接続してください。", delegate (bool result) {
						Engine.Restart(false);
					});
					return;
				}
				AssetBundleManager.AssetIndex.Manifest assetIndex = assetBundleService.AssetIndices.GetManifestFromList(assetPath);
				// A scene that is in no bundle still reports completion, leaving the scene load to
				// find it.
				string bundleName = (assetIndex != null ? assetIndex.Name : string.Empty);
				if(!string.IsNullOrEmpty(bundleName)) {
					// Completion waits for the bundle load; the loaded bundle itself is not used
					// here.
					assetBundleService.LoadAssetBundleAsync(bundleName, delegate(AssetBundle assetBundle) {
						if(onDone != null) {
							onDone();
						}
					}, BundleCacheLevel.MIN, false);
				} else if(onDone != null) {
					onDone();
				}
			}
		}
		private IEnumerator ChangeViewCoroutine(string viewName, ViewContext context, System.Action onChange = null) {
			// ErrorPopupView is loaded without changing CurrentView, so the screen behind the
			// error stays recorded.
			this.currentView = (viewName == "ErrorPopupView") ? this.currentView : viewName;
			// The snapshot is taken once, so the same views are notified and then removed.
			var beforeViews = this.GetViews<ViewBase>();
			{
				for(int i = 0; i < beforeViews.Length; ++i) {
					var willChangeHandlers = beforeViews[i].GetComponentsInChildren<IViewWillChangeHandler>(true);
					for(int j = 0; j < willChangeHandlers.Length; ++j) {
						willChangeHandlers[j].OnViewWillChange();
					}
				}
			}
			// A transition is created only when none exists; if one is still alive, the
			// in-animation is skipped.
			if(TransitionResource != null && transitionEffect == null) {
				transitionEffect = Instantiate( TransitionResource ).GetComponent<ITransitionEffect>();
				transitionEffect.transform.SetParent( this.transform, false );
				yield return transitionEffect.In();
			}
			{
				for(int i = 0; i < beforeViews.Length; ++i) {
					// false postpones garbage collection to the single collection below.
					RemoveView( beforeViews[i], false );
				}
			}
			SingletonComponent<SpriteSheetService>.Instance.Unload();
			// サウンドを破棄する
			SingletonComponent<SoundService>.Instance.UnloadUnusedAll();
			// アセットバンドルを破棄する
			SingletonComponent<AssetBundleService>.Instance.Unload( BundleCacheLevel.MIN, string.Empty, true );
			// Force a garbage collection event to occur.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			// 破棄しきれなかったメモリを破棄する
			yield return Resources.UnloadUnusedAssets();
			string platformViewName = GetPlatformSceneName(viewName);
			yield return this.AddViewCoroutine(viewName, platformViewName, context, null, false, true);
			// Expects the view to be the first root object of its scene; an empty scene leaves
			// viewObject null.
			var viewScene = SceneManager.GetSceneByName(platformViewName);
			var viewObject = viewScene.GetRootGameObjects().FirstOrDefault();
			var view = viewObject.GetComponent<ViewBase>();
			if(view == null) {
				SingletonComponent<ErrorService>.Instance.ShowError( -1, "存在しないviewを指定しました" );
				yield break;
			}
			if(transitionEffect != null) {
				yield return transitionEffect.Out();
				Destroy(transitionEffect.gameObject);
				transitionEffect = null;
			}
			var didChangeHandlers = view.GetComponentsInChildren<IViewDidChangeHandler>(true);
			{
				for(int i = 0; i < didChangeHandlers.Length; ++i) {
					didChangeHandlers[i].OnViewDidChange();
				}
			}
			if( onChange != null ) {
				onChange();
			}
		}

		private IEnumerator AddViewCoroutine(string viewName, string platformViewName, ViewContext context, Transform parent, bool modal = false, bool changeView = false) {
			// startTime first times the one-second delay before the heavier loading modal, then is
			// reset so that modal stays up at least one more second.
			var startTime = Time.time;

			SingletonComponent<ModalService>.Instance.OpenLoadingLight();

			// 背景用リソースをロード
			GameObject backgroundResource = null;
			if(modal) {
				// Modal views get a background that is later made the view's first child so it
				// renders behind it.
				backgroundResource = Instantiate( BackgroundResource ) as GameObject;
			}

			AssetBundleService assetBundleService = SingletonComponent<AssetBundleService>.Instance;
			AsyncOperation wait = null;
			string viewFileName = "/" + platformViewName + ".unity";

			bool loaded = false;
			// If the callback runs synchronously, the wait loop below never yields.
			LoadViewAsset(platformViewName, delegate {
				loaded = true;
			});
			var isShowTips = false;
			while(!loaded) {
				// Happens once per add. Example: a bundle arriving at 1.4 s opens the modal at 1.0
				// s, and the reset startTime keeps it open until about 2.0 s.
				if(!isShowTips && Time.time - startTime >= 1.0f) {
					isShowTips = true;
					startTime = Time.time;
					if(changeView) {
						SingletonComponent<ModalService>.Instance.OpenLoadingTips();
					} else {
						SingletonComponent<ModalService>.Instance.OpenLoading();
					}
				}
				yield return null;
			}
			// In the editor without bundles no load starts and wait stays null, so the yield waits
			// one frame and GetView must find an already loaded view.
			if(Application.isEditor && !assetBundleService.UseAssetBundle) {

			} else {
				wait = SceneManager.LoadSceneAsync( platformViewName, LoadSceneMode.Additive );
			}

			// シーンを非同期ロードします
			yield return wait;

			// Looked up by name, so the scene's root object must be named viewName, not the
			// platform scene name.
			ViewBase view = GetView<ViewBase>(viewName);
			if(view == null) {
				SingletonComponent<ErrorService>.Instance.ShowError( -1, "存在しないviewを指定しました" );
				yield break;
			}

			// Add throws if this view is already registered.
			viewDictionary.Add( view, platformViewName );

			// The view is held under Loading during OnViewDidLoad; SetParent(null) afterwards
			// makes it a root, which MoveGameObjectToScene requires.
			view.transform.SetParent(Loading.transform);

			// イベント
			var viewLoadEvent = new ViewLoadEvent { Context = context };
			yield return view.OnViewDidLoad( viewLoadEvent );

			view.transform.SetParent(null);

			// シーンを移動
			SceneManager.MoveGameObjectToScene( view.gameObject, SceneManager.GetSceneByName(platformViewName) );
			if(parent != null) {
				view.transform.SetParent( parent );
			}

			// 背景UIを追加
			if(backgroundResource != null) {
				backgroundResource.transform.SetParent( view.transform, false );
				backgroundResource.transform.SetAsFirstSibling();
			}

			SortCanvas();
			// Each view root must carry a CanvasInitializer.
			view.GetComponent<CanvasInitializer>().Apply();

			if(isShowTips) {
				// Keeps the modal open until at least one second after it was shown.
				while(Time.time - startTime <= 1.0f) {
					yield return null;
				}
				if(changeView) {
					SingletonComponent<ModalService>.Instance.CloseLoadingTips();
				} else {
					SingletonComponent<ModalService>.Instance.CloseLoading();
				}
			}

			// イベント
			var didAddHandlers = view.GetComponentsInChildren<IViewDidAddHandler>(true);
			for(int i = 0; i < didAddHandlers.Length; ++i) {
				didAddHandlers[i].OnViewDidAdd(viewLoadEvent);
			}

			SingletonComponent<ModalService>.Instance.CloseLoadingLight();
		}

		/// <summary>
		/// Canvasコンポーネントのソート設定
		/// ビューのアタッチ順番 > UI階層の順番
		/// </summary>
		public void SortCanvas() {
			var views = GetViews<ViewBase>();
			// Each view gets a band of 100 in GetViews order; a canvas that is sibling 1 in the
			// second view gets 2*100+1 = 201. Sibling indices of 100 or more reach into the next
			// band.
			var layer = 1;
			for(int i = 0; i < views.Length; ++i) {
				var view = views[i];
				var canvases = view.GetComponentsInChildren<Canvas>();
				foreach(var canvas in canvases) {
					canvas.sortingOrder = layer * 100 + canvas.transform.GetSiblingIndex();
				}
				layer++;
			}
		}

		private string GetPlatformSceneName(string viewName) {
			string name = viewName + ((ConfigService.Instance.General.IsSP()) ? spFooter: string.Empty);
			return viewName;
		}
		/**
		 * ロードしている全てのviewを削除
		 */
		public void RemoveAllView() {
			// Keys are copied first because RemoveView removes entries from viewDictionary, which
			// cannot change while it is being enumerated.
			List<ViewBase> removeKey = new List<ViewBase>();
			foreach(KeyValuePair<ViewBase, string> pair in viewDictionary) {
				removeKey.Add( pair.Key );
			}
			int keyCount = removeKey.Count;
			for(int i = 0; i < keyCount; i++) {
				// Each removal forces its own garbage collection, since withRelease defaults to
				// true.
				RemoveView( removeKey[i] );
			}
		}
	}
}
