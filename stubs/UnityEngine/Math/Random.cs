// Stand-in for UnityEngine's Random: a seedable pseudo-random source (int Range excludes max, float Range and value include it).
using System;

namespace UnityEngine;

public static class Random
{
	static System.Random rng = new System.Random();
	static int currentSeed;

	/// <summary>
	/// A given seed yields a different sequence than it would in Unity, because draws here come
	/// from System.Random rather than Unity's own xorshift generator.
	/// </summary>
	public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
	public static int seed { get => currentSeed; set => InitState(value); }

	// 24 bits over [0, 1], both ends included.
	public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

	public static float Range(float min, float max) => min + (max - min) * value;
	public static int Range(int min, int max)
	{
		if (min == max) return min;
		return min < max ? (int)rng.NextInt64(min, max) : (int)rng.NextInt64(max + 1L, min + 1L);
	}

	public static Vector2 insideUnitCircle
	{
		get
		{
			double angle = rng.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(value);
			return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
		}
	}
	public static Vector3 onUnitSphere
	{
		get
		{
			double z = value * 2.0 - 1.0, angle = rng.NextDouble() * 2 * Math.PI, s = Math.Sqrt(1 - z * z);
			return new Vector3((float)(Math.Cos(angle) * s), (float)(Math.Sin(angle) * s), (float)z);
		}
	}
	public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
	public static Quaternion rotation
	{
		get
		{
			double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2 * Math.PI, u3 = rng.NextDouble() * 2 * Math.PI;
			double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
			return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
		}
	}
	public static Quaternion rotationUniform => rotation;
}
