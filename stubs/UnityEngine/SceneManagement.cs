// Stand-in for UnityEngine.SceneManagement. No scene files exist: loading a scene builds what
// Unity would have loaded (see SceneBuilder): a root GameObject named like the scene carrying
// the component class of that name, its serialized fields filled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int m_handle;
		internal Scene(int handle) { m_handle = handle; }
		internal SceneManager.Entry Entry { get { return SceneManager.Find(m_handle); } }

		public bool IsValid() { return Entry != null; }
		public GameObject[] GetRootGameObjects()
		{
			var h = m_handle;
			return Object.AllLive().OfType<GameObject>()
				.Where(g => !g.m_destroyed && g.transform.parent == null && g.m_scene.m_handle == h && h != 0).ToArray();
		}
		public override bool Equals(object o) { return o is Scene s && s.m_handle == m_handle; }
		public override int GetHashCode() { return m_handle; }
	}

	public static class SceneManager
	{
		internal class Entry { public int handle; public string name; }
		static readonly List<Entry> s_scenes = new List<Entry>();
		static int s_nextHandle = 1;
		static Entry s_active, s_dontDestroy;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		internal static Entry Find(int handle) { return s_scenes.FirstOrDefault(e => e.handle == handle); }
		static Entry Create(string name)
		{
			var e = new Entry { handle = s_nextHandle++, name = name };
			s_scenes.Add(e);
			return e;
		}
		internal static Scene DontDestroyScene
		{
			get {
				if (s_dontDestroy == null || Find(s_dontDestroy.handle) == null) s_dontDestroy = Create("DontDestroyOnLoad");
				return new Scene(s_dontDestroy.handle);
			}
		}
		internal static Scene ActiveSceneForNewObjects
		{
			get {
				if (s_active == null || Find(s_active.handle) == null) s_active = Create("Untitled");
				return new Scene(s_active.handle);
			}
		}
		internal static void ResetScenes() { s_scenes.Clear(); s_active = s_dontDestroy = null; }

		public static int sceneCount { get { return s_scenes.Count(e => e != s_dontDestroy); } }
		public static Scene GetSceneByName(string name)
		{
			var e = s_scenes.LastOrDefault(s => s.name == name);
			return new Scene(e == null ? 0 : e.handle);
		}

		/// <summary>
		/// The scene is built and sceneLoaded raised before this returns, unlike Unity, which
		/// finishes a LoadScene call in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
		/// <summary>
		/// The returned operation is already complete and the scene already built when this
		/// returns, unlike Unity, where the load runs over later frames.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Load(sceneName, mode);
			op.Complete();
			return op;
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) {
				foreach (var e in s_scenes.ToArray()) if (e != s_dontDestroy) Unload(e);
			}
			var entry = Create(sceneName);
			if (mode == LoadSceneMode.Single || s_active == null) s_active = entry;
			var scene = new Scene(entry.handle);
			SceneBuilder.Build(sceneName, scene);
			sceneLoaded?.Invoke(scene, mode);
		}

		public static bool UnloadScene(string sceneName)
		{
			var e = s_scenes.LastOrDefault(s => s.name == sceneName);
			if (e == null) return false;
			Unload(e);
			return true;
		}

		static void Unload(Entry e)
		{
			var scene = new Scene(e.handle);
			foreach (var root in scene.GetRootGameObjects()) root.DestroyNow();
			s_scenes.Remove(e);
			if (s_active == e) s_active = s_scenes.FirstOrDefault(s => s != s_dontDestroy);
			sceneUnloaded?.Invoke(scene);
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
			go.MoveToScene(scene);
		}
	}
}
