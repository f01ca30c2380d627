using UnityEngine;

public class Bobber : MonoBehaviour {

    public float speed = 1;
    public float height = 1;

    void Update()
    {
        // Adds to the current y every frame, so the motion builds up instead of swinging about a
        // fixed point.
        transform.position = new Vector3(transform.position.x, 
            transform.position.y + Mathf.Sin(Time.timeSinceLevelLoad * speed) * height, 
            transform.position.z);
    }
}
