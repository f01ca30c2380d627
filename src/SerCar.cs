/*
 * A serializable record of one car's spawn setup: prefab name, timers, lane and start position. It
 * is written and read through ISerializable under fixed key strings.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[Serializable]
public class SerCar : ISerializable {

	public string prefabName;
	public float secondsUntilSignal;
	public float secondsUntilLaneChange;
	public float laneOffset;
	/// <summary>
	/// Stored as ushort, so the deserialization constructor must unbox it as ushort, not int.
	/// </summary>
	public ushort laneNumber;
	public SerVector3 startPos;

	public SerCar(string prefab, float signalSeconds, float laneChangeSeconds, float laneOff, ushort laneNum, Vector3 start) {
		prefabName = prefab;
		secondsUntilSignal = signalSeconds;
		secondsUntilLaneChange = laneChangeSeconds;
		laneOffset = laneOff;
		laneNumber = laneNum;
		// Copies the Vector3 into a serializable vector, since the Unity type itself is not stored
		// here.
		startPos = new SerVector3(start);
	}

	/// <summary>
	/// Deserialization constructor. Every key string here must match one written in GetObjectData,
	/// or reading fails.
	/// </summary>
	SerCar(SerializationInfo info, StreamingContext context) {
		prefabName = (string)info.GetValue("prefabName", typeof(string));
		secondsUntilSignal = (float)info.GetValue("secondsUntilSignal", typeof(float));
		secondsUntilLaneChange = (float)info.GetValue("secondsUntilLaneChange", typeof(float));
		laneOffset = (float)info.GetValue("laneOffset", typeof(float));
		laneNumber = (ushort)info.GetValue("laneNumber", typeof(ushort));
		startPos = (SerVector3)info.GetValue("startPos", typeof(SerVector3));
	}
	
	/// <summary>
	/// Writes the same six keys the private constructor reads back.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("prefabName", prefabName);
		info.AddValue("secondsUntilSignal", secondsUntilSignal);
		info.AddValue("secondsUntilLaneChange", secondsUntilLaneChange);
		info.AddValue("laneOffset", laneOffset);
		info.AddValue("laneNumber", laneNumber);
		info.AddValue("startPos", startPos);
	}
}
