// Stand-in for iTween: tweens started by static calls with a Hashtable of settings, each run by
// an iTween component on the target GameObject on the engine's frame loop. Values move
// linearly over "time" (other easings are not modelled); the method named by "onupdate" gets
// the value each frame, and "oncomplete" is called on "oncompletetarget" (default: the target)
// with "oncompleteparams" at the end, as Unity's SendMessage does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
	enum Kind { Value, Shake, Fade }

	Kind m_kind;
	Hashtable m_args;
	float m_time, m_elapsed;
	bool m_running;
	float m_from, m_to;
	Vector3 m_shakeAmount, m_shakeOrigin;
	readonly List<KeyValuePair<Graphic, float>> m_fades = new List<KeyValuePair<Graphic, float>>();

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Moves a number from "from" to "to", handing it to "onupdate" each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, Kind.Value, args);
		tween.m_from = Float(args, "from", 0f);
		tween.m_to = Float(args, "to", 0f);
	}

	/// <summary>Shakes the local position by up to "amount" (or "x", "y", "z"), then puts it back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		var tween = Launch(target, Kind.Shake, args);
		tween.m_shakeAmount = args.ContainsKey("amount") ? (Vector3)args["amount"] : new Vector3(Float(args, "x", 0f), Float(args, "y", 0f), Float(args, "z", 0f));
		tween.m_shakeOrigin = target.transform.localPosition;
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	/// <summary>Fades the Graphics of the target and its children in from "alpha" to the alpha they have now.</summary>
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		var tween = Launch(target, Kind.Fade, args);
		var from = Float(args, "alpha", 0f);
		foreach (var graphic in target.GetComponentsInChildren<Graphic>(true)) {
			tween.m_fades.Add(new KeyValuePair<Graphic, float>(graphic, graphic.color.a));
			SetAlpha(graphic, from);
		}
		tween.m_from = from;
	}

	/// <summary>Stops every iTween running on the target where it is.</summary>
	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) {
			tween.m_running = false;
			Destroy(tween);
		}
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = args;
		tween.m_time = Float(args, "time", 1f);
		tween.m_running = true;
		return tween;
	}

	static float Float(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key], System.Globalization.CultureInfo.InvariantCulture) : fallback;
	}

	static void SetAlpha(Graphic graphic, float alpha)
	{
		var c = graphic.color;
		c.a = alpha;
		graphic.color = c;
	}

	void Update()
	{
		if (!m_running) return;
		m_elapsed += Time.deltaTime;
		var t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(t);
		if (t < 1f) return;
		m_running = false;
		var onComplete = m_args["oncomplete"] as string;
		if (onComplete != null) {
			var receiver = m_args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(onComplete, m_args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	void Apply(float t)
	{
		switch (m_kind) {
			case Kind.Value: {
				var onUpdate = m_args["onupdate"] as string;
				if (onUpdate != null) gameObject.SendMessage(onUpdate, m_from + (m_to - m_from) * t, SendMessageOptions.DontRequireReceiver);
				break;
			}
			case Kind.Shake: {
				// Alternating sides, dying down; back at the start at the end.
				var side = Time.frameCount % 2 == 0 ? 1f : -1f;
				transform.localPosition = t < 1f ? m_shakeOrigin + m_shakeAmount * ((1f - t) * side) : m_shakeOrigin;
				break;
			}
			case Kind.Fade:
				foreach (var fade in m_fades) {
					if (fade.Key != null) SetAlpha(fade.Key, m_from + (fade.Value - m_from) * t);
				}
				break;
		}
	}
}
