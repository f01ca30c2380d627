using UnityEngine;
using System;

/// <summary>
/// A Quaternion the BinaryFormatter can write, for saved levels and replays.
/// </summary>
[Serializable]
public class SerQuaternion
{
	public float x;
	public float y;
	public float z;
	public float w;

	public SerQuaternion(Quaternion q)
	{
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;
	}

	public Quaternion getQuaternion()
	{
		return new Quaternion(x, y, z, w);
	}
}
