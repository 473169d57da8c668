// Stand-in for UniRx's UnityUIComponentExtensions: streams of the uGUI events the game listens to.
extern alias SystemReactive;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = SystemReactive::System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		/// <summary>A value each time the button's onClick is raised.</summary>
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return Observable.Wrap(Rx.Create<Unit>(observer => {
				UnityAction listener = () => observer.OnNext(default(Unit));
				button.onClick.AddListener(listener);
				return () => button.onClick.RemoveListener(listener);
			}));
		}

		/// <summary>The toggle's isOn at once, then each value its onValueChanged carries.</summary>
		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return Observable.Wrap(Rx.Create<bool>(observer => {
				observer.OnNext(toggle.isOn);
				return Listen(toggle.onValueChanged, observer);
			}));
		}

		/// <summary>Each normalized position the scroll rect's onValueChanged carries.</summary>
		public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect)
		{
			return Observable.Wrap(Rx.Create<Vector2>(observer => Listen(scrollRect.onValueChanged, observer)));
		}

		/// <summary>Sends the event's values to the observer until the returned action is called.</summary>
		static Action Listen<T>(UnityEvent<T> unityEvent, System.IObserver<T> observer)
		{
			UnityAction<T> listener = observer.OnNext;
			unityEvent.AddListener(listener);
			return () => unityEvent.RemoveListener(listener);
		}
	}
}
