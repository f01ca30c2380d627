/*
 * Drives a crash ragdoll. Awake collects the RagdollJoint components and child rigidbodies, adds a
 * looping audio source to the body renderer, and takes hit clips from RagdollManager and voice
 * clips from VOManager by characterID. Crash starts a fall animation on a physics-driven root
 * rigidbody. Joints then report their collisions through StopAnimation, Hit and BrokeBone, which
 * hand motion from the animation to the child rigidbodies, add to the bill and play sounds. Update
 * advances the timers that limit how often each sound repeats. BrokenBoneNames and
 * BrokenBoneJoints read joint state afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour {

    /// <summary>
    /// Selects the voice clip set in Awake. If VOManager returns no set, hardHitClips stays null,
    /// and Hit and BrokeBone then return at once without sound or billing.
    /// </summary>
    public int characterID = 1000;
    public bool shouldBleed = true;

    public Renderer bodyRenderer;
    public Transform bipedTransform;
    public Rigidbody body;
    public Rigidbody rootRigidbody;
    public Rigidbody[] randomTorqueRBs;
    public Transform shadowTransform;

    /// <summary>
    /// Velocity given to the root rigidbody when Crash runs with an animation present.
    /// </summary>
    public Vector3 startVel = Vector3.zero;

    public ParticleEmitter birdsEmitter;

    Animation animationTarget;

    AudioSource audioSource;
    AudioClip[] hitClips;
    AudioClip[] softHitClips;
    AudioClip[] hardHitClips;
    AudioClip[] constructionHitClips;
    AudioClip[] carHitClips;


    /// <summary>
    /// Longest air time recorded so far. RagdollBody raises it on ground contact, and
    /// RagdollJoint.BreakHelper reads it to pick the slow-motion length.
    /// </summary>
    float timeInAir = 0;
    public float TimeInAir {
        get { return timeInAir; }
        set { timeInAir = value; }
    }
    /// <summary>
    /// These counters are in seconds and advance each Update. Each is reset to 0 when its sound
    /// plays and is compared with small thresholds to keep the sound from repeating too quickly.
    /// </summary>
    float secondsSinceLastGroundHit = 0;
    float secondsSinceLastHitSound = 0;
    float secondsSinceLastBoneBreakSound = 0;
    /// <summary>
    /// Seconds this component has been updating. StopAnimation and BrokeBone use it to ignore
    /// events that come too early.
    /// </summary>
    float aliveTime = 0;

    float secondsSinceLastHitCar = 0;


    List<RagdollJoint> jointList;
    List<Rigidbody> childRBs;

    /// <summary>
    /// Instance IDs of car objects already billed, so each car adds 50000 to the bill only once.
    /// </summary>
    List<int> carsHitList;

    Transform headViewTransform;
    public Transform HeadViewTransform {
        get { return headViewTransform; }
    }


    /// <summary>
    /// While enabled, the handler answers the bill-tally event by calling Utilityx.SetKinematic on
    /// this hierarchy. OnDisable unsubscribes so a disabled ragdoll is not called.
    /// </summary>
    private void OnEnable() {
        GameManager.tallyMedicalBillsEvent += tallyMedicalBillsEvent;
    }

    private void OnDisable() {
        GameManager.tallyMedicalBillsEvent -= tallyMedicalBillsEvent;
    }


    void Awake () {
        carsHitList = new List<int>();
        jointList = new List<RagdollJoint>();
        // Fills jointList depth-first from the whole hierarchy below this object. HitGround and
        // BrokenBoneNames depend on it.
        BuildJointList(transform);
        
        // The sliding loop lives on the body renderer's object so it follows the body, with linear
        // rolloff from 15 to 20 units.
        audioSource = bodyRenderer.gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.playOnAwake = false;
        audioSource.dopplerLevel = 0;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.minDistance = 15;
        audioSource.maxDistance = 20;
        
        headViewTransform = null;
        hitClips = SingletonScript<RagdollManager>.i.hitClips;
        constructionHitClips = SingletonScript<RagdollManager>.i.constructionHitClips;
        carHitClips = SingletonScript<RagdollManager>.i.carHitClips;
        CharacterVO vo = SingletonScript<VOManager>.i.VOForCharacter(characterID);
        if ( vo) {
            softHitClips = vo.softHitClips;
            hardHitClips = vo.hardHitClips;
        }
        // Only the first Animation found below is used. playAutomatically is turned off so it
        // stays idle until Crash plays Fall1.
        if (transform.GetComponentsInChildren<Animation>().Length > 0) {
            animationTarget = transform.GetComponentsInChildren<Animation>()[0];
            animationTarget.playAutomatically = false;
        }

        // The shadow object is kept only at quality level 1; it is destroyed at level 0 and at
        // level 2 or above.
        if( QualitySettings.GetQualityLevel() == 0 && shadowTransform != null ) {
            Destroy( shadowTransform.gameObject );
        }
        if( QualitySettings.GetQualityLevel() >= 2 && shadowTransform != null ) {
            Destroy( shadowTransform.gameObject );
        }
        if( QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1 ) {
            bodyRenderer.material.shader = Shader.Find( "Legacy Shaders/Diffuse" );
        }

        // GetComponentsInChildren includes this object's own transform, so childRBs holds every
        // Rigidbody on the object or its descendants that exists at Awake.
        childRBs = new List<Rigidbody>();
        List<Transform> childTransforms = new List<Transform>( GetComponentsInChildren<Transform>() );
        foreach( Transform tf in childTransforms ) {
            Rigidbody rb = tf.gameObject.GetComponent<Rigidbody>();
            if( rb ) {
                childRBs.Add( rb );
            }
        }
    }
    
    /// <summary>
    /// Adds a root rigidbody if none is assigned. The three timers are set to 10 so that the first
    /// impacts pass every throttle check.
    /// </summary>
    public void Crash () {
        if (rootRigidbody == null) {
            rootRigidbody = gameObject.AddComponent<Rigidbody>();
        }
        if (animationTarget) {
            animationTarget.Play("Fall1");
            Utilityx.SetKinematic(transform,false);
            rootRigidbody.detectCollisions = true;
            rootRigidbody.isKinematic = false;
            rootRigidbody.useGravity = true;
            rootRigidbody.velocity = startVel;
        }
        secondsSinceLastGroundHit = 10;
        secondsSinceLastHitSound = 10;
        secondsSinceLastBoneBreakSound = 10;
    }
    
    void BuildJointList ( Transform trans ) {
        foreach ( Transform child in trans) {
            RagdollJoint j = child.GetComponent<RagdollJoint>();
            if (j != null) {
                jointList.Add(j);
            }
            BuildJointList(child);
        }    
    }
    
    /// <summary>
    /// Used at the handoff from animation to physics, so limbs keep the root's momentum instead of
    /// starting at rest. Destroyed bodies fail the Unity null check and are skipped.
    /// </summary>
    void SetVelocity ( Vector3 vel ) {
        foreach( Rigidbody rb in childRBs ) {
            if( rb ) {
                rb.velocity = vel;
            }
        }
    }
    
    /// <summary>
    /// For the first minCrashAnimationTime seconds, only ground or construction contacts end the
    /// animation. Once it stops, isPlaying is false, so the velocity copy and root destruction
    /// happen only once.
    /// </summary>
    public void StopAnimation ( int collisionLayer ) {
        if (aliveTime < SingletonScript<RagdollManager>.i.minCrashAnimationTime 
            && collisionLayer != Globals.LayerGround
            && collisionLayer != Globals.LayerConstruction)
        {
            return;
        }
        if (!animationTarget.isPlaying) return;
        animationTarget.Stop();
        SetVelocity(rootRigidbody.velocity);
        Destroy(rootRigidbody);
    }

    /// <summary>
    /// Ignores ground hits within 0.2 s of the previous one. It starts the sliding loop at the
    /// current timeScale, releases every joint from its parent, and plays an impact clip; Update
    /// stops the loop after 0.3 s without ground contact.
    /// </summary>
    void HitGround ( float force ) {
        if (secondsSinceLastGroundHit < 0.2f)
        {
            return;
        }
        AudioClip slideClip = SingletonScript<RagdollManager>.i.slidingClip;
        if (!audioSource.isPlaying)
        {
            if (audioSource.clip != slideClip)
            {
                audioSource.clip = slideClip;
            }
            audioSource.pitch = Time.timeScale;
            audioSource.volume = 0.35f;
            audioSource.loop = true;
            audioSource.Play();
        }
        
        foreach (RagdollJoint j in jointList) {
            j.lockToParent = false;
        }
        
        Rangef forceRange;
        forceRange = new Rangef(5, 20);
        
        // Random.Range with ints excludes its maximum, so hard hits use clip 4 or 5 and lighter
        // hits use clip 2 or 3. Volume is InverseLerp(5, 20, force), clamped: a force of 12.5
        // gives 0.5, and a force of 3 gives 0, which is raised to the 0.2 floor.
        if (force > 20) {
            SingletonScript<AudioManager>.i.PlayClipAtPosition(
                hitClips[Random.Range(4, 6)],
                transform.position,
                Mathf.Clamp(Mathf.InverseLerp(forceRange.min, forceRange.max, force), 0.1f, 1),
                Random.Range(0.85f,1.0f) * Time.timeScale
            );
        }
        else if (force > 1) {
            SingletonScript<AudioManager>.i.PlayClipAtPosition(
                hitClips[Random.Range(2, 4)],
                transform.position,
                Mathf.Clamp(Mathf.InverseLerp(forceRange.min, forceRange.max, force), 0.2f, 1),
                Random.Range(0.85f, 1.0f) * Time.timeScale
            );
        }
        secondsSinceLastGroundHit = 0;
    }
    
    /// <summary>
    /// Called by joints on ground, car, construction or building contact. Ground contact goes to
    /// HitGround, and each car is billed once.
    /// </summary>
    public void Hit (int layer, Collision collision, float force ) {
        if (hardHitClips == null) {
            return;
        }
        
        if (layer == Globals.LayerGround) {
            HitGround(force);
        }
        
        if (layer == Globals.LayerCar && !carsHitList.Contains(collision.gameObject.GetInstanceID())) {
            SingletonScript<GameManager>.i.IncreaseBill(50000);
            
            carsHitList.Add(collision.gameObject.GetInstanceID());
            Debugx.Log("hit car");    
        }
        // Reports the achievement when a car is hit after 3 s alive and within 0.3 s of ground
        // contact, only outside multiplayer.
        if (layer == Globals.LayerCar && aliveTime > 3 && secondsSinceLastGroundHit < 0.3f && !SingletonScript<GameManager>.i.MultiplayerGame)
        {
            AchievementManager.ReportAchievement("HIT_AND_RUN", 100);
        }
        

        // A voice line plays at most once per second on non-ground hits, at even odds. It is hard
        // above force 15 and soft otherwise.
        if( secondsSinceLastHitSound > 1 && layer != Globals.LayerGround && UnityEngine.Random.Range(0,2) == 0 ) {
            if( force > 15 ) {
                int index = Random.Range(0, hardHitClips.Length);
                SingletonScript<AudioManager>.i.PlayClipAtPosition(
                    hardHitClips[index],
                    transform.position,
                    1.0f,
                    Time.timeScale
                );            
                secondsSinceLastHitSound = 0;
            }
            else {
                SingletonScript<AudioManager>.i.PlayClipAtPosition(
                    softHitClips[Random.Range(0, softHitClips.Length)],
                    transform.position,
                    1.0f,
                    Time.timeScale
                );
                secondsSinceLastHitSound = 0;
            }
        }
        
        // A voice line played just above resets the counter to 0, so no car or construction impact
        // sound can follow it in the same call.
        if (secondsSinceLastHitSound > 0.2f && force > 6){
            if (layer == Globals.LayerCar) { 
                int index = Random.Range(0, carHitClips.Length);
                SingletonScript<AudioManager>.i.PlayClipAtPosition(
                    carHitClips[index],
                    transform.position,
                    1.0f,
                    Time.timeScale
                );            
                secondsSinceLastHitSound = 0;
            }
            else if ( layer == Globals.LayerBuilding || layer == Globals.LayerConstruction ) { 
                int index = Random.Range(0, constructionHitClips.Length);
                SingletonScript<AudioManager>.i.PlayClipAtPosition(
                    constructionHitClips[index],
                    transform.position,
                    1.0f,
                    Time.timeScale
                );            
                secondsSinceLastHitSound = 0;
            }
        }
    }
    
    /// <summary>
    /// Skipped in the first 0.5 s of life or within 0.2 s of the last break sound. Otherwise it
    /// plays boneBreakClip, then a hard or soft voice clip at even odds.
    /// </summary>
    public void BrokeBone () {
        if(aliveTime < 0.5f) {
            return;
        }
        if(secondsSinceLastBoneBreakSound < 0.2f) {
            return;
        }
        if (hardHitClips == null) {
            return;
        }
        SingletonScript<AudioManager>.i.PlayClipAtPosition(
            SingletonScript<RagdollManager>.i.boneBreakClip,
            transform.position,
            1.0f,
            Time.timeScale
        );
        
        if( Random.Range(0,2) == 0 ) {
            int index = Random.Range(0, hardHitClips.Length);
            SingletonScript<AudioManager>.i.PlayClipAtPosition(
                hardHitClips[index],
                transform.position,
                1.0f,
                Time.timeScale
            );            
            secondsSinceLastHitSound = 0;
        }
        else {
            int index = Random.Range(0, softHitClips.Length);
            SingletonScript<AudioManager>.i.PlayClipAtPosition(
                softHitClips[index],
                transform.position,
                1.0f,
                Time.timeScale
            );
            secondsSinceLastHitSound = 0;
        }
        secondsSinceLastBoneBreakSound = 0;
    }

	/// <summary>
	/// Time.deltaTime is scaled by timeScale, so during slow motion every timer runs slower.
	/// </summary>
	void Update () {
        if (secondsSinceLastGroundHit > 0.3f && audioSource.isPlaying) {
            audioSource.Stop();
        }
        if (audioSource.isPlaying)
        {
            audioSource.pitch = Time.timeScale;
        }
        secondsSinceLastGroundHit += Time.deltaTime;
        secondsSinceLastHitSound += Time.deltaTime;
        secondsSinceLastBoneBreakSound += Time.deltaTime;
        aliveTime += Time.deltaTime;
        secondsSinceLastHitCar += Time.deltaTime;
	}
    
    /// <summary>
    /// Runs after the parent has moved this frame and keeps the shadow 2.5 units above it, facing
    /// straight down.
    /// </summary>
    void LateUpdate () {
        if (shadowTransform != null) {
            shadowTransform.position = shadowTransform.transform.parent.position + Vector3.up * 2.5f;
            shadowTransform.rotation = Quaternion.LookRotation(-Vector3.up);
        }
    }
    
    List<string> brokenBoneNames;
    
    /// <summary>
    /// Rebuilt on each call from jointList. BreakHelper sets broken whenever it sets fractured, so
    /// the Fractured test must come first for a fractured joint to be reported as such.
    /// </summary>
    public List<string> BrokenBoneNames () {
        brokenBoneNames = new List<string>();
        foreach (RagdollJoint j in jointList) {
            if( j != null && j.Fractured ) {
                brokenBoneNames.Add("Fractured " + j.boneName);
            }
            else if( j != null && j.Broken ) {
                brokenBoneNames.Add("Broken " + j.boneName);
            }
        }
        return brokenBoneNames;
    }
    
    
    List<RagdollJoint> brokenBoneJoints;
    /// <summary>
    /// Walks the transform hierarchy again at call time instead of using jointList, in the same
    /// depth-first order.
    /// </summary>
    public List<RagdollJoint> BrokenBoneJoints () {
        brokenBoneJoints = new List<RagdollJoint>();
        BrokenBoneJointsFromTransform(transform);
        return brokenBoneJoints;
    }
    
    void BrokenBoneJointsFromTransform ( Transform trans ) {
        foreach (Transform child in trans) {
            RagdollJoint j = child.GetComponent(typeof(RagdollJoint)) as RagdollJoint;
            if( j != null && j.Fractured ) {
                brokenBoneJoints.Add(j);
            }
            else if( j != null && j.Broken ) {
                brokenBoneJoints.Add(j);
            }
            BrokenBoneJointsFromTransform(child);
        }    
    }
	
    private void tallyMedicalBillsEvent() {
        Utilityx.SetKinematic(transform, true);
    }
}
