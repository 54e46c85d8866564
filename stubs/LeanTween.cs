// Stand-in for LeanTween (the tweening library), written from the game's calls.
// Tweens advance each frame on EngineHost.Tick by Time.deltaTime (Time.unscaledDeltaTime with setUseEstimatedTime(true)).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBounce, easeInBounce, easeInCubic, easeOutBack }

public class LTDescr
{
	internal enum Kind { Scale, ScaleX, Move, MoveX, MoveY, RotateAround }

	internal GameObject obj;
	internal Kind kind;
	internal Vector3 to, from;
	internal float time, delay, passed;
	internal Action onComplete;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal int loopCount;          // legs left to run after this one: 0 = none, -1 = forever
	internal bool pingPong, estimated, started, done, backwards;

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { estimated = useEstimatedTime; return this; }
	public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; if (loopCount == 0) loopCount = -1; return this; }

	Vector3 Current()
	{
		Transform t = obj.transform;
		switch (kind)
		{
			case Kind.Scale: return t.localScale;
			case Kind.ScaleX: return new Vector3(t.localScale.x, 0, 0);
			case Kind.Move: return t.position;
			case Kind.MoveX: return new Vector3(t.position.x, 0, 0);
			case Kind.MoveY: return new Vector3(t.position.y, 0, 0);
			default: return t.localEulerAngles;
		}
	}

	void Apply(float ratio)
	{
		Transform t = obj.transform;
		float e = LeanTween.Ease(ease, ratio);
		Vector3 v = kind == Kind.RotateAround ? from + to * e : from + (to - from) * e;
		switch (kind)
		{
			case Kind.Scale: t.localScale = v; break;
			case Kind.ScaleX: t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z); break;
			case Kind.Move: t.position = v; break;
			case Kind.MoveX: t.position = new Vector3(v.x, t.position.y, t.position.z); break;
			case Kind.MoveY: t.position = new Vector3(t.position.x, v.x, t.position.z); break;
			default: t.localEulerAngles = v; break;
		}
	}

	// Advances by dt; returns true when the tween has finished.
	internal bool Step(float dt)
	{
		if (delay > 0)
		{
			delay -= dt;
			if (delay > 0) return false;
			dt = -delay;
			delay = 0;
		}
		if (!started) { from = Current(); started = true; }
		passed += dt;
		float ratio = time > 0 ? Mathf.Clamp01(passed / time) : 1;
		Apply(backwards ? 1 - ratio : ratio);
		if (ratio < 1) return false;
		if (loopCount > 0) loopCount--;
		if (loopCount == 0) return true;
		passed = 0;
		if (pingPong) backwards = !backwards;
		return false;
	}
}

public static class LeanTween
{
	/// <summary>
	/// Tweens are kept in a list with no limit; LeanTween preallocates a fixed pool of tweens and
	/// reports an error when it runs out.
	/// </summary>
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scaleX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.ScaleX, new Vector3(to, 0, 0), time); }
	public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Move, to, time); }
	public static LTDescr moveX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0, 0), time); }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0, 0), time); }
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		return Add(gameObject, LTDescr.Kind.RotateAround, axis.normalized * add, time);
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
			if (ReferenceEquals(d.obj, gameObject)) d.done = true;
		tweens.RemoveAll(d => d.done);
	}

	static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
	{
		LTDescr d = new LTDescr { obj = gameObject, kind = kind, to = to, time = time };
		tweens.Add(d);
		EngineHost.Tick -= Update;   // (re)hook: EngineHost.Reset drops Tick subscribers
		EngineHost.Tick += Update;
		return d;
	}

	static void Update()
	{
		Exception failure = null;   // a throwing onComplete doesn't stop the other tweens; it is rethrown for the engine to log
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.done) continue;
			if (d.obj == null) { d.done = true; continue; }
			if (d.Step(d.estimated ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				d.done = true;
				try { if (d.onComplete != null) d.onComplete(); }
				catch (Exception e) { if (failure == null) failure = e; }
			}
		}
		tweens.RemoveAll(d => d.done);
		if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
	}

	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
			case LeanTweenType.easeOutBounce: return Bounce(t);
			case LeanTweenType.easeInBounce: return 1 - Bounce(1 - t);
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}
}
