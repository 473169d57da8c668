// Stand-in for Uween's fluent calls on a tween (Then, Delay) and its easing functions
// (Circular.EaseOutCirc and the others the game chains after Add).
using System;
using UnityEngine;
using Uween;

namespace Uween
{
	public static class FluentSyntax
	{
		/// <summary>Calls the callback when the tween reaches its end (a null callback adds nothing).</summary>
		public static T Then<T>(T tween, Action callback) where T : Tween
		{
			tween.AddCallback(callback);
			return tween;
		}

		/// <summary>Waits the given seconds before the tween starts to move.</summary>
		public static T Delay<T>(this T tween, float delay) where T : Tween
		{
			tween.SetDelay(delay);
			return tween;
		}
	}

	// Each easing maps the progress t (0 to 1) to how far the value has moved.
	public static class Circular
	{
		public static T EaseOutCirc<T>(this T tween) where T : Tween { return Ease(tween, t => Mathf.Sqrt(1f - (t - 1f) * (t - 1f))); }
		public static T EaseInOutCirc<T>(this T tween) where T : Tween
		{
			return Ease(tween, t => t < 0.5f
				? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f
				: (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f);
		}

		internal static T Ease<T>(T tween, Func<float, float> easing) where T : Tween
		{
			tween.SetEasing(easing);
			return tween;
		}
	}

	public static class Cubic
	{
		public static T EaseInCubic<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => t * t * t); }
		public static T EaseOutCubic<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => 1f - (1f - t) * (1f - t) * (1f - t)); }
		public static T EaseInOutCubic<T>(this T tween) where T : Tween
		{
			return Circular.Ease(tween, t => t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) / 2f);
		}
	}

	public static class Quintic
	{
		public static T EaseOutQuint<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => 1f - Mathf.Pow(1f - t, 5f)); }
	}

	public static class Sinusoidal
	{
		public static T EaseInSine<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => 1f - Mathf.Cos(t * Mathf.PI / 2f)); }
		public static T EaseOutSine<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => Mathf.Sin(t * Mathf.PI / 2f)); }
	}

	public static class Exponential
	{
		public static T EaseOutExpo<T>(this T tween) where T : Tween { return Circular.Ease(tween, t => t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t)); }
		public static T EaseInOutExpo<T>(this T tween) where T : Tween
		{
			return Circular.Ease(tween, t => t <= 0f ? 0f : t >= 1f ? 1f
				: t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f);
		}
	}

	public static class Back
	{
		/// <summary>Pulls back by the overshoot before moving to the end.</summary>
		public static T EaseInBackWith<T>(this T tween, float overshoot) where T : Tween
		{
			return Circular.Ease(tween, t => t * t * ((overshoot + 1f) * t - overshoot));
		}
	}
}

/// <summary>
/// Then as a call on a tween. Some game files call tween.Then(...) without importing Uween, so
/// this extension lives in the global namespace, where every file sees it.
/// </summary>
public static class UweenThen
{
	public static T Then<T>(this T tween, Action callback) where T : Tween { return FluentSyntax.Then(tween, callback); }
}
