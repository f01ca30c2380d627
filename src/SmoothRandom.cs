using UnityEngine;

/// <summary>
/// Noise that changes smoothly with time: each component stays in 0..1 and takes a new random
/// direction about speed times a second.
/// </summary>
public class SmoothRandom
{
	public static Vector3 GetVector3(float speed)
	{
		float x = Time.time * speed;
		return new Vector3(Noise(x, 0), Noise(x, 1), Noise(x, 2));
	}

	// Random values at whole numbers, eased between.
	static float Noise(float x, int axis)
	{
		int i = Mathf.FloorToInt(x);
		float t = x - i;
		return Mathf.Lerp(Hash(i, axis), Hash(i + 1, axis), t * t * (3f - 2f * t));
	}

	static float Hash(int i, int axis)
	{
		uint h = unchecked((uint)i * 374761393u + (uint)axis * 668265263u);
		h = unchecked((h ^ (h >> 13)) * 1274126177u);
		return ((h ^ (h >> 16)) & 0xFFFF) / 65535f;
	}
}
