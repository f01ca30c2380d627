/*
 * Rocks the object about the world z axis between 0 and maxAngle degrees on top of the rotation it
 * had when enabled, driven by real time, and restores that rotation on disable.
 */
using UnityEngine;

public class Jitter : MonoBehaviour
{

    public float speed = 10;
    public float maxAngle = 5;
    

    Quaternion startRotation;
    void OnEnable()
    {
        startRotation = transform.rotation;
    }

    void OnDisable()
    {
        transform.rotation = startRotation;
    }

    void Update()
    {
        // PingPong bounces between 0 and maxAngle, e.g. a speed of 10 and a maxAngle of 5 swing
        // one way in 0.5 seconds and back in the next 0.5.
        transform.rotation = Quaternion.AngleAxis(Mathf.PingPong(Time.realtimeSinceStartup * speed, maxAngle), Vector3.forward) * startRotation;
    }
}
