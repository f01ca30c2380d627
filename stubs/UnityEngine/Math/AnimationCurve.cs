// Stand-in for UnityEngine's AnimationCurve and Keyframe: keys joined by Hermite segments (clamped before the first and after the last key).
using System;
using System.Collections.Generic;

namespace UnityEngine;

[Serializable]
public struct Keyframe
{
	public float time, value, inTangent, outTangent;

	public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
	public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}

[Serializable]
public class AnimationCurve
{
	List<Keyframe> m_Keys = new List<Keyframe>();

	public AnimationCurve() { }
	public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

	public Keyframe[] keys
	{
		get => m_Keys.ToArray();
		set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
	}
	public int length => m_Keys.Count;
	public Keyframe this[int index] => m_Keys[index];

	public float Evaluate(float time)
	{
		int n = m_Keys.Count;
		if (n == 0) return 0f;
		if (time <= m_Keys[0].time) return m_Keys[0].value;
		if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
		int i = 1;
		while (m_Keys[i].time < time) i++;
		Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
		float dt = k1.time - k0.time;
		if (dt <= 0f) return k1.value;
		// An infinite tangent makes the segment a step.
		if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
		float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
		float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
		return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
	}

	public int AddKey(Keyframe key)
	{
		int i = 0;
		while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
		if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
		m_Keys.Insert(i, key);
		return i;
	}
	// A key added by time and value gets a smooth tangent from its neighbours.
	public int AddKey(float time, float value)
	{
		int i = AddKey(new Keyframe(time, value));
		if (i < 0 || m_Keys.Count < 2) return i;
		Keyframe prev = m_Keys[Math.Max(i - 1, 0)], next = m_Keys[Math.Min(i + 1, m_Keys.Count - 1)];
		float slope = next.time != prev.time ? (next.value - prev.value) / (next.time - prev.time) : 0f;
		m_Keys[i] = new Keyframe(time, value, slope, slope);
		return i;
	}
	public void RemoveKey(int index) => m_Keys.RemoveAt(index);

	public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
	{
		if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
		float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
		return new AnimationCurve(new Keyframe(timeStart, valueStart, tangent, tangent), new Keyframe(timeEnd, valueEnd, tangent, tangent));
	}
	public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
	{
		if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
		return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
	}
}
