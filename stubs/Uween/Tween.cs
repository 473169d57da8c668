// Stand-in for Uween's tweens: components that move one value of their GameObject (alpha,
// position, scale, colour) to an end value over a duration on the engine's frame loop, then
// call their Then callbacks. A GameObject has one tween of each kind: Add on an object that
// already has that kind restarts it with the new end value and no callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Uween
{
	public abstract class Tween : MonoBehaviour
	{
		float m_duration, m_delay, m_elapsed;
		bool m_running;
		Func<float, float> m_easing;
		readonly List<Action> m_callbacks = new List<Action>();

		/// <summary>True once the tween has reached its end (or was never started).</summary>
		public bool IsComplete { get { return !m_running; } }

		protected static T Get<T>(GameObject g, float duration) where T : Tween
		{
			var tween = g.GetComponent<T>();
			if (tween == null) tween = g.AddComponent<T>();
			tween.m_duration = duration;
			tween.m_delay = 0f;
			tween.m_elapsed = 0f;
			tween.m_easing = null;
			tween.m_callbacks.Clear();
			tween.m_running = true;
			return tween;
		}

		internal void SetDelay(float delay) { m_delay = delay; }
		internal void SetEasing(Func<float, float> easing) { m_easing = easing; }
		internal void AddCallback(Action callback) { if (callback != null) m_callbacks.Add(callback); }

		/// <summary>Puts the value at its end now and calls the callbacks.</summary>
		public void Skip()
		{
			if (m_running) Finish();
		}

		// Sets the value for the eased progress t (0 at the start, 1 at the end).
		protected abstract void Apply(float t);

		void Update()
		{
			if (!m_running) return;
			m_elapsed += Time.deltaTime;
			var time = m_elapsed - m_delay;
			if (time < 0f) return;
			if (time >= m_duration) { Finish(); return; }
			var t = time / m_duration;
			Apply(m_easing != null ? m_easing(t) : t);
		}

		void Finish()
		{
			Apply(1f);
			m_running = false;
			// A callback may Add this tween again; that start stands.
			var callbacks = m_callbacks.ToArray();
			m_callbacks.Clear();
			foreach (var callback in callbacks) callback();
		}

		internal static T First<T>(Component c) where T : Component
		{
			var found = c.GetComponents<T>();
			return found.Length > 0 ? found[0] : null;
		}
	}

	/// <summary>A tween that moves nothing: it only waits its duration.</summary>
	public class TweenNull : Tween
	{
		public static TweenNull Add(GameObject g, float duration) { return Get<TweenNull>(g, duration); }
		protected override void Apply(float t) { }
	}

	// One float ---------------------------------------------------------------------
	public abstract class TweenVec1 : Tween
	{
		float m_from, m_to;

		protected abstract float value { get; set; }

		// Gets or restarts the tween of kind T on g, from its value now to the end value to.
		protected static T Begin<T>(GameObject g, float duration, float to) where T : TweenVec1
		{
			var tween = Get<T>(g, duration);
			tween.m_from = tween.value;
			tween.m_to = to;
			return tween;
		}

		public TweenVec1 From(float from)
		{
			m_from = from;
			value = from;
			return this;
		}

		protected override void Apply(float t) { value = m_from + (m_to - m_from) * t; }
	}

	/// <summary>Alpha of the object's Graphic, or else of its CanvasGroup.</summary>
	public class TweenA : TweenVec1
	{
		public static TweenA Add(GameObject g, float duration, float to) { return Begin<TweenA>(g, duration, to); }

		protected override float value
		{
			get {
				var graphic = First<Graphic>(this);
				if (graphic != null) return graphic.color.a;
				var group = First<CanvasGroup>(this);
				return group != null ? group.alpha : 1f;
			}
			set {
				var graphic = First<Graphic>(this);
				if (graphic != null) {
					var c = graphic.color;
					c.a = value;
					graphic.color = c;
					return;
				}
				var group = First<CanvasGroup>(this);
				if (group != null) group.alpha = value;
			}
		}
	}

	public class TweenX : TweenVec1
	{
		public static TweenX Add(GameObject g, float duration, float to) { return Begin<TweenX>(g, duration, to); }

		protected override float value
		{
			get { return transform.localPosition.x; }
			set { var p = transform.localPosition; p.x = value; transform.localPosition = p; }
		}
	}

	public class TweenY : TweenVec1
	{
		public static TweenY Add(GameObject g, float duration, float to) { return Begin<TweenY>(g, duration, to); }

		protected override float value
		{
			get { return transform.localPosition.y; }
			set { var p = transform.localPosition; p.y = value; transform.localPosition = p; }
		}
	}

	public class TweenSX : TweenVec1
	{
		public static TweenSX Add(GameObject g, float duration, float to) { return Begin<TweenSX>(g, duration, to); }

		protected override float value
		{
			get { return transform.localScale.x; }
			set { var s = transform.localScale; s.x = value; transform.localScale = s; }
		}
	}

	// Two floats --------------------------------------------------------------------
	public abstract class TweenVec2 : Tween
	{
		Vector2 m_from, m_to;

		protected abstract Vector2 value { get; set; }

		protected static T Begin<T>(GameObject g, float duration, Vector2 to) where T : TweenVec2
		{
			var tween = Get<T>(g, duration);
			tween.m_from = tween.value;
			tween.m_to = to;
			return tween;
		}

		public TweenVec2 From(Vector2 from)
		{
			m_from = from;
			value = from;
			return this;
		}

		public TweenVec2 From(float from) { return From(new Vector2(from, from)); }

		protected override void Apply(float t) { value = m_from + (m_to - m_from) * t; }
	}

	public class TweenXY : TweenVec2
	{
		public static TweenXY Add(GameObject g, float duration, Vector2 to) { return Begin<TweenXY>(g, duration, to); }

		protected override Vector2 value
		{
			get { return transform.localPosition; }
			set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
		}
	}

	public class TweenSXY : TweenVec2
	{
		public static TweenSXY Add(GameObject g, float duration, Vector2 to) { return Begin<TweenSXY>(g, duration, to); }

		public static TweenSXY Add(GameObject g, float duration, float to) { return Add(g, duration, new Vector2(to, to)); }

		protected override Vector2 value
		{
			get { return transform.localScale; }
			set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
		}
	}

	// Colour of the object's Graphic --------------------------------------------------
	public abstract class TweenColor : Tween
	{
		Color m_from, m_to;

		protected static T Begin<T>(GameObject g, float duration, Color to) where T : TweenColor
		{
			var tween = Get<T>(g, duration);
			var graphic = First<Graphic>(tween);
			tween.m_from = graphic != null ? graphic.color : Color.white;
			tween.m_to = to;
			return tween;
		}

		// With alpha false the colour's alpha is left as it is.
		protected void Apply(float t, bool alpha)
		{
			var graphic = First<Graphic>(this);
			if (graphic == null) return;
			var c = graphic.color;
			c.r = m_from.r + (m_to.r - m_from.r) * t;
			c.g = m_from.g + (m_to.g - m_from.g) * t;
			c.b = m_from.b + (m_to.b - m_from.b) * t;
			if (alpha) c.a = m_from.a + (m_to.a - m_from.a) * t;
			graphic.color = c;
		}
	}

	/// <summary>Red, green and blue of the object's Graphic.</summary>
	public class TweenC : TweenColor
	{
		public static TweenC Add(GameObject g, float duration, Color to) { return Begin<TweenC>(g, duration, to); }

		protected override void Apply(float t) { Apply(t, false); }
	}

	/// <summary>Red, green, blue and alpha of the object's Graphic.</summary>
	public class TweenCA : TweenColor
	{
		public static TweenCA Add(GameObject g, float duration, Color to) { return Begin<TweenCA>(g, duration, to); }

		protected override void Apply(float t) { Apply(t, true); }
	}
}
