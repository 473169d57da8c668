// Stand-in for Unity's player loop. The host (the Player, the tests) calls Frames.Step():
// time advances by a fixed amount a frame; Start, Update, coroutines, LateUpdate,
// end-of-frame coroutines and pending Destroy calls run in Unity's order. While a network
// request is in flight a frame waits for it in real time, so a request gets its real time
// before any timeout counts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class Frames
	{
		public const float FrameSeconds = 1f / 30f;

		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		static int s_pendingNetwork;
		static readonly AutoResetEvent s_networkDone = new AutoResetEvent(false);
		internal static int s_suspend;

		/// <summary>Raised once a frame, after the scripts' Update (UniRx's frame stream runs on it).</summary>
		public static event Action Updated;
		/// <summary>Raised once a frame, after LateUpdate.</summary>
		public static event Action LateUpdated;

		internal static bool Suspended { get { return s_suspend > 0; } }
		public static int FrameCount { get; private set; }
		public static bool NetworkBusy { get { return s_pendingNetwork > 0; } }

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb && !s_behaviours.Contains(mb)) s_behaviours.Add(mb);
		}
		internal static void AddCoroutine(Coroutine co) { s_coroutines.Add(co); }
		internal static void ScheduleDestroy(Object obj, float t) { s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t)); }

		internal static void NetworkStarted() { Interlocked.Increment(ref s_pendingNetwork); }
		internal static void NetworkFinished() { Interlocked.Decrement(ref s_pendingNetwork); s_networkDone.Set(); }

		/// <summary>Builds objects without running their Awake/OnEnable until the block ends.</summary>
		internal static void Suspend() { s_suspend++; }
		internal static void Resume() { s_suspend--; }

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			if (s_pendingNetwork > 0) s_networkDone.WaitOne(TimeSpan.FromSeconds(FrameSeconds));
			FrameCount++;
			Time.Advance(FrameSeconds);

			var behaviours = s_behaviours.ToArray();
			foreach (var b in behaviours) {
				if (Live(b) && !b.m_started) { b.m_started = true; Messages.Send(b, "Start"); }
			}
			foreach (var b in behaviours) if (Live(b) && b.m_started) Messages.Send(b, "Update");
			Raise(Updated);

			foreach (var co in s_coroutines.ToArray()) if (!co.m_done && !co.m_endOfFrame && co.Ready) co.Step();
			foreach (var b in behaviours) if (Live(b) && b.m_started) Messages.Send(b, "LateUpdate");
			Raise(LateUpdated);
			foreach (var co in s_coroutines.ToArray()) if (!co.m_done && co.m_endOfFrame) { co.m_endOfFrame = false; co.Step(); }
			s_coroutines.RemoveAll(c => c.m_done);

			foreach (var d in s_destroys.ToArray()) {
				if (Time.s_time < d.Value) continue;
				s_destroys.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			s_behaviours.RemoveAll(b => b.m_destroyed);
		}

		/// <summary>A press of the screen at a point: the mouse button is down during the next frame and up in the one after.</summary>
		public static void Press(Vector2 position)
		{
			Input.mousePosition = position;
			Input.s_downFrame = FrameCount + 1;
		}

		/// <summary>A press of a key (the Android back key is Escape): held during the next frame, up in the one after.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.s_key = key;
			Input.s_keyFrame = FrameCount + 1;
		}

		/// <summary>Runs frames for the given time at normal speed (also while the game is paused or sped up).</summary>
		public static void Run(float seconds)
		{
			var end = Time.s_unscaled + seconds;
			while (Time.s_unscaled < end - 1e-6) Step();
		}

		/// <summary>Destroys every object and starts time again (a new run of the player).</summary>
		public static void Reset()
		{
			foreach (var o in Object.AllLive()) {
				if (o is GameObject g && g.transform.parent == null) g.DestroyNow();
			}
			foreach (var o in Object.AllLive()) o.DestroyNow();
			s_behaviours.Clear(); s_coroutines.Clear(); s_destroys.Clear();
			SceneManagement.SceneManager.ResetScenes();
			Time.Reset();
			FrameCount = 0;
			Input.s_downFrame = -1;
			Input.s_keyFrame = -1;
			Debug.ClearErrors();
		}

		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy && b.m_enabledCalled; }

		static void Raise(Action a)
		{
			if (a == null) return;
			foreach (Action h in a.GetInvocationList()) {
				try { h(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	public static class Time
	{
		internal static double s_time, s_unscaled;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)s_time; } }
		public static float realtimeSinceStartup { get { return (float)s_unscaled; } }
		public static int frameCount { get { return Frames.FrameCount; } }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			s_unscaled += dt;
			s_time += deltaTime;
		}
		internal static void Reset() { s_time = s_unscaled = 0; deltaTime = unscaledDeltaTime = 0f; timeScale = 1f; }
	}
}
