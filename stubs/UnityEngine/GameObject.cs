// Stand-in for UnityEngine.GameObject: a named node holding components, active or not,
// in one scene. Objects that stand for saved scene or prefab data (IsStandIn) add a
// component when a script asks them for one they don't have.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		bool m_activeSelf = true;
		internal Scene m_scene;
		internal bool IsStandIn;
		internal bool m_destroying;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object gets a RectTransform here, whereas Unity gives a plain Transform to
			// objects that are not UI.
			var t = new RectTransform();
			t.m_gameObject = this;
			m_components.Add(t);
			m_scene = SceneManager.ActiveSceneForNewObjects;
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return transform.root.gameObject.m_scene; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			bool nowActive = activeInHierarchy;
			if (wasActive == nowActive) return;
			if (nowActive) Activate(); else Deactivate();
		}

		// Lifecycle: Awake/OnEnable on the components that have just become active.
		internal void Activate()
		{
			if (Frames.Suspended || !activeInHierarchy || transform.root.gameObject.m_scene.m_handle == 0) return;
			foreach (var c in m_components.ToArray()) {
				if (c.m_destroyed) continue;
				c.OnBecameActive();
			}
			foreach (Transform child in transform.Children()) {
				if (child.gameObject.m_activeSelf) child.gameObject.Activate();
			}
		}
		internal void Deactivate()
		{
			foreach (Transform child in transform.Children()) {
				if (child.gameObject.m_activeSelf) child.gameObject.Deactivate();
			}
			foreach (var c in m_components.ToArray()) c.OnBecameInactive();
		}

		internal void MoveToScene(Scene s)
		{
			m_scene = s;
		}

		// Components ---------------------------------------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (r != null && !r.IsAbstract && GetComponentNoAdd(r) == null) AddComponent(r);
				}
			}
			if (type.IsAbstract || type.IsInterface) throw new ArgumentException("Can't add abstract component " + type.Name);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy && !Frames.Suspended) c.OnBecameActive();
			return c;
		}

		internal Component GetComponentNoAdd(Type type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
		}
		internal Component GetOrAdd(Type type)
		{
			var c = GetComponentNoAdd(type);
			if (c == null && IsStandIn) {
				var concrete = CanAdd(type) ? type : type.IsInterface ? SceneBuilder.OnlyImplementation(type) : null;
				if (concrete != null) c = SceneBuilder.AddSaved(this, concrete);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return GetOrAdd(type); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var found = Descendants(true, includeInactive).Select(g => g.GetComponentNoAdd(type)).FirstOrDefault(c => c != null);
			if (found == null && IsStandIn && CanAdd(type)) found = AddComponent(type);
			return found;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Descendants(true, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parent) {
				var c = t.gameObject.GetComponentNoAdd(type);
				if (c != null) return c;
			}
			return IsStandIn && CanAdd(type) ? AddComponent(type) : null;
		}
		/// <summary>
		/// The includeInactive argument is ignored and inactive ancestors are searched too, unlike
		/// Unity, which skips them when it is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		internal IEnumerable<GameObject> Descendants(bool includeSelf, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			if (includeSelf) yield return this;
			foreach (Transform child in transform.Children()) {
				foreach (var g in child.gameObject.Descendants(true, includeInactive)) yield return g;
			}
		}

		// Messages -----------------------------------------------------------
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// Unity does not send messages to inactive objects, but this stub calls the matching
			// method on every MonoBehaviour whether or not its object is active.
			foreach (var c in m_components.ToArray()) {
				if (c is MonoBehaviour mb) mb.Invoke(methodName, value);
			}
		}

		// Finding ------------------------------------------------------------
		public static GameObject Find(string name)
		{
			foreach (var o in AllLive()) {
				if (o is GameObject g && g.activeInHierarchy && g.scene.IsValid()) {
					if (name.Contains("/") ? g.transform.GetPath().EndsWith(name.TrimStart('/')) && (g.transform.GetPath() == name.TrimStart('/') || !name.StartsWith("/")) : g.name == name) return g;
				}
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			m_destroying = true;
			bool wasActive = activeInHierarchy;
			if (wasActive) Deactivate();
			foreach (Transform child in transform.Children().ToArray()) child.gameObject.DestroyNow();
			var t = transform;
			foreach (var c in m_components.ToArray()) if (c != t) c.DestroyNow();
			if (t.parent != null) t.parent.m_children.Remove(t);
			base.DestroyNow();
			t.DestroyNow();   // last: with the GameObject gone it no longer forwards to it
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
