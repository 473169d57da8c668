// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent, which holds the
// listeners added at run time and those wired in the editor (which a copy keeps) and calls them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_listeners = new List<Delegate>();
		// The listeners wired in the editor: their target and the call made for it, so that a copy calls its own copy of the target.
		internal readonly List<KeyValuePair<Object, Func<Object, Delegate>>> m_persistent = new List<KeyValuePair<Object, Func<Object, Delegate>>>();
		internal void AddPersistent(Object target, Func<Object, Delegate> call) { m_persistent.Add(new KeyValuePair<Object, Func<Object, Delegate>>(target, call)); m_listeners.Add(call(target)); }
		public void RemoveAllListeners() { m_listeners.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }
		public void Invoke() { foreach (UnityAction l in m_listeners.ToArray()) l(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in m_listeners.ToArray()) l(arg0); }
	}
}
