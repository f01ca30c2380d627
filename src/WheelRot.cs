/*
 * Turns a wheel about its local x axis at a rate that matches the linked bike's speed. The wheel
 * radius is measured once, using a temporary collider.
 */
using UnityEngine;

//Rotates the wheel according to the bike's speed.
public class WheelRot : MonoBehaviour {

	public BikeManager bikeMngr;

	float circumference;

	void Start () {
		// A newly added SphereCollider is sized to the mesh bounds, which gives the wheel radius
		// in local units. The collider is destroyed once it has been read.
		gameObject.AddComponent <SphereCollider>();

		SphereCollider sphCol = GetComponent <SphereCollider>();
		float radius = sphCol.radius;
		
		circumference = 2 * Mathf.PI * radius;
		
		Destroy (sphCol);

		if (!bikeMngr) {
			Debug.LogWarning (transform.name + " has no Bike Manager not assigned! Please assign to WheelRot.");
		}
	}

	void Update () {
		if (bikeMngr) {
			// Degrees per second equal speed divided by circumference, times 360. For example,
			// speed 10 with radius 0.5 (circumference ≈3.14) gives about 1146 degrees per second.
			Vector3 rotMove = Vector3.right * bikeMngr.speed * (1 / circumference) * 360f;
			transform.Rotate (rotMove * Time.deltaTime);
		}
	}

}
