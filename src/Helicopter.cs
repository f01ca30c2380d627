using UnityEngine;

public class Helicopter : MonoBehaviour
{
    public Helicopter()
    {
    }
    
    // this helicopter is following something and must be visible for that time
    public void MoveTo(Vector3 position)
    {
        // Places the helicopter directly at the followed position.
        this.transform.position = position;
    }
    
    // this helicopter just needs to be visible when it gets in frame while it's flying somewhere else
    public void FlyTo(Vector3 targetPos)
    {
    }
}
