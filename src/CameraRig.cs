/*
 * Moves this object onto a target each frame, snapping its position and easing its rotation toward
 * the target's. The updateMode setting picks which one of Unity's three update callbacks does the
 * work.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour {
	
	public enum UpdateModeEnum {
		Update,
		LateUpdate,
		FixedUpdate,
	}

	public UpdateModeEnum updateMode;
	public Transform target;
	public float smooth;
	
	void Update () {
		if (updateMode == UpdateModeEnum.Update) {
			UpdateCamera ();
		}
	}
	
	void LateUpdate () {
		if (updateMode == UpdateModeEnum.LateUpdate) {
			UpdateCamera ();
		}
	}
	
	void FixedUpdate () {
		if (updateMode == UpdateModeEnum.FixedUpdate) {
			UpdateCamera ();
		}
	}

	/// <summary>
	/// Quaternion.Lerp clamps t to 0..1. With smooth 5 and deltaTime 0.02, each call covers 10% of
	/// the remaining rotation.
	/// </summary>
	void UpdateCamera () {
		transform.position = target.position;
		transform.rotation = Quaternion.Lerp (transform.rotation, target.rotation, smooth * Time.deltaTime);
	}
}
