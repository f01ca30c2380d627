/*
 * Each physics step moves the object 1% of the way toward x = 0 (x = 10 becomes 9.9) and clears
 * sideways velocity; only when indepedent is set does it also move by velocity.
 */
using UnityEngine;

public class GhostMotorcycle : MonoBehaviour {
    
    [HideInInspector] public Vector3 velocity;
    public bool indepedent;
    public Transform thirdPersonViewTransform;
    public Transform birdseyeViewTransform;
    
    void FixedUpdate()
    {
        transform.position = Vector3.Lerp(transform.position,new Vector3(0,transform.position.y,transform.position.z),0.01f);
        velocity.x = 0;
        if(indepedent)
        {
           transform.position += velocity*Time.fixedDeltaTime;
        }
    }
}
