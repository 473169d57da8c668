// Stand-in for the values a Unity scene saves that the code relies on and no code sets: numbers,
// texts and the listeners wired in the editor. For a scene N, the file Scenes/N.json in the
// settings folder (src/Resources) is applied to the built scene: a key names a serialized field
// or property of the object at hand ("waitTime": 3, "charaCountData": {...}), a component on it
// ("Text": {"text": "..."}), its child objects ("children": {"name": {...}}), or, for an event,
// the root component's method the editor wired to it ("onClick": "ChangeLoadingView(false)").
// An array or list is given as a JSON array: its saved elements, in order.
using System;
using System.Collections;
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
				} else if (current is GameObject g) {
					Apply(g, null, p.Value, root);
				} else if (current is Component component) {
					Apply(component.gameObject, component, p.Value, root);
				} else if (p.Value.ValueKind == JsonValueKind.Array) {
					Set(member, target, Elements(go, (IList)current, type, p.Value, root));
				} else if (p.Value.ValueKind == JsonValueKind.Object) {
					current = current ?? Activator.CreateInstance(type, true);
					Apply(go, current, p.Value, root);
					Set(member, target, current);
				} else {
					Set(member, target, Convert(p.Value, type));
				}
			}
		}

		// The saved elements of an array or list: element i is the built one at i (or a new one) with the JSON's i-th value applied.
		static IList Elements(GameObject go, IList current, Type type, JsonElement spec, Component root)
		{
			var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			var items = spec.EnumerateArray().ToArray();
			var result = type.IsArray ? (IList)Array.CreateInstance(elementType, items.Length) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < items.Length; i++) {
				object element;
				if (items[i].ValueKind != JsonValueKind.Object) element = Convert(items[i], elementType);
				else {
					element = current != null && i < current.Count ? current[i] : null;
					if (element is GameObject g) Apply(g, null, items[i], root);
					else if (element is Component c) Apply(c.gameObject, c, items[i], root);
					else {
						element = element ?? Activator.CreateInstance(elementType, true);
						Apply(go, element, items[i], root);
					}
				}
				if (type.IsArray) result[i] = element; else result.Add(element);
			}
			return result;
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
