// Stand-in for the values a Unity scene saves that the code relies on and no code sets: numbers,
// texts and the listeners wired in the editor. For a scene N, the file Scenes/N.json in the
// settings folder (src/Resources) is applied to the built scene: a key names a serialized field
// or property of the object at hand ("waitTime": 3, "charaCountData": {...}), a component on it
// ("Text": {"text": "..."}), its child objects ("children": {"name": {...}}), for an object
// reference the object at a path under the object at hand, made when missing ("pageNum":
// "scrollPager/pageNumText"), for an array the elements given in a list (the others dropped),
// or, for an event, the root component's method the editor wired to it ("onClick":
// "ChangeLoadingView(false)").
using System;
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
			if (!File.Exists(file)) return;
			using (var doc = JsonDocument.Parse(File.ReadAllText(file))) {
				Apply(root, rootComponent, doc.RootElement, rootComponent);
			}
		}

		static void Apply(GameObject go, object target, JsonElement spec, Component root)
		{
			foreach (var p in spec.EnumerateObject()) {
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
				if (member == null) {
					var componentType = SceneBuilder.FindType(p.Name);
					if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)) throw new ArgumentException("Scene values: no member or component " + p.Name);
					Apply(go, go.GetComponent(componentType), p.Value, root);
					continue;
				}
				var type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
				var current = member is FieldInfo ff ? ff.GetValue(target) : ((PropertyInfo)member).GetValue(target);
				if (typeof(UnityEventBase).IsAssignableFrom(type)) {
					Wire((UnityEventBase)current, p.Value.GetString(), root);
				} else {
					Set(member, target, Value(go, current, type, p.Value, root));
				}
			}
		}

		static object Value(GameObject go, object current, Type type, JsonElement spec, Component root)
		{
			if (spec.ValueKind == JsonValueKind.String && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return Reference(go, spec.GetString(), type);
			if (spec.ValueKind == JsonValueKind.Array && type.IsArray) {
				// the elements given, in order; the built objects of the others are dropped
				var items = current as Array;
				var kept = Array.CreateInstance(type.GetElementType(), spec.GetArrayLength());
				int i = 0;
				foreach (var e in spec.EnumerateArray()) {
					kept.SetValue(Value(go, items != null && i < items.Length ? items.GetValue(i) : null, type.GetElementType(), e, root), i);
					i++;
				}
				for (; items != null && i < items.Length; i++) {
					var dropped = items.GetValue(i) is Component c ? c.gameObject : items.GetValue(i) as GameObject;
					if (dropped != null && dropped != go && dropped.transform.IsChildOf(go.transform)) Object.DestroyImmediate(dropped);
				}
				return kept;
			}
			if (current is GameObject g) {
				Apply(g, null, spec, root);
			} else if (current is Component component) {
				Apply(component.gameObject, component, spec, root);
			} else if (spec.ValueKind == JsonValueKind.Object) {
				current = current ?? Activator.CreateInstance(type, true);
				Apply(go, current, spec, root);
			} else {
				return Convert(spec, type);
			}
			return current;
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

		static object Reference(GameObject go, string path, Type type)
		{
			var t = go.transform;
			foreach (var part in path.Split('/')) {
				var child = t.Find(part);
				if (child == null) {
					child = new GameObject(part) { IsStandIn = true }.transform;
					child.SetParent(t, false);
				}
				t = child;
			}
			return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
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

		// "Method" or "Method(literal)": the root component's method, called with the literal, or
		// with the event's own argument when the method takes one and no literal is given.
		static void Wire(UnityEventBase unityEvent, string call, Component root)
		{
			var open = call.IndexOf('(');
			var name = open < 0 ? call : call.Substring(0, open);
			var literal = open < 0 ? null : call.Substring(open + 1, call.Length - open - 2).Trim();
			var method = root.GetType().GetMethods(Members).First(m => m.Name == name);
			var parameters = method.GetParameters();
			Action<object> invoke = arg => {
				object[] args = null;
				if (parameters.Length == 1) args = new[] { literal != null ? System.Convert.ChangeType(literal.Trim('"'), parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : arg };
				method.Invoke(root, args);
			};
			var baseType = unityEvent.GetType();
			while (baseType.BaseType != typeof(UnityEventBase)) baseType = baseType.BaseType;
			if (!baseType.IsGenericType) {
				((UnityEvent)unityEvent).AddListener(() => invoke(null));
				return;
			}
			var listener = typeof(SceneValues).GetMethod(nameof(Listener), BindingFlags.Static | BindingFlags.NonPublic)
				.MakeGenericMethod(baseType.GetGenericArguments()).Invoke(null, new object[] { invoke });
			baseType.GetMethod("AddListener").Invoke(unityEvent, new[] { listener });
		}

		static UnityAction<T> Listener<T>(Action<object> invoke) { return arg => invoke(arg); }
	}
}
