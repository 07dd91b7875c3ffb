// Stand-in for the UI toolkit's animations: a property eased from one value to another over scaled
// game time. A new animation of the same property of the same element replaces the running one.
using System.Collections.Generic;
using UnityEngine;

public class UIAnimation
{
	static readonly List<UIAnimation> running = new List<UIAnimation>();

	UIObject target;
	UIAnimationProperty property;
	Vector3 from, to;
	float duration, elapsed;
	System.Func<float, float> ease;
	int scene;

	internal static void Start(UIObject target, float duration, UIAnimationProperty property, Vector3 from, Vector3 to, System.Func<float, float> ease)
	{
		running.RemoveAll(a => a.target == target && a.property == property);
		var animation = new UIAnimation { target = target, property = property, from = from, to = to, duration = duration, ease = ease, scene = Engine.sceneSerial };
		animation.Apply(0);
		running.Add(animation);
	}

	void Apply(float t)
	{
		Vector3 value = from + (to - from) * ease(t);
		if (property == UIAnimationProperty.Position) {
			target.localPosition = value;
		} else if (property == UIAnimationProperty.Scale) {
			target.localScale = value;
		} else {
			Color c = target.color;
			c.a = value.x;
			target.color = c;
		}
	}

	/// <summary>Advances every animation by Time.deltaTime; those of an earlier scene are dropped.</summary>
	internal static void StepAll()
	{
		foreach (UIAnimation a in running.ToArray()) {
			if (a.scene != Engine.sceneSerial) {
				running.Remove(a);
				continue;
			}
			a.elapsed += Time.deltaTime;
			float t = a.duration <= 0 ? 1 : Mathf.Clamp01(a.elapsed / a.duration);
			a.Apply(t);
			if (t >= 1) running.Remove(a);
		}
	}
}
