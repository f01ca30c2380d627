/*
 * Each axis is eased by the same value, so the result stays on the line through start and end;
 * Berp overshoots past end along it, as SlideIn uses.
 */
using UnityEngine;

/// <summary>
/// Mathfx's easing curves applied to each component.
/// </summary>
public class Vector3x
{
	public static Vector3 Hermite(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Mathfx.Hermite(start.x, end.x, value), Mathfx.Hermite(start.y, end.y, value), Mathfx.Hermite(start.z, end.z, value));
	}

	public static Vector3 Berp(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Mathfx.Berp(start.x, end.x, value), Mathfx.Berp(start.y, end.y, value), Mathfx.Berp(start.z, end.z, value));
	}
}
