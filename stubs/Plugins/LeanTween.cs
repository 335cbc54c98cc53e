// Stands in for the LeanTween tweening asset (LeanTween, LTDescr, LTBezierPath, LeanTweenType):
// only what the scripts call. Tweens really run on the stand-in's simulated clock: every frame
// (Engine.Ticked, raised after Update) each live tween advances by Time.deltaTime; start values
// are taken on its first frame; when its time has elapsed it sets the end value, runs its
// completion (delayedCall's action) and is dropped. A tween whose object was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stand-in's hold on Engine.Ticked. Engine.Reset drops every subscriber and restarts the
/// clock, so Renew() subscribes again and tells whether a reset came since the last tick: frames
/// went by without a tick, or the frame count went backwards. (Shared with EasyTouch.cs.)
/// </summary>
internal sealed class EngineTicks
{
	readonly Action tick;
	bool on;
	int lastFrame;

	internal EngineTicks(Action tick_)
	{
		tick = tick_;
	}

	internal bool Renew()
	{
		bool reset = on && (Time.frameCount < lastFrame || Time.frameCount > lastFrame + 1);
		Engine.Ticked -= Run;
		Engine.Ticked += Run;
		if (!on || reset)
			lastFrame = Time.frameCount;
		on = true;
		return reset;
	}

	void Run()
	{
		lastFrame = Time.frameCount;
		tick();
	}
}

public enum LeanTweenType
{
	linear,
	easeOutSine
}

public class LTDescr
{
	public int uniqueId;

	internal GameObject target;
	internal float time;
	internal float passed;
	internal bool started;
	internal bool recursive = true;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<LTDescr> begin;
	internal Action<LTDescr, float> apply;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setRecursive(bool useRecursion)
	{
		recursive = useRecursion;
		return this;
	}

	internal float Eased(float t)
	{
		if (ease == LeanTweenType.easeOutSine)
			return (float)Math.Sin(t * Math.PI / 2);
		return t;
	}
}

/// <summary>
/// A path of cubic Bezier segments, four points each. From the caller's points (start, the
/// control near the end, the control near the start, end), a segment runs from pts[0] to pts[3]
/// leaving pts[0] towards pts[2] and arriving at pts[3] from pts[1].
/// </summary>
public class LTBezierPath
{
	Vector3[] pts;

	public LTBezierPath(Vector3[] pts_)
	{
		pts = pts_;
	}

	internal Vector3 point(float ratio)
	{
		int segments = pts.Length / 4;
		float f = Math.Clamp(ratio, 0f, 1f) * segments;
		int i = Math.Min((int)f, segments - 1);
		float t = f - i;
		Vector3 a = pts[i * 4], d = pts[i * 4 + 1], c = pts[i * 4 + 2], b = pts[i * 4 + 3];
		float u = 1 - t;
		float w0 = u * u * u, w1 = 3 * u * u * t, w2 = 3 * u * t * t, w3 = t * t * t;
		return new Vector3(
			w0 * a.x + w1 * c.x + w2 * d.x + w3 * b.x,
			w0 * a.y + w1 * c.y + w2 * d.y + w3 * b.y,
			w0 * a.z + w1 * c.z + w2 * d.z + w3 * b.z);
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static readonly EngineTicks ticks = new EngineTicks(Tick);

	static LTDescr Add(GameObject target, float time)
	{
		// After an engine reset the old tweens are gone with the world they ran in.
		if (ticks.Renew())
			tweens.Clear();
		LTDescr d = new LTDescr();
		d.uniqueId = ++lastId;
		d.target = target;
		d.time = time;
		tweens.Add(d);
		return d;
	}

	static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	public static LTDescr moveLocal(GameObject gameObject, LTBezierPath to, float time)
	{
		LTDescr d = Add(gameObject, time);
		d.apply = (x, t) => x.target.transform.localPosition = to.point(t);
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, time);
		Vector3 from = default(Vector3);
		d.begin = x => from = x.target.transform.localScale;
		d.apply = (x, t) => x.target.transform.localScale = new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
		return d;
	}

	/// <summary>Fades every component of the object (and, unless setRecursive(false), of its
	/// children) that has a settable Color "color": sprites, images, texts.</summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		LTDescr d = Add(gameObject, time);
		List<Component> parts = new List<Component>();
		List<float> from = new List<float>();
		d.begin = x =>
		{
			Component[] found = x.recursive ? x.target.GetComponentsInChildren<Component>(true) : x.target.GetComponents<Component>();
			foreach (Component c in found)
			{
				var p = c == null ? null : c.GetType().GetProperty("color");
				if (p != null && p.PropertyType == typeof(Color) && p.CanWrite)
				{
					parts.Add(c);
					from.Add(((Color)p.GetValue(c)).a);
				}
			}
		};
		d.apply = (x, t) =>
		{
			for (int i = 0; i < parts.Count; i++)
			{
				if (parts[i] == null)
					continue;
				var p = parts[i].GetType().GetProperty("color");
				Color col = (Color)p.GetValue(parts[i]);
				col.a = Lerp(from[i], to, t);
				p.SetValue(parts[i], col);
			}
		};
		return d;
	}

	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		return alpha(rectTrans.gameObject, to, time);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(null, delayTime);
		d.onComplete = callback;
		return d;
	}

	public static void cancel(int uniqueId)
	{
		tweens.RemoveAll(x => x.uniqueId == uniqueId);
	}

	static void Tick()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d))
				continue;
			if ((object)d.target != null && d.target == null)
			{
				tweens.Remove(d);
				continue;
			}
			if (!d.started)
			{
				d.started = true;
				if (d.begin != null)
					d.begin(d);
			}
			d.passed += Time.deltaTime;
			bool done = d.passed >= d.time;
			if (d.apply != null)
				d.apply(d, d.Eased(done || d.time <= 0 ? 1f : d.passed / d.time));
			if (done)
			{
				tweens.Remove(d);
				if (d.onComplete != null)
					d.onComplete();
			}
		}
	}
}
