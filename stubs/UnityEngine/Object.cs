// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's
// "destroyed equals null" comparison, Instantiate (a deep copy) and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal static readonly List<Object> s_live = new List<Object>();

		int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name;

		public Object() { s_live.Add(this); }

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !IsAlive(this)); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = IsAlive(a), aliveB = IsAlive(b);
			if (!aliveA || !aliveB) return aliveA == aliveB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		// Destruction --------------------------------------------------------
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			Frames.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// This stub ignores allowDestroyingAssets and destroys any live object at once; Unity
		/// refuses to destroy an asset unless this flag is true and logs an error instead.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			obj.DestroyNow();
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
			s_live.Remove(this);
		}

		// Finding ------------------------------------------------------------
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			return s_live.Where(o => type.IsInstanceOfType(o) && !o.m_destroyed && IsActiveSceneObject(o)).ToArray();
		}
		static bool IsActiveSceneObject(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go == null) return false;
			if (!go.activeInHierarchy || !go.scene.IsValid()) return false;
			var b = o as Behaviour;
			return b == null || b.enabled;
		}
		internal static IEnumerable<Object> AllLive() { return s_live.ToArray(); }

		// Instantiation ------------------------------------------------------
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, position, rotation, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			var copy = Instantiate(original, parent, false);
			var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceObject == null) {
				var clone = Cloner.CloneAsset(original);
				clone.name = original.name + "(Clone)";
				return clone;
			}
			if (sourceObject.IsStandIn) SceneBuilder.Complete(sourceObject);
			var map = new Dictionary<Object, Object>();
			var copy = Cloner.CloneHierarchy(sourceObject, map);
			copy.name = sourceObject.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, instantiateInWorldSpace);
			else copy.MoveToScene(SceneManagement.SceneManager.ActiveSceneForNewObjects);
			copy.Activate();
			return original is GameObject ? copy : map[original];
		}
	}
}
