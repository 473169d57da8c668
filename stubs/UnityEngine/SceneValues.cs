// Stand-in for the values a Unity scene saves that the code relies on and no code sets: numbers,
// texts and the listeners wired in the editor. For a scene N, the file Scenes/N.json in the
// settings folder (src/Resources; when the host points it elsewhere and that folder has none, the
// build's) is applied to the built scene: a key names a serialized field
// or property of the object at hand ("waitTime": 3, "charaCountData": {...}), a component on it
// ("Text": {"text": "..."}), its child objects ("children": {"name": {...}}), an object it refers
// to, by its path from the object at hand or else from the scene's root, made there when missing ("group": "sortToggleGroup";
// "" for the object itself), an asset it refers to, by name ("sprite": "leader"), the elements of
// an array or list as saved ("panels": [{}, {}, ...]: that many, each given its values), or, for an event,
// the root component's method the editor wired to it ("onClick": "ChangeLoadingView(false)").
// Objects the builder made for a reference or an element the scene replaces or drops are removed.
// A listener may also call a component's method above the object ("SettingSlider.ChangeSlider"),
// and an object may be saved inactive ("active": false).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class SceneValues
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Apply(string sceneName, GameObject root, Component rootComponent)
		{
			var file = Path.Combine(Resources.SettingsFolder, "Scenes", sceneName + ".json");
			if (!File.Exists(file)) file = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes", sceneName + ".json");
			if (!File.Exists(file)) return;
			using (var doc = JsonDocument.Parse(File.ReadAllText(file))) {
				Apply(root, rootComponent, doc.RootElement, rootComponent);
			}
		}

		static void Apply(GameObject go, object target, JsonElement spec, Component root)
		{
			foreach (var p in spec.EnumerateObject()) {
				if (p.Name == "active") {
					go.SetActive(p.Value.GetBoolean());
					continue;
				}
				if (p.Name == "children") {
					foreach (var c in p.Value.EnumerateObject()) {
						var child = go.transform.Find(c.Name)?.gameObject;
						if (child == null) {
							child = new GameObject(c.Name) { IsStandIn = true };
							child.transform.SetParent(go.transform, false);
						}
						Apply(child, null, c.Value, root);
					}
					continue;
				}
				var member = target == null ? null : Member(target.GetType(), p.Name);
				if (member == null && p.Name == "active") {
					go.SetActive(p.Value.GetBoolean());
					continue;
				}
				if (member == null) {
					var componentType = SceneBuilder.FindType(p.Name);
					if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)) throw new ArgumentException("Scene values: no member or component " + p.Name);
					Apply(go, go.GetComponent(componentType), p.Value, root);
					continue;
				}
				var type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
				var current = member is FieldInfo ff ? ff.GetValue(target) : ((PropertyInfo)member).GetValue(target);
				if (typeof(UnityEventBase).IsAssignableFrom(type)) {
					Wire((UnityEventBase)current, p.Value.GetString(), root, go);
				} else if (type.IsArray && p.Value.ValueKind == JsonValueKind.Array) {
					Set(member, target, Elements(go, (Array)current, type.GetElementType(), p.Name, p.Value, root));
				} else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && p.Value.ValueKind == JsonValueKind.Array) {
					var built = current == null ? null : ((IList)current).Cast<object>().ToArray();
					var list = (IList)Activator.CreateInstance(type);
					foreach (var element in Elements(go, built, type.GetGenericArguments()[0], p.Name, p.Value, root)) list.Add(element);
					Set(member, target, list);
				} else if (typeof(Object).IsAssignableFrom(type) && p.Value.ValueKind == JsonValueKind.String) {
					var reference = Reference(type, p.Value.GetString(), go, root, current);
					Set(member, target, reference);
					if (current != null && current != reference) Remove(current, p.Name, go);
				} else if (current is GameObject g) {
					Apply(g, null, p.Value, root);
				} else if (current is Component component) {
					Apply(component.gameObject, component, p.Value, root);
				} else if (p.Value.ValueKind == JsonValueKind.Object) {
					current = current ?? Activator.CreateInstance(type, true);
					Apply(go, current, p.Value, root);
					Set(member, target, current);
				} else {
					Set(member, target, Convert(p.Value, type));
				}
			}
		}

		// A saved reference: to an object by its path from the object at hand ("" for itself) or else
		// from the scene's root (also when the path leads to the very object the builder made for the
		// field), or to an asset by name.
		static Object Reference(Type type, string name, GameObject go, Component root, object made)
		{
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return SceneBuilder.Placeholder(type, name);
			var found = name == "" ? go.transform : go.transform.Find(name);
			var madeObject = made is Component mc ? mc.gameObject : made as GameObject;
			if (found == null || (madeObject != null && found.gameObject == madeObject)) found = root.transform.Find(name);
			if (found == null) found = Create(go.transform, name);
			return type == typeof(GameObject) ? found.gameObject : (Object)found.GetComponent(type);
		}

		// A saved object that the builder didn't make: a new one at that path under the object at hand.
		static Transform Create(Transform parent, string path)
		{
			foreach (var part in path.Split('/')) {
				var child = parent.Find(part);
				if (child == null) {
					child = new GameObject(part) { IsStandIn = true }.transform;
					child.SetParent(parent, false);
				}
				parent = child;
			}
			return parent;
		}

		// The array the scene saved: the built elements kept up to its length (the rest made for this
		// array are removed), more objects made as copies of the last one, each given its values.
		static Array Elements(GameObject go, Array built, Type elementType, string name, JsonElement spec, Component root)
		{
			var items = spec.EnumerateArray().ToArray();
			var array = Array.CreateInstance(elementType, items.Length);
			var last = built != null && built.Length > 0 ? built.GetValue(built.Length - 1) as Object : null;
			var lastObject = last is Component lc ? lc.gameObject : last as GameObject;
			for (int i = 0; i < items.Length; i++) {
				object element = built != null && i < built.Length ? built.GetValue(i) : null;
				if (element == null && last != null) {
					var copy = Object.Instantiate(last, lastObject != null ? lastObject.transform.parent : null);
					copy.name = name + i;
					element = copy;
				}
				if (items[i].ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(elementType)) element = Reference(elementType, items[i].GetString(), go, root, element);
				else if (items[i].ValueKind != JsonValueKind.Object) element = Convert(items[i], elementType);
				else if (element is GameObject eg) Apply(eg, null, items[i], root);
				else if (element is Component ec) Apply(ec.gameObject, ec, items[i], root);
				else if (!typeof(Object).IsAssignableFrom(elementType)) Apply(go, element = element ?? Activator.CreateInstance(elementType, true), items[i], root);
				array.SetValue(element, i);
			}
			for (int i = items.Length; built != null && i < built.Length; i++) {
				var extra = built.GetValue(i);
				if (extra is Object) Remove(extra, name + i, null);
				else if (extra != null) foreach (var f in SerializedFields.Fields(extra.GetType())) Remove(f.GetValue(extra), f.Name, go);
			}
			return array;
		}

		// Removes an object the builder made for a value the scene replaces: named after it (and under its owner).
		static void Remove(object made, string name, GameObject owner)
		{
			var o = made is Component c ? c.gameObject : made as GameObject;
			if (o != null && o.name == name && (owner == null || o.transform.parent == owner.transform)) Object.Destroy(o);
		}

		static MemberInfo Member(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType) {
				var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null) return f;
				var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		static void Set(MemberInfo member, object target, object value)
		{
			if (member is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)member).SetValue(target, value);
		}

		static object Convert(JsonElement e, Type type)
		{
			if (type == typeof(string)) return e.GetString();
			if (type == typeof(bool)) return e.GetBoolean();
			if (type.IsEnum) return Enum.Parse(type, e.GetString());
			return System.Convert.ChangeType(e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
		}

		// "Method" or "Method(literal)": the root component's method ("Type.Method": that of the
		// component Type on the event's object or above it), called with the literal, or with the
		// event's own argument when the method takes one and no literal is given.
		static void Wire(UnityEventBase unityEvent, string call, Component root, GameObject go)
		{
			var open = call.IndexOf('(');
			var name = open < 0 ? call : call.Substring(0, open);
			var literal = open < 0 ? null : call.Substring(open + 1, call.Length - open - 2).Trim();
			var owner = root;
			var dot = name.IndexOf('.');
			if (dot >= 0) {
				owner = go.GetComponentInParent(SceneBuilder.FindComponentType(name.Substring(0, dot)));
				name = name.Substring(dot + 1);
			}
			var method = owner.GetType().GetMethods(Members).First(m => m.Name == name);
			var parameters = method.GetParameters();
			Action<object, object> invoke = (target, arg) => {
				object[] args = null;
				if (parameters.Length == 1) args = new[] { literal != null ? System.Convert.ChangeType(literal.Trim('"'), parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : arg };
				method.Invoke(target, args);
			};
			var baseType = unityEvent.GetType();
			while (baseType.BaseType != typeof(UnityEventBase)) baseType = baseType.BaseType;
			if (!baseType.IsGenericType) {
				unityEvent.AddPersistent(owner, target => (UnityAction)(() => invoke(target, null)));
				return;
			}
			var listener = typeof(SceneValues).GetMethod(nameof(Listener), BindingFlags.Static | BindingFlags.NonPublic)
				.MakeGenericMethod(baseType.GetGenericArguments());
			unityEvent.AddPersistent(owner, target => (Delegate)listener.Invoke(null, new object[] { (Action<object>)(arg => invoke(target, arg)) }));
		}

		static UnityAction<T> Listener<T>(Action<object> invoke) { return arg => invoke(arg); }
	}
}
