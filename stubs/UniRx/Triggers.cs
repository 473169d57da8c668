// Stand-in for UniRx.Triggers: Update and pointer streams of a GameObject, served by trigger
// components that the engine stand-in's frame loop and pointer events drive, and AddTo's destroy trigger.
extern alias SystemReactive;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SystemReactive::System.Reactive.Subjects;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		/// <summary>A value every frame, from the GameObject's Update, while it is active; completes when it is destroyed.</summary>
		public static IObservable<Unit> UpdateAsObservable(this Component component) { return Trigger<ObservableUpdateTrigger>(component).Stream(); }
		public static IObservable<PointerEventData> OnPointerEnterAsObservable(this Component component) { return Trigger<ObservablePointerEnterTrigger>(component).Stream(); }
		public static IObservable<PointerEventData> OnPointerExitAsObservable(this Component component) { return Trigger<ObservablePointerExitTrigger>(component).Stream(); }

		static T Trigger<T>(Component component) where T : Component
		{
			var trigger = component.GetComponent<T>();
			if (trigger == null) trigger = component.gameObject.AddComponent<T>();
			return trigger;
		}
	}

	/// <summary>A component that sends what Unity calls on it down a stream, which ends when it is destroyed.</summary>
	abstract class ObservableTrigger<T> : MonoBehaviour
	{
		Subject<T> m_subject;

		public IObservable<T> Stream()
		{
			if (m_subject == null) m_subject = new Subject<T>();
			return Observable.Wrap(m_subject);
		}
		protected void Send(T value) { if (m_subject != null) m_subject.OnNext(value); }
		void OnDestroy() { if (m_subject != null) m_subject.OnCompleted(); }
	}

	sealed class ObservableUpdateTrigger : ObservableTrigger<Unit>
	{
		void Update() { Send(default(Unit)); }
	}

	sealed class ObservablePointerEnterTrigger : ObservableTrigger<PointerEventData>, IPointerEnterHandler
	{
		public void OnPointerEnter(PointerEventData eventData) { Send(eventData); }
	}

	sealed class ObservablePointerExitTrigger : ObservableTrigger<PointerEventData>, IPointerExitHandler
	{
		public void OnPointerExit(PointerEventData eventData) { Send(eventData); }
	}

	/// <summary>Disposes what AddTo gave it when its GameObject is destroyed.</summary>
	sealed class ObservableDestroyTrigger : MonoBehaviour
	{
		List<IDisposable> m_disposables;

		public void Add(IDisposable disposable)
		{
			if (m_disposables == null) m_disposables = new List<IDisposable>();
			m_disposables.Add(disposable);
		}
		void OnDestroy()
		{
			if (m_disposables == null) return;
			foreach (var d in m_disposables) d.Dispose();
			m_disposables = null;
		}
	}
}
