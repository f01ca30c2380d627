/*
 * Stores one frame of motorcycle driving state and round-trips it through .NET ISerializable.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SavedMotorcycleState : ISerializable {
	public SerVector3 velocity;
	public float turnValue;
	public float speed;
	public bool alive;

	/// <summary>
	/// Speed and alive keep their C# defaults, 0 and false.
	/// </summary>
	public SavedMotorcycleState() {
		velocity = new SerVector3(0,0,0);
		turnValue = 0.0f;
	}

	/// <summary>
	/// Deserialization constructor. Its key strings must match those written in GetObjectData.
	/// </summary>
	SavedMotorcycleState(SerializationInfo info, StreamingContext context) {
		velocity = (SerVector3)info.GetValue("velocity", typeof(SerVector3));
		turnValue = (float)info.GetValue("turnValue", typeof(float));
		speed = (float)info.GetValue("speed", typeof(float));
		alive = (bool)info.GetValue("alive", typeof(bool));
	}

	public void SetState(float turnVal, Rigidbody rb, float currentSpeed, bool isAlive) {
		turnValue = turnVal;
		// Copies the rigidbody's velocity at this moment into a new serializable vector.
		velocity = new SerVector3(rb.velocity);
		speed = currentSpeed;
		alive = isAlive;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("turnValue", turnValue);
		info.AddValue("velocity", velocity);
		info.AddValue("speed", speed);
		info.AddValue("alive", alive);
	}
}
