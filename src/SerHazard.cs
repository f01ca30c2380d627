/*
 * A serializable record of a hazard's prefab name, position and rotation, stored as serializable
 * vector and quaternion copies and round-tripped through ISerializable with matching key strings
 * in both directions.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[Serializable]
public class SerHazard : ISerializable {
	public string prefabName;
	public SerVector3 position;
	public SerQuaternion rotation;
	
	public SerHazard(string n, Vector3 pos, Quaternion rot) {
		prefabName = n;
		position = new SerVector3(pos);
		rotation = new SerQuaternion(rot);
	}
	
	/// <summary>
	/// Key strings must stay in step with GetObjectData below.
	/// </summary>
	SerHazard(SerializationInfo info, StreamingContext context) {
		prefabName = (string)info.GetValue("prefabName", typeof(string));
		position = (SerVector3)info.GetValue("position", typeof(SerVector3));
		rotation = (SerQuaternion)info.GetValue("rotation", typeof(SerQuaternion));
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("prefabName", prefabName);
		info.AddValue("position", position);
		info.AddValue("rotation", rotation);
	}
}
