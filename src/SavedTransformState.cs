/*
 * Holds a fixed set of transform frames keyed by integer position 0 through bufferSize - 1, and
 * serializes them through ISerializable.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class SavedTransformState : ISerializable {
	/// <summary>
	/// Keys are filled once in the constructor. SetState writes into existing entries and never
	/// adds keys.
	/// </summary>
	public SerializableDictionary<int, SavedState> savedStates = new SerializableDictionary<int, SavedState>();

	/// <summary>
	/// Starts at -1 and is carried through serialization under "lastChangedFrame".
	/// </summary>
	int lastChangedFrame = -1;

	public SavedTransformState(int bufferSize) {
		/* fill with saved states, congruently with motorcycle states. */
		for (int i = 0; i < bufferSize; i++) {
			savedStates[i] = new SavedState();
		}
	}

	SavedTransformState(SerializationInfo info, StreamingContext context) {
		savedStates = (SerializableDictionary<int, SavedState>)info.GetValue("savedStates", typeof(SerializableDictionary<int, SavedState>));
		lastChangedFrame = (int)info.GetValue("lastChangedFrame", typeof(int));
	}

	public void SetState(int recorderPosition, Transform trans) {
		// A position at or past the frame count is logged and ignored rather than growing the
		// buffer.
		if (recorderPosition >= savedStates.Count) {
			Debug.Log("record position too big to record! " + recorderPosition + " " + savedStates.Count);
			return;
		}

		savedStates[recorderPosition].localPosition = new SerVector3(trans.localPosition);
		savedStates[recorderPosition].localRotation = new SerQuaternion(trans.localRotation);
	}

	/// <summary>
	/// A missing key returns frame 0 instead of null, so callers always get a state back.
	/// </summary>
	public SavedState GetStateAtPos(int playPosition) {
		if (savedStates.ContainsKey(playPosition)) {
			return savedStates[playPosition];
		}

		Debug.Log("play back pos out of bounds");
		return savedStates[0];
	}

	/// <summary>
	/// Key names here must match the deserialization constructor above.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("savedStates", savedStates);
		info.AddValue("lastChangedFrame", lastChangedFrame);
	}
}
