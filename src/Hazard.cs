/*
 * Reusable road obstacle. Awake caches its child lights, renderers and rigidbodies. Show places
 * and reveals it, turns its lights on and enables Update, and Update hides it again through Setup
 * once the tracked z is more than 200 units ahead of it. Setup also clears the reserved flag and
 * disables the component, restoring the idle state that IsAlive and IsReserved report.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hazard : MonoBehaviour
{
    Motorcycle player;
    bool reserved;
    bool visible;
    
    protected List<Renderer> childRenderers;
    protected List<Rigidbody> childRigdibodies;
    MeshRenderer mainRenderer;
    List<HazardLight> hazardLights = new List<HazardLight>();
    
    protected void Awake()
    {
        // get all the hazard lights
        HazardLight[] lights = gameObject.GetComponentsInChildren<HazardLight>(true);
        // remove the hazard lights if we're low quality
        if(QualitySettings.GetQualityLevel() == 0)
        {
            for(int i=0; i<lights.Length; i++)
            {
                Destroy(lights[i].gameObject);
            }
        }
        // otherwise store them in the list
        else
        {
            for(int i=0; i<lights.Length; i++)
            {
                // Lights that are kept start disabled until Show enables them.
                lights[i].enabled = false;
                hazardLights.Add(lights[i]);
            }
        }
        // Destroy is deferred to the end of the frame, so these lists can still pick up renderers
        // and rigidbodies under destroyed lights; those entries later compare equal to null and
        // SetVisibility skips them.
        childRenderers = new List<Renderer>(transform.GetComponentsInChildren<Renderer>(true));
        childRigdibodies = new List<Rigidbody>(transform.GetComponentsInChildren<Rigidbody>(true));
    }
    
    public void Setup()
    {
        SetVisibility(transform, false);
        visible = false;
        reserved = false;
        for(int i=0; i<hazardLights.Count; i++)
        {
            hazardLights[i].enabled = false;
        }
        enabled = false;
    }
    
    public void Show(Vector3 position)
    {
        transform.position = position;
        SetVisibility(transform, true);
        visible = true;
        GetComponent<Scorable>().Reset();
        for(int i=0; i<hazardLights.Count; i++)
        {
            hazardLights[i].enabled = true;
        }
		player = MotorcycleManager.i.Player;
        enabled = true;
    }
    
    public bool IsAlive()
    {
        return visible;
    }
    
    /// <summary>
    /// Works on the cached lists, not on trans. Hidden rigidbodies are kinematic and detect no
    /// collisions; shown ones simulate and collide.
    /// </summary>
    void SetVisibility(Transform trans, bool enabled)
    {
        for(int i=0; i<(childRenderers.Count); i++)
        {
            if(childRenderers[i] == null) continue;
            childRenderers[i].enabled = enabled;
        }
        for(int j=0; j<childRigdibodies.Count; j++)
        {
            if(childRigdibodies[j] == null) continue;
            childRigdibodies[j].detectCollisions = enabled;
            childRigdibodies[j].isKinematic = !enabled;
        }
    }
    
    void Update()
    {
        // move back if need be
		float positionZ = player.transform.position.z;
        // While crashing, distance is measured from the ragdoll body instead of the bike.
        if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
        {
            positionZ = player.RiderRagdoll.body.transform.position.z;
        }
        // For example, a tracked z of 1250 and a hazard z of 1040 give 210, so the hazard is
        // hidden and recycled.
        if(positionZ - transform.position.z > 200)
        {
            Setup();
            return;
        }
    }
    
    public bool IsReserved()
    {
        return reserved;
    }
    
    public void Reserve()
    {
        reserved = true;
    }
    
    /// <summary>
    /// Caches the MeshRenderer on first use and adds one if the object has none.
    /// </summary>
    public Renderer MainRenderer()
    {
        if(mainRenderer == null)
        {
            mainRenderer = GetComponent<MeshRenderer>();
        }
        if(mainRenderer == null)
        {
            mainRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        return mainRenderer;
    }
    
    void OnDestroy()
    {
        Destroy(gameObject);
    }
}
