// Stand-in for the LeanTween tween library: moves, scales and colour values interpolate over scaled
// frame time with the named ease curves. Driven by a MonoBehaviour of its own on a hidden
// GameObject created on first use. Only the members the game calls; not LeanTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeInOutQuad, easeOutExpo, easeOutElastic, easeOutSine, easeOutQuint, easeInOutBack, easeOutBounce }

public class LTDescr {
	internal enum Kind { Position, LocalPosition, Scale, Value }

	public int id;
	/// <summary>
	/// Here uniqueId is the same number as id. In LeanTween, uniqueId also packs in a reuse
	/// counter, so the two values differ there.
	/// </summary>
	public int uniqueId => id;
	internal GameObject target;
	internal Kind kind;
	internal int axis = -1; // -1: all three axes
	internal Vector3 from, to;
	internal Color fromColor, toColor;
	internal float duration, delay, elapsed;
	internal bool begun, done;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;
	internal Action<Color> onUpdate;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
	public LTDescr setOnUpdate(Action<Color> action) { onUpdate = action; return this; }

	Vector3 current {
		get { return kind == Kind.Position ? target.transform.position : kind == Kind.LocalPosition ? target.transform.localPosition : target.transform.localScale; }
		set {
			if (kind == Kind.Position) target.transform.position = value;
			else if (kind == Kind.LocalPosition) target.transform.localPosition = value;
			else target.transform.localScale = value;
		}
	}

	// Advances by scaled frame time; true when the tween has landed on its target.
	internal bool Advance(float dt) {
		if (!begun) {
			delay -= dt;
			if (delay > 0f) return false;
			begun = true;
			if (kind != Kind.Value) from = current;
			dt = -delay;
		}
		elapsed += dt;
		float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
		float e = t >= 1f ? 1f : Ease(ease, t);
		if (kind == Kind.Value) {
			Color c = fromColor + (toColor + fromColor * -1f) * e;
			onUpdate?.Invoke(c);
		} else {
			Vector3 value = from + (to - from) * e;
			current = axis < 0 ? value : Pick(current, value, axis);
		}
		return t >= 1f;
	}

	// start, with the one axis taken from value
	static Vector3 Pick(Vector3 start, Vector3 value, int axis) {
		if (axis == 0) start.x = value.x;
		else if (axis == 1) start.y = value.y;
		else start.z = value.z;
		return start;
	}

	static float Ease(LeanTweenType type, float t) {
		switch (type) {
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
			case LeanTweenType.easeOutExpo: return 1f - (float)Math.Pow(2, -10f * t);
			case LeanTweenType.easeOutElastic: return (float)(Math.Pow(2, -10f * t) * Math.Sin((10f * t - 0.75f) * (2 * Math.PI / 3))) + 1f;
			case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
			case LeanTweenType.easeInOutBack:
				const float c2 = 1.70158f * 1.525f;
				return t < 0.5f
					? (float)(Math.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2)) / 2f
					: (float)(Math.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2f;
			case LeanTweenType.easeOutBounce:
				const float n = 7.5625f, d = 2.75f;
				if (t < 1f / d) return n * t * t;
				if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
				if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
				return n * (t -= 2.625f / d) * t + 0.984375f;
			default: return t;
		}
	}
}

public static class LeanTween {
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static Runner runner;
	static int lastId;

	class Runner : MonoBehaviour {
		void Update() {
			foreach (LTDescr tween in tweens.ToArray()) {
				if (tween.done) continue;
				if (tween.target == null) {
					Remove(tween);
				} else if (tween.Advance(Time.deltaTime)) {
					Remove(tween);
					tween.onComplete?.Invoke();
				}
			}
		}
	}

	static void Remove(LTDescr tween) {
		tween.done = true;
		tweens.Remove(tween);
	}

	static LTDescr Add(GameObject target, LTDescr.Kind kind, int axis, Vector3 to, float time) {
		if (runner == null) {
			tweens.Clear();
			runner = new GameObject("~LeanTween").AddComponent<Runner>();
		}
		var tween = new LTDescr { id = ++lastId, target = target, kind = kind, axis = axis, to = to, duration = time };
		tweens.Add(tween);
		return tween;
	}

	public static LTDescr moveX(GameObject go, float x, float time) { return Add(go, LTDescr.Kind.Position, 0, new Vector3(x, 0f, 0f), time); }
	public static LTDescr moveY(GameObject go, float y, float time) { return Add(go, LTDescr.Kind.Position, 1, new Vector3(0f, y, 0f), time); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.LocalPosition, -1, to, time); }
	public static LTDescr moveLocalX(GameObject go, float x, float time) { return Add(go, LTDescr.Kind.LocalPosition, 0, new Vector3(x, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject go, float y, float time) { return Add(go, LTDescr.Kind.LocalPosition, 1, new Vector3(0f, y, 0f), time); }
	public static LTDescr moveLocalZ(GameObject go, float z, float time) { return Add(go, LTDescr.Kind.LocalPosition, 2, new Vector3(0f, 0f, z), time); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Scale, -1, to, time); }

	public static LTDescr value(GameObject go, Color from, Color to, float time) {
		LTDescr tween = Add(go, LTDescr.Kind.Value, -1, Vector3.zero, time);
		tween.fromColor = from;
		tween.toColor = to;
		return tween;
	}

	public static void cancel(GameObject go, bool callOnComplete = false) {
		foreach (LTDescr tween in tweens.ToArray()) {
			if (tween.target == go) Cancel(tween, callOnComplete);
		}
	}

	/// <summary>By id or uniqueId; 0 is never handed out and cancels nothing.</summary>
	public static void cancel(int id, bool callOnComplete = false) {
		LTDescr tween = tweens.Find(t => t.id == id);
		if (tween != null) Cancel(tween, callOnComplete);
	}

	static void Cancel(LTDescr tween, bool callOnComplete) {
		Remove(tween);
		if (callOnComplete) tween.onComplete?.Invoke();
	}
}
