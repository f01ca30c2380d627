using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float speed=1;
	public Vector3 rotateAround = Vector3.forward;

	void Awake()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Speed is in degrees per second around the object's own position.
		transform.RotateAround(transform.position, rotateAround, speed*Time.deltaTime);
	}
}
