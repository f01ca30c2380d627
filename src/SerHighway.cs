/*
 * A serializable record of a highway's number, player speed and ordered segment names,
 * round-tripped through ISerializable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class SerHighway : ISerializable {
	public ushort highwayNum;
	public float playerSpeed;
	public List<string> segmentNames;

	public SerHighway(int num, float speed, List<string> segNames) {
		// The int is narrowed to ushort, so values above 65535 wrap; 65536 becomes 0.
		highwayNum = (ushort)num;
		playerSpeed = speed;
		// Keeps the caller's list itself, so later changes to that list show up here.
		segmentNames = segNames;
	}

	/// <summary>
	/// Key strings must match those written in GetObjectData.
	/// </summary>
	SerHighway(SerializationInfo info, StreamingContext context) {
		highwayNum = (ushort)info.GetValue("highwayNum", typeof(ushort));
		playerSpeed = (float)info.GetValue("playerSpeed", typeof(float));
		segmentNames = (List<string>)info.GetValue("segmentNames", typeof(List<string>));
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("highwayNum", highwayNum);
		info.AddValue("playerSpeed", playerSpeed);
		info.AddValue("segmentNames", segmentNames);
	}
}
