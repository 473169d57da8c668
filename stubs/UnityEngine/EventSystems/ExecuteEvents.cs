// Stand-in for UnityEngine.EventSystems.ExecuteEvents: sends an event to the enabled
// components of an object that handle it, or to the first such object up the parent chain.
// The host delivers a touch through it (enter, down, up, click), as the input module does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (!(data is T)) throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting " + typeof(T).Name);
			return (T)(object)data;
		}

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

		// Calls every handler on the object; a handler that throws is logged and the rest still run.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = Handlers<T>(target);
			foreach (var h in handlers) {
				try {
					functor(h, eventData);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			foreach (var go in Chain(root)) {
				if (Execute(go, eventData, callbackFunction)) return go;
			}
			return null;
		}

		static List<GameObject> Chain(GameObject root)
		{
			var chain = new List<GameObject>();
			for (var t = root != null ? root.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
			return chain;
		}

		// Components of an active object that implement T; a Behaviour only while enabled.
		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy) return list;
			foreach (var h in go.GetComponents<T>()) {
				if (h is Behaviour b && !b.isActiveAndEnabled) continue;
				list.Add(h);
			}
			return list;
		}
	}
}
