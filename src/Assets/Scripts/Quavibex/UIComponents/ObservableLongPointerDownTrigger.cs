/*
 * Emits a repeating signal while the pointer is held on this object. Pointer down starts a timer,
 * and each Update adds the frame time and notifies every subscriber once IntervalSecond has
 * passed; pointer up, exit or disabling stops the timer. Subscribers are kept in a list created on
 * the first subscription. Disposing a subscription removes its observer, and destroying the
 * component completes all observers and drops the list.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quavibex
{
	/// <summary>
	/// 押している間、IntervalSecond毎に通知するトリガー
	/// </summary>
	public class ObservableLongPointerDownTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		/// <summary>長押しとみなす秒数</summary>
		public const float LongPressSecond = 0.5f;

		/// <summary>押してから最初に通知するまで、その後の通知の間隔の秒数</summary>
		public float IntervalSecond = 0.1f;

		private bool m_isPressed;
		private float m_pressedTime;
		private List<System.IObserver<Unit>> m_observers;

		public IObservable<Unit> OnLongPointerDownAsObservable()
		{
			return new LongPointerDownObservable(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_isPressed = true;
			m_pressedTime = 0f;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			m_isPressed = false;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			m_isPressed = false;
		}

		private void OnDisable()
		{
			m_isPressed = false;
		}

		private void Update()
		{
			if (!m_isPressed)
			{
				return;
			}
			m_pressedTime += Time.deltaTime;
			if (m_pressedTime < IntervalSecond)
			{
				return;
			}
			// Resetting to 0 drops any overshoot, e.g. with an interval of 0.1 and frames of 0.06
			// s the signal fires at 0.12 and then every second frame.
			m_pressedTime = 0f;
			if (m_observers == null)
			{
				return;
			}
			// Iterating a copy lets an observer dispose its subscription inside OnNext without
			// breaking the loop.
			foreach (var observer in m_observers.ToArray())
			{
				observer.OnNext(default(Unit));
			}
		}

		private void OnDestroy()
		{
			if (m_observers == null)
			{
				return;
			}
			foreach (var observer in m_observers.ToArray())
			{
				observer.OnCompleted();
			}
			m_observers = null;
		}

		private class LongPointerDownObservable : IObservable<Unit>
		{
			private readonly ObservableLongPointerDownTrigger m_trigger;

			public LongPointerDownObservable(ObservableLongPointerDownTrigger trigger)
			{
				m_trigger = trigger;
			}

			public System.IDisposable Subscribe(System.IObserver<Unit> observer)
			{
				if (m_trigger.m_observers == null)
				{
					m_trigger.m_observers = new List<System.IObserver<Unit>>();
				}
				m_trigger.m_observers.Add(observer);
				return new Subscription(m_trigger, observer);
			}
		}

		private class Subscription : System.IDisposable
		{
			private readonly ObservableLongPointerDownTrigger m_trigger;
			private readonly System.IObserver<Unit> m_observer;

			public Subscription(ObservableLongPointerDownTrigger trigger, System.IObserver<Unit> observer)
			{
				m_trigger = trigger;
				m_observer = observer;
			}

			public void Dispose()
			{
				// After the component is destroyed the list is null, so disposing then does
				// nothing.
				if (m_trigger.m_observers != null)
				{
					m_trigger.m_observers.Remove(m_observer);
				}
			}
		}
	}
}
