// Stand-in for Unity's saved scene and prefab data. A scene named N is a root GameObject N
// carrying the component class named N (found by reflection); every serialized field of a
// component, GameObject or asset type is filled with a new child object (a detached prefab
// for fields named like prefabs) or a blank asset, arrays and lists with a few elements,
// recursively to a small depth. Objects made this way add a component when asked for one
// they don't have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class SceneBuilder
	{
		const int MaxDepth = 6;
		const int ArrayLength = 8;
		const int ObjectBudget = 20000;
		static int s_made;
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		static IEnumerable<Type> AllTypes()
		{
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } });
		}

		internal static Type FindComponentType(string name)
		{
			if (s_types.TryGetValue(name, out var t)) return t;
			t = AllTypes().Where(x => x.Name == name && typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract)
				.OrderBy(x => x.Namespace == null ? 1 : 0).FirstOrDefault();
			s_types[name] = t;
			return t;
		}

		internal static Type FindType(string name)
		{
			return AllTypes().Where(x => x.Name == name || x.FullName == name).OrderBy(x => x.Assembly == typeof(Object).Assembly ? 0 : 1).FirstOrDefault();
		}

		public static void Build(string name, Scene scene)
		{
			Frames.Suspend();
			GameObject root;
			try {
				s_made = 0;
				root = new GameObject(name) { IsStandIn = true };
				root.MoveToScene(scene);
				var type = FindComponentType(name);
				if (type != null) {
					var component = root.AddComponent(type);
					Fill(component, root, 0);
					SceneValues.Apply(name, root, component);
				}
			} finally {
				Frames.Resume();
			}
			root.Activate();
		}

		/// <summary>Adds a component to a stand-in object as saved data would have held it: its serialized fields filled.</summary>
		internal static Component AddSaved(GameObject go, Type type)
		{
			Component c;
			Frames.Suspend();
			try {
				s_made = 0;
				c = go.AddComponent(type);
				Fill(c, go, 1);
			} finally {
				Frames.Resume();
			}
			go.Activate();
			return c;
		}

		/// <summary>
		/// Completes a stand-in object that is about to be copied: the serialized fields left empty
		/// below the build depth are filled, as the saved prefab would have held them.
		/// </summary>
		internal static void Complete(GameObject go)
		{
			Frames.Suspend();
			try {
				s_made = 0;
				foreach (var g in go.Descendants(true, true).Where(g => g.IsStandIn).ToList()) {
					foreach (var c in g.m_components.ToArray()) {
						if (!(c is Transform) && !c.m_destroyed) Fill(c, g, 1);
					}
				}
			} finally {
				Frames.Resume();
			}
			go.Activate();
		}

		/// <summary>A blank placeholder object standing for a prefab or a loaded asset of the given type.</summary>
		internal static Object Placeholder(Type type, string name)
		{
			Frames.Suspend();
			try {
				s_made = 0;
				return (Object)Make(type, name, null, 0, true);
			} finally {
				Frames.Resume();
			}
		}

		static bool IsPrefabName(string n, Type type)
		{
			var l = n.ToLowerInvariant();
			return l.Contains("prefab") || l.Contains("prefub") || l.Contains("prefeb") || (n.EndsWith("Resource") && type == typeof(GameObject));
		}

		static void Fill(object target, GameObject owner, int depth)
		{
			if (depth >= MaxDepth || s_made > ObjectBudget) return;
			foreach (var f in SerializedFields.Fields(target.GetType())) {
				if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				var value = f.GetValue(target);
				if (value is Object uo ? uo : value != null) continue;
				var made = Make(f.FieldType, f.Name, owner, depth + 1, IsPrefabName(f.Name, f.FieldType));
				if (made != null) f.SetValue(target, made);
			}
		}

		static object Make(Type type, string name, GameObject owner, int depth, bool prefab)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray && type.GetArrayRank() == 1) {
				var et = type.GetElementType();
				int n = Fillable(et) ? ArrayLength : 0;
				var arr = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++) arr.SetValue(Make(et, name + i, owner, depth, prefab), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var et = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				if (Fillable(et)) for (int i = 0; i < ArrayLength; i++) list.Add(Make(et, name + i, owner, depth, prefab));
				return list;
			}
			if (typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				var ct = ConcreteComponent(type);
				if (type != typeof(GameObject) && ct == null) return null;
				// A reference to a game script on an object above it (saved data points back at its parents).
				if (type != typeof(GameObject) && !prefab && type.Assembly != typeof(Object).Assembly) {
					for (var t = owner != null ? owner.transform : null; t != null; t = t.parent) {
						var up = t.gameObject.GetComponentNoAdd(type);
						if (up != null) return up;
					}
				}
				s_made++;
				var go = new GameObject(name) { IsStandIn = true };
				if (prefab || owner == null) go.MoveToScene(default(Scene));
				else go.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject)) return go;
				if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
				var c = go.AddComponent(ct);
				Fill(c, go, depth);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(type)) {
				if (type.IsAbstract) return null;
				s_made++;
				var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				if (asset is ScriptableObject) Fill(asset, null, depth);
				return asset;
			}
			if (SerializedFields.IsSerializableClass(type)) {
				var o = Activator.CreateInstance(type, true);
				Fill(o, owner, depth);
				return o;
			}
			return null;
		}

		static bool Fillable(Type et)
		{
			return et == typeof(GameObject) || typeof(Object).IsAssignableFrom(et) || SerializedFields.IsSerializableClass(et);
		}

		static readonly Dictionary<Type, Type> s_only = new Dictionary<Type, Type>();
		/// <summary>The one component class that implements an interface, or null when there are none or several.</summary>
		internal static Type OnlyImplementation(Type type)
		{
			if (s_only.TryGetValue(type, out var c)) return c;
			var all = AllTypes().Where(x => type.IsAssignableFrom(x) && GameObject.CanAdd(x)).Take(2).ToList();
			return s_only[type] = all.Count == 1 ? all[0] : null;
		}

		static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();
		static Type ConcreteComponent(Type type)
		{
			if (type == typeof(GameObject)) return null;
			if (!type.IsAbstract && !type.IsInterface) return type;
			if (s_concrete.TryGetValue(type, out var c)) return c;
			c = AllTypes().Where(x => type.IsAssignableFrom(x) && !x.IsAbstract && !x.IsInterface && !x.ContainsGenericParameters && typeof(Component).IsAssignableFrom(x))
				.OrderBy(x => x.Assembly == typeof(Object).Assembly ? 0 : 1).ThenBy(x => x.FullName, StringComparer.Ordinal)
				.FirstOrDefault();
			s_concrete[type] = c;
			return c;
		}
	}

	// Which fields Unity serializes, and the deep copy that Instantiate makes.
	internal static class SerializedFields
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		public static FieldInfo[] Fields(Type type)
		{
			if (s_fields.TryGetValue(type, out var found)) return found;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool marked = f.IsDefined(typeof(SerializeField), true);
					if (!(f.IsPublic || marked)) continue;
					if (!IsSerializableType(f.FieldType)) continue;
					list.Add(f);
				}
			}
			return s_fields[type] = list.ToArray();
		}

		public static bool IsSerializableClass(Type t)
		{
			return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition
				&& (t.IsClass || (t.IsValueType && !t.IsPrimitive && !t.IsEnum)) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.");
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return IsSerializableClass(t);
		}

		public static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value) {
				// A null array, list or serializable class value stays null in this copy, unlike
				// Unity's Instantiate, whose serializer stores no null for these, so the copy gets
				// an empty array or list or a new default instance.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return value;
				case Array a: {
					var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
					return copy;
				}
				case Events.UnityEventBase e: {
					var copy = (Events.UnityEventBase)Activator.CreateInstance(e.GetType());
					foreach (var p in e.m_persistent) copy.AddPersistent(map.TryGetValue(p.Key, out var t) ? t : p.Key, p.Value);
					return copy;
				}
			}
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum) return value;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)value) list.Add(Copy(e, map, depth));
				return list;
			}
			// Past a nesting depth of ten, the copy shares the original's object. Unity's
			// serializer instead stops at its depth limit of ten and copies nothing deeper.
			if (depth > 10 || !IsSerializableClass(type)) return value;
			// The clone takes the value's runtime type, so a subclass instance stays a subclass
			// with all its fields. Unity, without SerializeReference, serializes a plain class by
			// the field's declared type and drops the subclass's extra fields.
			var clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}
	}

	internal static class Cloner
	{
		public static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			Frames.Suspend();
			try {
				var copy = MakeObjects(source, null, map);
				foreach (var pair in map.ToArray()) {
					if (pair.Key is Component c) SerializedFields.CopyFields(c, pair.Value, map, 0);
				}
				return copy;
			} finally {
				Frames.Resume();
			}
		}

		static GameObject MakeObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { IsStandIn = source.IsStandIn, tag = source.tag, layer = source.layer };
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (var c in source.m_components) {
				if (c is Transform || c.m_destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.Children()) MakeObjects(child.gameObject, go.transform, map);
			return go;
		}

		public static Object CloneAsset(Object original)
		{
			var clone = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
			SerializedFields.CopyFields(original, clone, new Dictionary<Object, Object>(), 0);
			return clone;
		}
	}
}
