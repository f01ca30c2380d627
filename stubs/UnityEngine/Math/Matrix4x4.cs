// Stand-in for UnityEngine's Matrix4x4: real 4x4 transform and projection matrices (column vectors, OpenGL-style projection).
using System;

namespace UnityEngine;

[Serializable]
public struct Matrix4x4 : IEquatable<Matrix4x4>
{
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

	public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
	{
		m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
		m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
		m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
		m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
	}

	public float this[int row, int column] { get => this[row + column * 4]; set => this[row + column * 4] = value; }
	public float this[int index]
	{
		get => index switch
		{
			0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
			8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
			_ => throw new IndexOutOfRangeException("Invalid matrix index!")
		};
		set
		{
			switch (index)
			{
				case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
				case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
				case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
				case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
	}

	public static Matrix4x4 zero => new Matrix4x4();
	public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };
	public bool isIdentity => this == identity;

	public Vector4 GetColumn(int i) => new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]);
	public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
	public void SetColumn(int i, Vector4 c) { this[0, i] = c.x; this[1, i] = c.y; this[2, i] = c.z; this[3, i] = c.w; }
	public void SetRow(int i, Vector4 r) { this[i, 0] = r.x; this[i, 1] = r.y; this[i, 2] = r.z; this[i, 3] = r.w; }

	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
	{
		Matrix4x4 r = new Matrix4x4();
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
		return r;
	}
	public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
		m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
		m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
		m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
		m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
	/// <summary>
	/// == compares all sixteen elements exactly, through Equals. Unity instead compares the four
	/// columns with Vector4's ==, which also counts two columns as equal when their difference is
	/// very small.
	/// </summary>
	public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
	public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);

	public Vector3 MultiplyPoint(Vector3 p)
	{
		Vector4 r = this * new Vector4(p.x, p.y, p.z, 1f);
		// A w of zero is treated as one here, so x, y and z come back undivided. Unity divides by
		// w unconditionally, which gives infinities or NaN in that case.
		float w = r.w == 0f ? 1f : 1f / r.w;
		return new Vector3(r.x * w, r.y * w, r.z * w);
	}
	public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
		m00 * p.x + m01 * p.y + m02 * p.z + m03,
		m10 * p.x + m11 * p.y + m12 * p.z + m13,
		m20 * p.x + m21 * p.y + m22 * p.z + m23);
	public Vector3 MultiplyVector(Vector3 v) => new Vector3(
		m00 * v.x + m01 * v.y + m02 * v.z,
		m10 * v.x + m11 * v.y + m12 * v.z,
		m20 * v.x + m21 * v.y + m22 * v.z);

	public static Matrix4x4 Translate(Vector3 v) { Matrix4x4 m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
	public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f };
	public static Matrix4x4 Rotate(Quaternion q) => TRS(Vector3.zero, q, Vector3.one);
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
	{
		Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
		return new Matrix4x4(new Vector4(r.x * s.x, r.y * s.x, r.z * s.x, 0f), new Vector4(u.x * s.y, u.y * s.y, u.z * s.y, 0f),
			new Vector4(f.x * s.z, f.y * s.z, f.z * s.z, 0f), new Vector4(pos.x, pos.y, pos.z, 1f));
	}
	public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

	public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
	{
		float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
		return new Matrix4x4 { m00 = cot / aspect, m11 = cot, m22 = (zFar + zNear) / (zNear - zFar), m23 = 2f * zFar * zNear / (zNear - zFar), m32 = -1f };
	}
	public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) => new Matrix4x4
	{
		m00 = 2f / (right - left), m11 = 2f / (top - bottom), m22 = -2f / (zFar - zNear),
		m03 = -(right + left) / (right - left), m13 = -(top + bottom) / (top - bottom), m23 = -(zFar + zNear) / (zFar - zNear), m33 = 1f
	};

	public Quaternion rotation
	{
		get
		{
			Vector3 r = new Vector3(m00, m10, m20).normalized, u = new Vector3(m01, m11, m21).normalized, f = new Vector3(m02, m12, m22).normalized;
			return Quaternion.FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}
	}
	public Vector3 lossyScale => new Vector3(new Vector3(m00, m10, m20).magnitude, new Vector3(m01, m11, m21).magnitude, new Vector3(m02, m12, m22).magnitude);

	public Matrix4x4 transpose
	{
		get
		{
			Matrix4x4 t = new Matrix4x4();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) t[i, j] = this[j, i];
			return t;
		}
	}
	public static Matrix4x4 Transpose(Matrix4x4 m) => m.transpose;

	public float determinant
	{
		get
		{
			double[] m = Elements(this), inv = Cofactors(m);
			return (float)(m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12]);
		}
	}
	public Matrix4x4 inverse
	{
		get
		{
			double[] m = Elements(this), inv = Cofactors(m);
			double det = m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12];
			if (det == 0) return zero;
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 16; i++) r[i] = (float)(inv[i] / det);
			return r;
		}
	}
	public static Matrix4x4 Inverse(Matrix4x4 m) => m.inverse;

	static double[] Elements(Matrix4x4 a) { double[] m = new double[16]; for (int i = 0; i < 16; i++) m[i] = a[i]; return m; }

	// Adjugate of a 4x4 matrix (cofactor expansion); the layout of the result matches the input's.
	static double[] Cofactors(double[] m)
	{
		double[] inv = new double[16];
		inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
		inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
		inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
		inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
		inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
		inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
		inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
		inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
		inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
		inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
		inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
		inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
		inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
		inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
		inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
		inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
		return inv;
	}

	public bool Equals(Matrix4x4 o)
	{
		for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false;
		return true;
	}
	public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
	public override int GetHashCode() => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
	public override string ToString()
	{
		string s = "";
		for (int i = 0; i < 4; i++) s += string.Join("\t", Mathf.Format(this[i, 0], "F5"), Mathf.Format(this[i, 1], "F5"), Mathf.Format(this[i, 2], "F5"), Mathf.Format(this[i, 3], "F5")) + "\n";
		return s;
	}
}
