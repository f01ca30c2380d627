/*
 * Scales the object's x and y by values taken from xScaleRange and yScaleRange, chosen by how far
 * ahead of the main camera it is along z, between 5 and 50 units.
 */
using UnityEngine;

public class CarLight : MonoBehaviour {

    Vector3 startScale;
    Camera mainCamera;


    Rangef xScaleRange = new Rangef(.6f, 1.2f);
    Rangef yScaleRange = new Rangef(1f, 1.5f);
    Rangef distanceRange = new Rangef(5f, 50f);
	// Use this for initialization
	void Awake () 
    {
        startScale = transform.localScale;
        mainCamera = Camera.main;
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        // Only the z difference counts, not the full distance between the two positions.
        float distance = transform.position.z - mainCamera.transform.position.z;

        // InverseLerp clamps to 0 to 1, e.g. 27.5 units gives 0.5, while anything nearer than 5
        // gives 0 and anything farther than 50 gives 1.
        float w = Mathf.InverseLerp(distanceRange.min, distanceRange.max, distance);

        // The start scale is captured once in Awake, so z never changes and x and y are always
        // relative to that first scale.
        transform.localScale = new Vector3(startScale.x * xScaleRange.Lerp(w), startScale.y * yScaleRange.Lerp(w), startScale.z);



	}
}
