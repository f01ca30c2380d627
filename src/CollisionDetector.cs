/*
 * Flags the first contact with a collider tagged "Ground".
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {

	public bool onGround;

	void OnCollisionEnter (Collision collision) {
		if (collision.collider.tag == "Ground") {
			// Nothing here clears the flag, so it stays true after the first ground hit.
			onGround = true;
		}
	}
}
