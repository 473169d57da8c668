// Stand-in for UniRx's core: IObservable, Unit, the Observable operators, Subscribe and AddTo.
// Plain operators are handed on to System.Reactive; Timer runs as a coroutine on the frame loop.
extern alias SystemReactive;
using System;
using System.Collections;
using UnityEngine;
using UniRx.Triggers;
using Rx = SystemReactive::System.Reactive.Linq.Observable;
using RxSubscribe = SystemReactive::System.ObservableExtensions;

namespace UniRx
{
	/// <summary>UniRx's own name for a stream (the game names it without importing System).</summary>
	public interface IObservable<out T> : System.IObservable<T> { }

	/// <summary>The value of streams that carry no data (a click, a frame).</summary>
	public struct Unit { }

	/// <summary>Hands a System.Reactive stream out under UniRx's IObservable.</summary>
	sealed class Stream<T> : IObservable<T>
	{
		readonly System.IObservable<T> m_source;

		public Stream(System.IObservable<T> source) { m_source = source; }

		public IDisposable Subscribe(System.IObserver<T> observer) { return m_source.Subscribe(observer); }
	}

	public static class Observable
	{
		internal static IObservable<T> Wrap<T>(System.IObservable<T> source) { return new Stream<T>(source); }

		/// <summary>One value (0) after the given game time, then completes.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Wrap(Rx.Create<long>(observer => {
				var dispatcher = MainThreadDispatcher.Instance;
				var co = dispatcher.StartCoroutine(Wait((float)dueTime.TotalSeconds, observer));
				return () => dispatcher.StopCoroutine(co);
			}));
		}

		static IEnumerator Wait(float seconds, System.IObserver<long> observer)
		{
			// WaitForSeconds resumes on a later frame even for zero, so Timer(...).Repeat() runs once a frame at most.
			yield return new WaitForSeconds(seconds);
			observer.OnNext(0L);
			observer.OnCompleted();
		}

		public static IObservable<T> Repeat<T>(this System.IObservable<T> source) { return Wrap(Rx.Repeat(source)); }
		public static IObservable<T> Where<T>(this System.IObservable<T> source, Func<T, bool> predicate) { return Wrap(Rx.Where(source, predicate)); }
		public static IObservable<TResult> Select<T, TResult>(this System.IObservable<T> source, Func<T, TResult> selector) { return Wrap(Rx.Select(source, selector)); }
		public static IObservable<TResult> SelectMany<T, TResult>(this System.IObservable<T> source, Func<T, System.IObservable<TResult>> selector) { return Wrap(Rx.SelectMany(source, selector)); }
		public static IObservable<T> Do<T>(this System.IObservable<T> source, Action<T> onNext) { return Wrap(Rx.Do(source, onNext)); }
		public static IObservable<T> Take<T>(this System.IObservable<T> source, int count) { return Wrap(Rx.Take(source, count)); }
		public static IObservable<T> TakeWhile<T>(this System.IObservable<T> source, Func<T, bool> predicate) { return Wrap(Rx.TakeWhile(source, predicate)); }

		/// <summary>The first value, then completes (a stream operator: it does not block).</summary>
		public static IObservable<T> First<T>(this System.IObservable<T> source) { return Wrap(Rx.FirstAsync(source)); }
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this System.IObservable<T> source) { return RxSubscribe.Subscribe(source); }
		public static IDisposable Subscribe<T>(this System.IObservable<T> source, Action<T> onNext) { return RxSubscribe.Subscribe(source, onNext); }
	}

	public static class DisposableExtensions
	{
		/// <summary>Disposes the subscription when the component's GameObject is destroyed.</summary>
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			var trigger = component.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null) trigger = component.gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.Add(disposable);
			return disposable;
		}
	}

	/// <summary>The hidden object whose coroutines run UniRx's timers (kept across scene loads).</summary>
	sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher s_instance;

		public static MainThreadDispatcher Instance
		{
			get {
				if (s_instance == null) {
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<MainThreadDispatcher>();
				}
				return s_instance;
			}
		}
	}
}
