/*
 * Turns the object each frame to face the main camera, then applies rotOffset as Euler degrees on
 * top of that facing. The camera is looked up lazily and cached once found.
 */
using UnityEngine;

public class Billboard : MonoBehaviour 
{
	public Vector3 rotOffset;
    Camera mcamera;
    Renderer rend;

	// Use this for initialization
    void Awake()
    {
        rend = GetComponent<Renderer>();
        // Facing the camera on Awake avoids one frame at the authored rotation before LateUpdate
        // runs.
        LookAtCamera();
    }
	
	// Update is called once per frame
	void LateUpdate () 
    {
        if (rend != null)
        {
            // Turning is skipped while the renderer is hidden; an object without a renderer always
            // turns.
            if (!rend.enabled)
                return;
        }

        LookAtCamera();
	}

    void LookAtCamera()
    {
        if (mcamera == null)
        {
            mcamera = Camera.main;
            // With no main camera the object keeps its current rotation, and the lookup is retried
            // on the next call.
            if (mcamera == null)
                return;
        }

        transform.LookAt(mcamera.transform.position);
        // The offset is multiplied on the right, so it turns the object about its own axes after
        // LookAt, e.g. a y of 180 swaps which side faces the camera.
        transform.localRotation = transform.localRotation * Quaternion.Euler(rotOffset.x, rotOffset.y, rotOffset.z);
    }
}
