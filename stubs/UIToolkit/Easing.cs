// Stand-in for the UI toolkit's easing curves: each maps 0..1 onto 0..1 (Back overshoots between).
using System;

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t) { return t; }
		public static float easeOut(float t) { return t; }
		public static float easeInOut(float t) { return t; }
	}

	public static class Back
	{
		const float s = 1.70158f;

		public static float easeIn(float t) { return t * t * ((s + 1) * t - s); }
		public static float easeOut(float t) { return 1 - easeIn(1 - t); }
		public static float easeInOut(float t) { return t < 0.5f ? easeIn(t * 2) * 0.5f : 0.5f + easeOut(t * 2 - 1) * 0.5f; }
	}

	public static class Exponential
	{
		public static float easeIn(float t) { return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1)); }
		public static float easeOut(float t) { return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t); }
		public static float easeInOut(float t) { return t < 0.5f ? easeIn(t * 2) * 0.5f : 0.5f + easeOut(t * 2 - 1) * 0.5f; }
	}
}
