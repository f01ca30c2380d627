using UnityEngine;

/// <summary>
/// A float range; Lerp maps 0..1 onto min..max, clamped.
/// </summary>
[System.Serializable]
public class Rangef
{
	public float min;
	public float max;

	public Rangef(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}
}
