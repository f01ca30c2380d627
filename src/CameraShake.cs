using UnityEngine;

public class CameraShake : MonoBehaviour {
    Quaternion startLocalRotation;
    Transform myTransform;

    /// <summary>
    /// Private, so the decay speed cannot be changed in the Inspector.
    /// </summary>
    float quellRate = 5;//how long shaking lasts
    public float noiseSpeed = 5;//frequency of shaking

    public Vector3 angularRange = new Vector3(5,5,5);//range of degrees rotated
    
    float magnitude;//strength of shake

    

    /// <summary>
    /// Set on OnEnable and cleared on OnDisable, so while the shake is idle and disabled, instance
    /// goes back to a scene search.
    /// </summary>
    private static CameraShake s_Instance = null;

    // This defines a static instance property that attempts to find the manager object in the scene and
    // returns it to the caller.
    public static CameraShake instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType (typeof(CameraShake)) as CameraShake;
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one CameraShake in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    void Start()
    {
        myTransform = transform;
        startLocalRotation = myTransform.localRotation;
    }

    /// <summary>
    /// Negative amounts are ignored; shakes add up, and this wakes the component.
    /// </summary>
    public void Add(float amount)
    {
        magnitude += Mathf.Max(amount, 0);
        enabled = true;
    }

    void LateUpdate()
    {
        //lerp magnitude toward 0 for smoothing
        magnitude = Mathf.Lerp(magnitude, -0.1f, Time.deltaTime * quellRate);

        //disable when magnitude is near enough 0
        if (magnitude < 0)
        {
           magnitude = 0;
           // Leaves the last shaken rotation in place instead of resetting it.
           enabled = false;
           return;
        }

        //randomenishish value between -.5 and .5 combined with a smoothly chaning value
        Vector3 noise = SmoothRandom.GetVector3(noiseSpeed);
        // Moves noise to about -0.5 to 0.5, then scaling by angularRange * 2 gives plus or minus
        // angularRange * magnitude degrees.
        noise -= new Vector3(.5f,.5f,.5f);

        //scale by angularRange * magnitude
        noise = Vector3.Scale(noise, angularRange * 2 * magnitude);

        

        //apply
        myTransform.localRotation = startLocalRotation;
        myTransform.Rotate(noise);        
    }
    
}
