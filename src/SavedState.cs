using UnityEngine;
using System;

/// <summary>
/// One recorded local pose of a transform. A state never set holds the zero position and no
/// rotation.
/// </summary>
[Serializable]
public class SavedState
{
	public SerVector3 localPosition = new SerVector3(0, 0, 0);
	public SerQuaternion localRotation = new SerQuaternion(Quaternion.identity);

	public void SetState(Vector3 position, Quaternion rotation)
	{
		localPosition = new SerVector3(position);
		localRotation = new SerQuaternion(rotation);
	}
}
