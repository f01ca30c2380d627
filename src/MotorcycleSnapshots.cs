/*
 * Records the player motorcycle's recent history and plays it back by blending between stored
 * frames. Both buffers are filled once with reusable state objects. Snapshot then recycles the
 * oldest entry to hold the current frame, so index 0 is always the oldest and bufferSize - 1 the
 * newest. SetTime reads two indices and interpolates between them, writing the result back onto
 * the motorcycle, its tracked child transforms and the game state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MotorcycleSnapshots {
	/// <summary>
	/// One entry per buffered frame, oldest first; the list length stays equal to bufferSize.
	/// </summary>
	public List<SavedMotorcycleState> snapshots;
	/// <summary>
	/// Per-transform frame history keyed like the playback component's recordable transforms
	/// dictionary; each list is aligned index-for-index with snapshots.
	/// </summary>
	public SerializableDictionary<string, List<SavedState>> transformSnapshotsDict;
	Motorcycle moto;
	MotorcyclePlayback motoP;
	int bufferSize;

	public MotorcycleSnapshots(int buffer) {
		snapshots = new List<SavedMotorcycleState>();
		transformSnapshotsDict = new SerializableDictionary<string, List<SavedState>>();
		moto = SingletonScript<MotorcycleManager>.i.Player;
		motoP = moto.GetComponent<MotorcyclePlayback>();
		bufferSize = buffer;

		for (int i = 0; i < bufferSize; i++) {
			SavedMotorcycleState state = new SavedMotorcycleState();
			snapshots.Add(state);
		}

		// The key set is captured only here. Snapshot later indexes RecordableTransformsDict with
		// these keys, so the playback dictionary must still hold every one of them.
		foreach (string key in motoP.RecordableTransformsDict.Keys) {
			transformSnapshotsDict[key] = new List<SavedState>();
			for (int i = 0; i < bufferSize; i++) {
				SavedState state = new SavedState();
				transformSnapshotsDict[key].Add(state);
			}
		}
	}

	/* Adds a snapshot of the motorcycle state to the end of
	 * the buffer.
	 */
	public void Snapshot(int recordingPosition, Motorcycle motorcycle) {
		// Moves the oldest object to the end instead of allocating, so steady recording creates no
		// garbage.
		SavedMotorcycleState state = snapshots[0];
		snapshots.RemoveAt(0);
		state.SetState(motorcycle.TurnValue, motorcycle.Rigidbody, motorcycle.Speed, motorcycle.IsAlive);
		snapshots.Add(state);

		// Each transform list is rotated the same way as snapshots, keeping the same index meaning
		// the same frame in every list.
		foreach (string key in transformSnapshotsDict.Keys) {
			SavedState tfState = transformSnapshotsDict[key][0];
			transformSnapshotsDict[key].RemoveAt(0);
			tfState.SetState(motoP.RecordableTransformsDict[key].localPosition,
			                motoP.RecordableTransformsDict[key].localRotation);
			transformSnapshotsDict[key].Add(tfState);
		}
	}

	/// <summary>
	/// Requires 0 &lt;= leftPlayback &lt; rightPlayback &lt; bufferSize, and otherwise logs and
	/// changes nothing. Alpha 0 gives the left frame and 1 the right; for left 10, right 11 and
	/// alpha 0.25, each value lands a quarter of the way toward frame 11.
	/// </summary>
	public void SetTime(int leftPlayback, int rightPlayback, float alpha, Motorcycle motorcycle) {
		if (rightPlayback >= bufferSize) {
			Debug.Log("rightPlayback is greater than recording length! " + rightPlayback + " " + bufferSize);
			return;
		}

		if (leftPlayback < 0 || leftPlayback >= rightPlayback) {
			Debug.Log("same size or zero");
			return;
		}

		foreach (string key in motoP.RecordableTransformsDict.Keys) {
			SavedState left = StateAtPlaybackPos(key, leftPlayback);
			SavedState right = StateAtPlaybackPos(key, rightPlayback);

			// A transform with no recorded history is skipped, leaving it where it is.
			if (left == null || right == null) {
				continue;
			}

			motoP.RecordableTransformsDict[key].localPosition = Vector3.Lerp(
				left.localPosition.getVector3(), right.localPosition.getVector3(), alpha);

			// Slerp rather than Lerp keeps the blended rotation normalized.
			motoP.RecordableTransformsDict[key].localRotation = Quaternion.Slerp(
				left.localRotation.getQuaternion(), right.localRotation.getQuaternion(), alpha);
		}

		// Set your moto state from snapshot state
		if (snapshots.Count > rightPlayback) {
			SavedMotorcycleState left = snapshots[leftPlayback];
			SavedMotorcycleState right = snapshots[rightPlayback];
			motorcycle.SetLeanRotation(Mathf.Lerp(left.turnValue, right.turnValue, alpha));
			motorcycle.Rigidbody.velocity = Vector3.Lerp(left.velocity.getVector3(), right.velocity.getVector3(), alpha);
			motorcycle.SetSpeed(Mathf.Lerp(left.speed, right.speed, alpha));
			// Game state is not blended but taken from the right frame, so playback crosses into
			// Crashing on the first blend that reaches a frame recorded while not alive.
			SingletonScript<GameManager>.i.ForceState(right.alive ? GameState.Playing : GameState.Crashing);
		} else {
			Debug.Log("rightPlayback pos is greater then snapshots: " + snapshots.Count + " " + rightPlayback);
		}


	}

	/// <summary>
	/// Returns null for an unknown name, and the caller treats null as "skip this transform".
	/// </summary>
	SavedState StateAtPlaybackPos(string transName, int playbackPos) {
		if (!transformSnapshotsDict.ContainsKey(transName)) {
			Debug.Log("no transform named: " + transName);
			return null;
		}

		if (transformSnapshotsDict[transName].Count < playbackPos) {
			Debug.Log("playback pos is greater then snapshots: " + transformSnapshotsDict[transName].Count + " " + playbackPos);
			return null;
		}

		SavedState state = transformSnapshotsDict[transName][playbackPos];

		return state;
	}
}
