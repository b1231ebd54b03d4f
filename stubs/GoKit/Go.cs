// Stand-in for GoKit's tweens (Go.to, GoTweenConfig, GoTween): a tween moves the transform's
// position, local position, euler rotation or scale linearly over the frames and calls its
// onComplete at the end. As GoKit does, a driver object steps the tweens every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Empty in this stub, unlike GoKit, whose tweens carry state and can be played, paused, completed
/// or destroyed.
/// </summary>
public class AbstractGoTween
{
}

public class GoTweenConfig
{
	internal readonly List<(string property, Vector3 value, bool relative)> properties = new List<(string, Vector3, bool)>();
	internal Action<AbstractGoTween> completion;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { properties.Add(("position", endValue, isRelative)); return this; }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { properties.Add(("localPosition", endValue, isRelative)); return this; }
	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false) { properties.Add(("rotation", endValue, isRelative)); return this; }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { properties.Add(("scale", endValue, isRelative)); return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { completion = onComplete; return this; }
}

public class GoTween : AbstractGoTween
{
	readonly Transform target;
	readonly float duration;
	readonly GoTweenConfig config;
	readonly List<(string property, Vector3 from, Vector3 to)> moves = new List<(string, Vector3, Vector3)>();
	float elapsed;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		foreach (var p in config.properties)
		{
			var from = Get(p.property);
			moves.Add((p.property, from, p.relative ? from + p.value : p.value));
		}
	}

	Vector3 Get(string property)
	{
		switch (property)
		{
			case "position": return target.position;
			case "localPosition": return target.localPosition;
			case "rotation": return target.eulerAngles;
			default: return target.localScale;
		}
	}

	void Set(string property, Vector3 value)
	{
		switch (property)
		{
			case "position": target.position = value; break;
			case "localPosition": target.localPosition = value; break;
			case "rotation": target.eulerAngles = value; break;
			default: target.localScale = value; break;
		}
	}

	/// <summary>Moves on by one frame; true once the tween has ended.</summary>
	internal bool Step(float deltaTime)
	{
		if (!target) return true;
		elapsed += deltaTime;
		float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		foreach (var move in moves) Set(move.property, Vector3.Lerp(move.from, move.to, t));
		if (t < 1f) return false;
		config.completion?.Invoke(this);
		return true;
	}
}

public class Go : MonoBehaviour
{
	static Go driver;
	readonly List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(Transform target, float duration, GoTweenConfig config)
	{
		if (!driver) driver = new GameObject("GoKit").AddComponent<Go>();
		var tween = new GoTween(target, duration, config);
		driver.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (var tween in tweens.ToArray())
			if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
	}
}
