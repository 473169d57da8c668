// Stand-in for Unity's coroutines and yield instructions: a coroutine runs its IEnumerator
// (and the ones it yields, nested) step by step from the frame loop. A coroutine that throws stops,
// and one that waits on it never goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal string m_methodName;
		internal bool m_done, m_failed, m_endOfFrame;
		Func<bool> m_ready;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		internal bool Ready { get { return m_ready == null || m_ready(); } }

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		internal void Step()
		{
			m_ready = null;
			while (!m_done) {
				var top = m_stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					m_failed = true;
					Stop();
					return;
				}
				if (m_done) return;
				if (!more) {
					m_stack.Pop();
					if (m_stack.Count == 0) { Stop(); return; }
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
				int frame = Frames.FrameCount;
				switch (current) {
					case WaitForSeconds w: { var at = Time.s_time + w.m_Seconds; m_ready = () => Time.s_time >= at - 1e-6; break; }
					case WaitForEndOfFrame _: m_endOfFrame = true; break;
					case Coroutine c: m_ready = () => c.m_done && !c.m_failed && Frames.FrameCount > frame; break;
					case AsyncOperation op: m_ready = () => op.isDone && Frames.FrameCount > frame; break;
					default: m_ready = () => Frames.FrameCount > frame; break;
				}
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_isDone;
		public virtual bool isDone { get { return m_isDone; } }
		/// <summary>
		/// Progress is only 0 or 1 here, whereas Unity reports fractional progress while an
		/// operation runs.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Unity calls a handler added after the operation is done straight away; here it never
		/// fires, and AssetBundleRequest completes before it is returned.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			m_isDone = true;
			completed?.Invoke(this);
		}
	}
}
