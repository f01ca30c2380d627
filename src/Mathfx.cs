using UnityEngine;

/// <summary>
/// Easing curves from start to end as value goes 0 to 1, and int wrapping.
/// </summary>
public class Mathfx
{
	/// <summary>
	/// Eases in and out.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	/// <summary>
	/// Overshoots end and springs back to settle on it.
	/// </summary>
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	/// <summary>
	/// Goes from start to end at half way and back to start, along half a sine wave.
	/// </summary>
	public static float Sin(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(value) * Mathf.PI));
	}

	/// <summary>
	/// Wraps value into 0..length-1; negative values wrap from the top.
	/// </summary>
	public static int Repeat(int value, int length)
	{
		return ((value % length) + length) % length;
	}

	/// <summary>
	/// Goes from min to max as t goes 0 to 1, back to min at 2, and so on.
	/// </summary>
	public static float PingPong(float min, float max, float t)
	{
		float length = max - min;
		if(length == 0)
			return min;
		float r = t - Mathf.Floor(t / (2 * length)) * 2 * length;
		return min + length - Mathf.Abs(r - length);
	}

	public static int Clamp(int value, int min, int max)
	{
		return value < min ? min : (value > max ? max : value);
	}
}
