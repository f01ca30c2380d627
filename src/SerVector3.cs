using UnityEngine;
using System;

/// <summary>
/// A Vector3 the BinaryFormatter can write, for saved levels and replays.
/// </summary>
[Serializable]
public class SerVector3
{
	public float x;
	public float y;
	public float z;

	public SerVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public SerVector3(Vector3 v) : this(v.x, v.y, v.z)
	{
	}

	public Vector3 getVector3()
	{
		return new Vector3(x, y, z);
	}
}
