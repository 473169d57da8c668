// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components on a
// GameObject, the messages Unity sends them (found by name) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_enabledCalled;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }
		/// <summary>
		/// The options are ignored here and in GameObject.SendMessage, so no error is logged when
		/// nothing receives the message, unlike Unity with RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }

		internal virtual bool IsEnabledForMessages { get { return true; } }

		internal void OnBecameActive()
		{
			if (!m_awoken) {
				m_awoken = true;
				Messages.Send(this, "Awake");
				if (m_destroyed) return;
			}
			if (!m_enabledCalled && IsEnabledForMessages && gameObject.activeInHierarchy) {
				m_enabledCalled = true;
				Frames.Register(this);
				Messages.Send(this, "OnEnable");
			}
		}
		internal void OnBecameInactive()
		{
			if (m_enabledCalled) {
				m_enabledCalled = false;
				Messages.Send(this, "OnDisable");
			}
			(this as MonoBehaviour)?.StopAllCoroutines();
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (this is Transform && !gameObject.m_destroying) { gameObject.DestroyNow(); return; }
			OnBecameInactive();
			if (m_awoken) Messages.Send(this, "OnDestroy");
			(this as MonoBehaviour)?.StopAllCoroutines();
			if (!(this is Transform)) gameObject?.m_components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (gameObject == null || !gameObject.activeInHierarchy || Frames.Suspended) return;
				if (value) OnBecameActive();
				else if (m_enabledCalled) { m_enabledCalled = false; Messages.Send(this, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
		internal override bool IsEnabledForMessages { get { return m_enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal bool m_started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return new Coroutine(this, routine) { m_done = true };
			}
			var co = new Coroutine(this, routine);
			m_coroutines.Add(co);
			Frames.AddCoroutine(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			var co = StartCoroutine(routine);
			co.m_methodName = methodName;
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(string methodName)
		{
			foreach (var co in m_coroutines.ToArray()) if (co.m_methodName == methodName) co.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var co in m_coroutines.ToArray()) co.Stop();
			m_coroutines.Clear();
		}

		// A message sent by name (SendMessage), with its value when the method takes one.
		internal void Invoke(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 0);
			if (m == null) return;
			Messages.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	// Finds and calls Unity's messages by name, as the engine does.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		public static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_cache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			s_cache[key] = found;
			return found;
		}

		public static void Send(Component c, string name)
		{
			if (!(c is MonoBehaviour)) return;
			var m = Find(c.GetType(), name, 0);
			if (m == null) return;
			var result = Call(c, m, null);
			if (result is IEnumerator routine && name == "Start" && !c.m_destroyed) ((MonoBehaviour)c).StartCoroutine(routine);
		}

		public static object Call(object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
