// Stand-in for UnityEngine's Quaternion: real rotations (left-handed, Y up, Z forward; Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Quaternion : IEquatable<Quaternion>
{
	public const float kEpsilon = 1e-6f;
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public float this[int index]
	{
		get => index switch { 0 => x, 1 => y, 2 => z, 3 => w, _ => throw new IndexOutOfRangeException("Invalid Quaternion index!") };
		set { switch (index) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException("Invalid Quaternion index!"); } }
	}

	public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
	public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

	public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
		l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
		l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
		l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
		l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);

	public static Vector3 operator *(Quaternion q, Vector3 p)
	{
		float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
		float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
		float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
		return new Vector3(
			(1f - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
			(xy + wz) * p.x + (1f - (xx + zz)) * p.y + (yz - wx) * p.z,
			(xz - wy) * p.x + (yz + wx) * p.y + (1f - (xx + yy)) * p.z);
	}

	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - kEpsilon;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static float Angle(Quaternion a, Quaternion b)
	{
		float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
		return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
	}

	public static Quaternion Normalize(Quaternion q)
	{
		float mag = (float)Math.Sqrt(Dot(q, q));
		return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
	}
	public void Normalize() { this = Normalize(this); }
	public Quaternion normalized => Normalize(this);

	public static Quaternion Inverse(Quaternion q)
	{
		float sqr = Dot(q, q);
		if (sqr < Mathf.Epsilon) return identity;
		return new Quaternion(-q.x / sqr, -q.y / sqr, -q.z / sqr, q.w / sqr);
	}

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		float mag = axis.magnitude;
		if (mag < Vector3.kEpsilon) return identity;
		double half = angle * Mathf.Deg2Rad * 0.5;
		float s = (float)Math.Sin(half) / mag;
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
	}

	public void ToAngleAxis(out float angle, out Vector3 axis)
	{
		Quaternion q = Normalize(this);
		if (q.w < 0f) q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
		angle = 2f * (float)Math.Acos(Math.Min(q.w, 1f)) * Mathf.Rad2Deg;
		float s = (float)Math.Sqrt(Math.Max(0f, 1f - q.w * q.w));
		axis = s < 1e-5f ? Vector3.right : new Vector3(q.x / s, q.y / s, q.z / s);
	}

	// Unity rotates about Z, then X, then Y (each about the fixed world axes).
	public static Quaternion Euler(float x, float y, float z)
	{
		double hx = x * Mathf.Deg2Rad * 0.5, hy = y * Mathf.Deg2Rad * 0.5, hz = z * Mathf.Deg2Rad * 0.5;
		Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
		Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
		Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
		return qy * qx * qz;
	}
	public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

	public Vector3 eulerAngles
	{
		get
		{
			Quaternion q = Normalize(this);
			double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
			double m12 = 2 * (qy * qz - qw * qx);
			double ax, ay, az;
			if (Math.Abs(m12) < 0.999999)
			{
				ax = Math.Asin(-m12);
				ay = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy));
				az = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz));
			}
			else
			{
				ax = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
				ay = Math.Atan2(-2 * (qx * qz - qw * qy), 1 - 2 * (qy * qy + qz * qz));
				az = 0;
			}
			return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
		}
		set { this = Euler(value); }
	}

	static float Wrap(double radians)
	{
		float deg = (float)(radians * (180.0 / Math.PI) % 360.0);
		deg = deg < 0f ? deg + 360f : deg + 0f;
		return deg >= 360f ? 0f : deg;
	}

	// Rotation from an orthonormal basis given as the columns of a 3x3 matrix.
	internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
	{
		float trace = m00 + m11 + m22;
		Quaternion q;
		if (trace > 0f)
		{
			float s = (float)Math.Sqrt(trace + 1f) * 2f;
			q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
		}
		else if (m00 > m11 && m00 > m22)
		{
			float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
			q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
		}
		else if (m11 > m22)
		{
			float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
			q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
		}
		else
		{
			float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}
		return Normalize(q);
	}

	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
	{
		// A near-zero forward gives identity silently in this stub; Unity also returns identity
		// but logs a message that the look rotation viewing vector is zero.
		if (forward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) return identity;
		Vector3 f = forward.normalized;
		Vector3 r = Vector3.Cross(upwards, f);
		if (r.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, f);
		r.Normalize();
		Vector3 u = Vector3.Cross(f, r);
		return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
	}
	public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
	public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

	public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
	{
		Vector3 a = fromDirection.normalized, b = toDirection.normalized;
		if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
		float d = Vector3.Dot(a, b);
		if (d >= 1f - kEpsilon) return identity;
		if (d <= -1f + kEpsilon)
		{
			Vector3 axis = Vector3.Cross(Vector3.right, a);
			if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
			return AngleAxis(180f, axis);
		}
		Vector3 c = Vector3.Cross(a, b);
		return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
	}
	public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) { this = FromToRotation(fromDirection, toDirection); }

	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
	public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
	{
		float sign = Dot(a, b) < 0f ? -1f : 1f;
		float s = 1f - t;
		t *= sign;
		return Normalize(new Quaternion(a.x * s + b.x * t, a.y * s + b.y * t, a.z * s + b.z * t, a.w * s + b.w * t));
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
	public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
	{
		a = Normalize(a); b = Normalize(b);
		double cos = Dot(a, b);
		if (cos < 0) { cos = -cos; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		if (cos > 0.9995) return LerpUnclamped(a, b, t);
		double theta = Math.Acos(cos), sin = Math.Sin(theta);
		float wa = (float)(Math.Sin((1 - t) * theta) / sin), wb = (float)(Math.Sin(t * theta) / sin);
		return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
	}
	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
	{
		float angle = Angle(from, to);
		return angle == 0f ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
	}

	public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
	public override bool Equals(object other) => other is Quaternion q && Equals(q);
	public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
	public override string ToString() => ToString("F1");
	public string ToString(string format) => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", Mathf.Format(x, format), Mathf.Format(y, format), Mathf.Format(z, format), Mathf.Format(w, format));
}
