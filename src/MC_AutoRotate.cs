/*
 * Spins this object continuously around its local axes.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour {
	
	public Vector3 rotation;

	void Update () {
		// The rotation is given in degrees per second, and scaling it by deltaTime keeps the spin
		// rate independent of frame rate.
		transform.Rotate(rotation * Time.deltaTime);
	}
}
