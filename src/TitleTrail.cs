/*
 * Holds a parent transform and a target offset that defaults to (0, 0, -1); it has no behaviour.
 */
using UnityEngine;

public class TitleTrail : MonoBehaviour {
	public Transform parent;
	public Vector3 targetOffset = new Vector3(0, 0, -1);
}
