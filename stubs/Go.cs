// Stand-in for the tween library (Go): tweens that move a transform's position, rotation and scale,
// or a named float or colour property, from where it is to the end value over the duration.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear, SineIn, SineOut, SineInOut }

public class GoTweenConfig
{
	internal List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal GoEaseType easeType;

	GoTweenConfig Add<T>(Func<object, T> get, Action<object, T> set, Func<T, T, float, T> lerp, T end)
	{
		properties.Add(target => {
			T start = get(target);
			return t => set(target, lerp(start, end, t));
		});
		return this;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

	public GoTweenConfig position(Vector3 end) { return Add(o => ((Transform)o).position, (o, v) => ((Transform)o).position = v, Lerp, end); }
	public GoTweenConfig localPosition(Vector3 end) { return Add(o => ((Transform)o).localPosition, (o, v) => ((Transform)o).localPosition = v, Lerp, end); }
	public GoTweenConfig scale(Vector3 end) { return Add(o => ((Transform)o).localScale, (o, v) => ((Transform)o).localScale = v, Lerp, end); }
	public GoTweenConfig rotation(Quaternion end) { return Add(o => ((Transform)o).rotation, (o, v) => ((Transform)o).rotation = v, Quaternion.Lerp, end); }
	public GoTweenConfig localRotation(Vector3 endEuler) { return Add(o => ((Transform)o).localRotation, (o, v) => ((Transform)o).localRotation = v, Quaternion.Lerp, Quaternion.Euler(endEuler)); }

	public GoTweenConfig floatProp(string name, float end) { return Add(o => (float)Get(o, name), (o, v) => Set(o, name, v), (a, b, t) => a + (b - a) * t, end); }
	public GoTweenConfig colorProp(string name, Color end) { return Add(o => (Color)Get(o, name), (o, v) => Set(o, name, v), (a, b, t) => Color.Lerp(a, b, t), end); }

	public GoTweenConfig setEaseType(GoEaseType ease)
	{
		easeType = ease;
		return this;
	}

	static object Get(object o, string name)
	{
		PropertyInfo p = o.GetType().GetProperty(name);
		return p != null ? p.GetValue(o) : o.GetType().GetField(name).GetValue(o);
	}

	static void Set(object o, string name, object value)
	{
		PropertyInfo p = o.GetType().GetProperty(name);
		if (p != null) {
			p.SetValue(o, value);
		}
		else {
			o.GetType().GetField(name).SetValue(o, value);
		}
	}
}

public class GoTween
{
	internal object target;
	internal float duration;
	internal float elapsed;
	internal GoEaseType easeType;
	internal List<Action<float>> setters = new List<Action<float>>();

	/// <summary>False once done or once its target is destroyed.</summary>
	internal bool Tick(float dt)
	{
		UnityEngine.Object obj = target as UnityEngine.Object;
		if (!ReferenceEquals(obj, null) && obj == null) {
			return false;
		}
		elapsed = Math.Min(duration, elapsed + dt);
		float t = duration <= 0 ? 1 : elapsed / duration;
		float pi = Mathf.PI;
		t = easeType == GoEaseType.SineIn ? 1 - Mathf.Cos(t * pi / 2)
			: easeType == GoEaseType.SineOut ? Mathf.Sin(t * pi / 2)
			: easeType == GoEaseType.SineInOut ? -0.5f * (Mathf.Cos(pi * t) - 1) : t;
		foreach (Action<float> set in setters) {
			set(t);
		}
		return elapsed < duration;
	}
}

public class Go : MonoBehaviour
{
	static Go runner;
	List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (runner == null) {
			GameObject go = new GameObject("Go");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<Go>();
		}
		GoTween tween = new GoTween { target = target, duration = duration, easeType = config.easeType };
		foreach (Func<object, Action<float>> property in config.properties) {
			tween.setters.Add(property(target));
		}
		runner.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (GoTween tween in tweens.ToArray()) {
			if (!tween.Tick(Time.deltaTime)) {
				tweens.Remove(tween);
			}
		}
	}
}
