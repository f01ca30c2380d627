/*
 * Models one bone of a Ragdoll found by walking up the parents in Start. Contacts are forwarded to
 * the Ragdoll's StopAnimation and Hit and may break the bone at random, depending on force and
 * layer. A break calls BrokeBone, starts slow motion and adds brokenCost to the bill. Broken bones
 * leave blood on light contacts, and ShowBone reveals a line drawn from the joint to its parent.
 */
using UnityEngine;

public class RagdollJoint : MonoBehaviour {
    
    public string boneName;
    /// <summary>
    /// Billed once for a fracture and twice for a full break.
    /// </summary>
    public int brokenCost;
    public bool hasParent = true;
    public bool lockToParent = true;
    
    /// <summary>
    /// Highest impact force so far. Only a stronger impact can break the bone.
    /// </summary>
    float maxHitVelocity = 0;
    public float MaxHitVelocity {
        get { return maxHitVelocity; }
        set { maxHitVelocity = value; }
    }
    
    bool broken = false;
    public bool Broken {
        get { return broken; }
    }
    bool fractured = false;
    public bool Fractured {
        get { return fractured; }    
    }
    
    LineRenderer lineRenderer;

    Ragdoll ragdoll;
	
    Vector3 startPosition;

    bool showBone = false;

	void Awake () {
        startPosition = transform.localPosition;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = SingletonScript<RagdollManager>.i.boneMaterial;
        lineRenderer.useWorldSpace = true;
        lineRenderer.SetVertexCount(2);
        lineRenderer.SetWidth(0.22f, 0.22f);
        lineRenderer.enabled = false;
    }
    
    void Start () {
        if (brokenCost == 0 || boneName == string.Empty) Debug.Log("Bone " + boneName + " costs " + brokenCost + "!");
        // The search starts at the parent, so a Ragdoll on this object itself is not found.
        for(Transform t = transform.parent; t != null; t = t.parent) {
            ragdoll = t.GetComponent<Ragdoll>();
            if (ragdoll != null) break;
        }
    }
	
	void Update () {
        // The line is updated only while shown, and only if the joint has a parent to draw to.
        if (!hasParent || !lineRenderer.enabled) return;
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, transform.parent.position);
	}
	
	void OnCollisionEnter ( Collision collision ) {
        int layer = collision.gameObject.layer;
		
		if (layer != 9 && layer != 16) {
			ragdoll.StopAnimation(layer);
		}		
        
        if (layer == Globals.LayerGround || layer == Globals.LayerCar || layer == Globals.LayerConstruction || layer == Globals.LayerBuilding) {
            float force = collision.relativeVelocity.magnitude;
            // Non-ground layers double both the thresholds and the odds. On the ground a full
            // break needs force above a random 15 to 45 and a 1 in 2 roll; on other layers it
            // needs 30 to 90 and a 1 in 4 roll. Cars also break at force above 5 with a 1 in 6
            // roll.
            int multiplier = (layer == Globals.LayerGround ? 1 : 2);
            ragdoll.Hit(layer, collision, force);
            
            if(force > maxHitVelocity) {
                if(!broken) {
                    if(force > Random.Range(15.0f, 45.0f) * multiplier && Random.Range(0, 2 * multiplier) == 0) {
                        BreakHelper(false);
                        // Sends BreakOrphan to this object and its descendants; no receiver is
                        // required.
                        gameObject.BroadcastMessage("BreakOrphan", null, SendMessageOptions.DontRequireReceiver);
                    }
                    else if(layer == Globals.LayerCar && force > 5f && Random.Range(0,3*multiplier) == 0) {
                        BreakHelper(false);
                        gameObject.BroadcastMessage("BreakOrphan", null, SendMessageOptions.DontRequireReceiver);
                    }
                    else if(force > Random.Range(5.0f, 35.0f) * multiplier && Random.Range(0, 3 * multiplier) == 0) {
                        BreakHelper(true);
                    }
                }
                // Recorded whether or not the bone broke, so a repeat of the same force cannot
                // break it.
                maxHitVelocity = force;
            }
            
            // Blood appears only on ground or building contact of a broken bone at force under 3.
            // Its scale is force times 0.15, clamped to 0.01 to 1, so a force of 2 gives 0.3.
            if(SingletonScript<BloodManager>.i.bloodOn && layer != Globals.LayerCar && layer != Globals.LayerConstruction && broken && ragdoll.shouldBleed) {
                if(collision.contacts.Length > 0 && force < 3) {
                    BloodSplat splat = (Instantiate(SingletonScript<BloodManager>.i.bloodPrefab, collision.contacts[0].point + Vector3.up * 0.01f, Quaternion.Euler(0.0f, Random.Range(-120.0f, 120.0f), 0.0f) * Quaternion.LookRotation(collision.contacts[0].normal))) as BloodSplat;
                    splat.transform.parent = SingletonScript<BloodManager>.i.BloodParentTransform;
                    splat.player = ragdoll;
                    splat.transform.localScale = splat.transform.localScale * (Mathf.Clamp(force * 0.15f, 0.01f, 1.0f));
                }
            }
        }
    }
    
    /// <summary>
    /// Runs at most once. BrokeBone is called before the scene check, so sounds play in any scene,
    /// but slow motion and billing happen only in the scene named Game. Air time above 0.2 s gives
    /// a shorter slow-motion range.
    /// </summary>
    void BreakHelper ( bool fracture ) {
		if( broken ) {
            return;
        }
        broken = true;
        if(fracture) {
            fractured = true;
        }
        
        ragdoll.BrokeBone();
        if (Application.loadedLevelName != "Game") return;
        SingletonScript<GameManager>.i.SlowMo(ragdoll.TimeInAir > 0.2f ? Random.Range(0.0f,0.7f) : Random.Range(0.8f,1.5f));
        
        if (fracture) SingletonScript<GameManager>.i.IncreaseBill(brokenCost);
        else SingletonScript<GameManager>.i.IncreaseBill(brokenCost * 2);
    }
    
    public void ShowBone () {
        showBone = true;
        lineRenderer.enabled = true;
    }
    
    public bool BoneVisible () {
        return showBone;
    }
}
