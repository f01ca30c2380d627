/*
 * Bobs the object vertically on a sine wave of amplitude height around its starting y, leaving x
 * and z untouched.
 */
using UnityEngine;

public class Bobber : MonoBehaviour {

    public float speed = 1;
    public float height = 1;

    float startY;

    void Start()
    {
        // Captured once, so vertical moves made by other code are overwritten each frame.
        startY = transform.position.y;
    }

    void Update()
    {
        // Swings about the starting height.
        transform.position = new Vector3(transform.position.x, 
            startY + Mathf.Sin(Time.timeSinceLevelLoad * speed) * height, 
            transform.position.z);
    }
}
