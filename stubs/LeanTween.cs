// Stand-in for the LeanTween tween library, which no registry here serves: only what src/ calls. Tweens
// run on the engine stand-in's frames, in the Update of a hidden behaviour of their own.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutSine, easeInOutCubic, easeOutBounce }

public class LTDescr
{
	public Transform trans;
	public Action onComplete;
	internal Action<float> apply;
	internal float time;
	float passed;
	LeanTweenType ease;
	bool cancelled;

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	// The stand-in has no time scale to ignore.
	public LTDescr setIgnoreTimeScale(bool useUnScaledTime) => this;
	// Stops the tween without onComplete.
	public void cancel() => cancelled = true;
	public void cleanup() => onComplete = null;

	// Applies the eased value; false once the tween is over.
	internal bool Step(float deltaTime)
	{
		if (cancelled || !trans) return false;
		passed = Math.Min(passed + deltaTime, time);
		float t = time > 0 ? passed / time : 1;
		apply(t < 1 ? Ease(t) : 1);
		if (t < 1) return true;
		onComplete?.Invoke();
		return false;
	}

	float Ease(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		switch (ease)
		{
			case LeanTweenType.easeInOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(2 - 2 * t, 3) / 2;
			case LeanTweenType.easeOutBounce:
				if (t < 1 / d) return n * t * t;
				if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
				if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
				return n * (t -= 2.625f / d) * t + 0.984375f;
			default: return t;
		}
	}
}

public static class LeanTween
{
	class Runner : MonoBehaviour
	{
		internal readonly List<LTDescr> tweens = new();
		void Update() { foreach (var d in tweens.ToArray()) if (!d.Step(Time.deltaTime)) tweens.Remove(d); }
	}

	static Runner runner;

	static LTDescr Add(GameObject gameObject, float time, Action<float> apply)
	{
		if (!runner) runner = new GameObject("LeanTween").AddComponent<Runner>();
		var d = new LTDescr { trans = gameObject.transform, time = time, apply = apply };
		runner.tweens.Add(d);
		return d;
	}

	// Ends exactly on the end value.
	static float Lerp(float from, float to, float e) => e >= 1 ? to : from + (to - from) * e;
	static Vector3 Lerp(Vector3 from, Vector3 to, float e) => new Vector3(Lerp(from.x, to.x, e), Lerp(from.y, to.y, e), Lerp(from.z, to.z, e));

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
		Add(gameObject, time, e => callOnUpdate(Lerp(from, to, e)));

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		var from = gameObject.transform.localScale;
		return Add(gameObject, time, e => gameObject.transform.localScale = Lerp(from, to, e));
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		var from = gameObject.transform.position;
		return Add(gameObject, time, e => gameObject.transform.position = Lerp(from, to, e));
	}

	// Fades the colour alpha of the Image on that object.
	public static LTDescr alpha(RectTransform rectTransform, float to, float time)
	{
		var image = rectTransform.GetComponent<UnityEngine.UI.Image>();
		float from = image.color.a;
		return Add(rectTransform.gameObject, time, e => { var c = image.color; c.a = Lerp(from, to, e); image.color = c; });
	}
}
