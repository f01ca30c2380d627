/*
 * Drives one motorcycle in a Unity racing game: its forward speed, steering lean, boost flames and
 * audio, crash handling with a ragdoll or animator, respawning, scoring popups and mission stat
 * logging. Awake builds the helper objects: floating text, a birdseye camera anchor and a separate
 * ghost object that shadows the bike. FixedUpdate turns the shared speed field into rigidbody
 * velocity every physics step. Score, boost and burst methods and coroutines change speed and
 * share the burstingFlames flag. Crash and RespawnHelper swap the same collider, renderer and
 * animation state in opposite directions. The stats coroutines stay idle until GameManager's start
 * event sets loggingStats.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Motorcycle : MonoBehaviour {
    /// <summary>
    /// Raised once per crash, after the rider and colliders have been switched over, with the
    /// crashed bike and the layer of the object it hit.
    /// </summary>
    public static Action<Motorcycle, int> motorcycleCrashedEvent;

    /// <summary>
    /// Chosen from outside through ControlScheme; FixedUpdate only runs its boost branch when this
    /// is BoostOnly.
    /// </summary>
    private MotorcycleControlScheme controlScheme;

    //score
    private int score = 0;

    public Transform firstPersonViewTransform = null;
    public Transform thirdPersonViewTransform = null;
    public Transform birdseyeViewTransform = null;
    public GameObject rider = null;

    public Transform mesh = null;
    public GameObject riderMesh = null;
    public GameObject bikeMesh = null;

    public Renderer shadowRenderer = null;

    public Transform frontTireTransform = null;
    public Transform rearTireTransform = null;
    public Transform headlightTransform = null;

    public GameObject crashCollidersGO = null;
    private Collider crashCollider;
    public ScoreCollider scoreCollider = null;

    /// <summary>
    /// Selects the display name, ragdoll and voice set; 1000 is also the id SpawnRagdoll falls back
    /// to when this one has no ragdoll.
    /// </summary>
    public int characterID = 1000;

    private bool playerControlled = true;
    public bool PlayerControlled {
        get { return playerControlled; }
        set { playerControlled = value; }
    }
    public MotorcycleControlScheme ControlScheme {
        get { return controlScheme; }
        set { controlScheme = value; }
    }

    public int Score {
        get { return score; }
    }
    public ScoreCollider ScoreCollider {
        get { return scoreCollider; }
    }

    private Renderer bikeRenderer = null;
    public Renderer BikeRenderer {
        get { return bikeRenderer; }
    }
    private Renderer bikerRenderer = null;
    public Renderer BikerRenderer {
        get { return bikerRenderer; }
    }
    public float turnAnimationMultilpier = 1f;

    private MotorcycleAnimation motorcycleAnimation;
    public MotorcycleAnimation MotorcycleAnimation {
        get { return motorcycleAnimation; }
    }
    private MotorcycleAnimator motorcycleAnimator;
    public MotorcycleAnimator MotorcycleAnimator {
        get { return motorcycleAnimator; }
    }
    private PlayerAnimator playerAnimator;
    public PlayerAnimator PlayerAnimator {
        get { return playerAnimator; }
    }

    //floating text
    public Transform floatingTextTrans;
    private FloatingText floatingText;
    private UIText floatingName;
    public UIText FloatingName {
        get { return floatingName; }
    }

    public GameObject crashParticlesPrefab;

    /// <summary>
    /// Cleared only by Crash and set again by Start and RespawnHelper; Turn and FixedUpdate do
    /// nothing while it is false.
    /// </summary>
    private bool alive = true; //dead on crash
    public bool IsAlive {
        get { return alive; }
    }

    public RearLights rearLight;
    public RearLights RearLight {
        get { return rearLight; }
    }

    public ParticleEmitter[] flameEmitters;
    public Light flameLight;
    public ParticleEmitter backSmokeEmitter;

    //audio
    public AudioClip engineLoopClip;
    public AudioCrumb engineScoreCrumb;
    public AudioCrumb engineRevCrumb;
    private AudioSource boosterSource;

    private AudioCrumb[] carHitCrumbs;
    private AudioCrumb[] constructionHitCrumbs; // tunnel, cone

    AudioClip boostStartClip;
    AudioClip boostClip;
    AudioClip boostEndClip;

    //trick animation
    private bool doingTrick = false;
    /// <summary>
    /// Taunt and TauntWithoutVO return early while this is true; only outside code sets it.
    /// </summary>
    public bool DoingTrick { get { return doingTrick; } set { doingTrick = value; } }

    private Rigidbody rigidbody;
    public Rigidbody Rigidbody {
        get { return rigidbody; }
    }

    private AudioSource engineSource;

    private bool loggingStats = false;
    public bool LogStats {
        get { return loggingStats; }
        set { loggingStats = value; }
    }

    public bool isAccelerating = false;
    public bool isBraking = false;

    /// <summary>
    /// Read by FixedUpdate in BoostOnly mode; Crash clears it so the boost stops on impact.
    /// </summary>
    public bool isBoosting = false;
    /// <summary>
    /// Marks that boost flames and the BoostsUI scale-up are active, so they are switched on and
    /// off only once per boost rather than every step.
    /// </summary>
    private bool usingBoost = false;
    /// <summary>
    /// Set by BurstSpeedHelper and BurstFlamesHelper; while true, FixedUpdate does not switch the
    /// flames off and BurstSpeed refuses to start another burst.
    /// </summary>
    private bool burstingFlames = false;

    private Ragdoll riderRagdoll;
    public Ragdoll RiderRagdoll {
        get { return riderRagdoll; }
    }
    private GhostMotorcycle ghostMotorcycle;
    public GhostMotorcycle GhostMotorcycle {
        get { return ghostMotorcycle; }
    }

    //Speed
    private float speed = 0f;
    /// <summary>
    /// Game units, not what the player sees; VisibleSpeed maps it to the displayed value.
    /// </summary>
    public float Speed {
        get { return speed; }
    }
    /// <summary>
    /// IncreaseSpeed, BurstSpeed and IncreaseScore compare against this cap, while BoostOnly mode
    /// aims at 1.2 times it, so speed can go above 230.
    /// </summary>
    public static float MaxSpeed {
        get { return 230f; }
    }
    /// <summary>
    /// Grows in DistanceTraveledHelper as the z coordinate changes, scaled by 0.002.
    /// </summary>
    private float distanceTraveled = 0f;

    /// <summary>
    /// Mass before a crash; AddForces sets the mass to 60 and RespawnHelper puts this value back.
    /// </summary>
    private float startMass = 0f;
    /// <summary>
    /// Refilled by RespawnHelper with the renderers that blink during the respawn grace period.
    /// </summary>
    private List<Renderer> mainRenderers = new List<Renderer>();

	void OnEnable() {
        // Subscribed here and removed in OnDisable so a disabled bike stops receiving game start
        // and end events.
        GameManager.startGameEvent += startGameEvent;
        GameManager.endGameEvent += endGameEvent;
    }

    void OnDisable() {
        GameManager.startGameEvent -= startGameEvent;
        GameManager.endGameEvent -= endGameEvent;
    }

    void Awake() {
        //instantiate and setup floating text
        floatingText = (FloatingText)Instantiate(SingletonScript<MotorcycleManager>.i.floatingTextPrefab);
        
        // The text is parented to the bike and copies floatingTextTrans's local scale, position
        // and rotation, so it rides along above the bike.
        floatingText.transform.parent = transform;
        floatingText.transform.localScale = floatingTextTrans.localScale;
        floatingText.transform.localPosition = floatingTextTrans.localPosition;
        floatingText.transform.localRotation = floatingTextTrans.localRotation;
        floatingText.moveVel = Vector3.up * 0.5f;
        floatingText.autoDestroy = false;

        floatingName = (UIText)Instantiate(SingletonScript<MotorcycleManager>.i.floatingNamePrefab);
        floatingName.transform.parent = transform;
        floatingName.transform.localPosition = floatingTextTrans.localPosition;
        floatingName.Text = SingletonScript<CharacterManager>.i.CharacterFromID(characterID).name.ToUpper();

        // The name label starts hidden; ShowName and HideName toggle its renderer.
        HideName();

        boosterSource = gameObject.AddComponent<AudioSource>();

        rigidbody = GetComponent<Rigidbody>();
        engineSource = GetComponent<AudioSource>();

        motorcycleAnimation = GetComponent<MotorcycleAnimation>();

        motorcycleAnimator = transform.GetComponentInChildren<MotorcycleAnimator>();
        playerAnimator = transform.GetComponentInChildren<PlayerAnimator>();

        shadowRenderer.transform.localPosition = new Vector3(shadowRenderer.transform.localPosition.x, -0.11f, shadowRenderer.transform.localPosition.z);

        //birdseye view transform

        birdseyeViewTransform = new GameObject("Birdseye View").transform;
        // The birdseye anchor sits beside the third-person anchor under the same parent, at a
        // fixed local offset and tilt, so it follows the bike the same way.
        birdseyeViewTransform.parent = this.thirdPersonViewTransform.parent;
        birdseyeViewTransform.transform.localPosition = new Vector3(0.62f, 4f, -10.5f);
        birdseyeViewTransform.transform.localRotation = new Quaternion(0.087f, 0f, 0f, 0.996f);

        //ghost motorcycle
        GameObject ghostMotorcycleObj = new GameObject(gameObject.name + " GHOST");
        // The ghost is a root object rather than a child, so it stays put when the bike tumbles
        // after a crash; FixedUpdate copies the bike's position into it until it becomes
        // independent.
        ghostMotorcycleObj.transform.position = transform.position;
        ghostMotorcycleObj.transform.rotation = transform.rotation;
        this.ghostMotorcycle = ghostMotorcycleObj.AddComponent<GhostMotorcycle>();

        // The ghost's view anchors copy the bike's anchors by world position and rotation, so the
        // camera getters can switch to them without a jump.
        GameObject ghostThirdPersonView = new GameObject("Third Person View");
        ghostThirdPersonView.transform.parent = ghostMotorcycleObj.transform;
        ghostThirdPersonView.transform.position = thirdPersonViewTransform.position;
        ghostThirdPersonView.transform.rotation = thirdPersonViewTransform.rotation;
        ghostMotorcycle.thirdPersonViewTransform = ghostThirdPersonView.transform;

        GameObject ghostBirdseyeView = new GameObject("Birdseye View");
        ghostBirdseyeView.transform.parent = ghostMotorcycleObj.transform;
        ghostBirdseyeView.transform.position = birdseyeViewTransform.position;
        ghostBirdseyeView.transform.rotation = birdseyeViewTransform.rotation;
        ghostMotorcycle.birdseyeViewTransform = ghostBirdseyeView.transform;


        // These two renderers are the ones RespawnHelper hides and shows while the respawned bike
        // blinks.
        bikeRenderer = bikeMesh.GetComponent<Renderer>();
        bikerRenderer = riderMesh.GetComponent<Renderer>();

        // The single collider that reacts to hits while riding; Crash disables it and enables the
        // crashCollidersGO set instead, and RespawnHelper reverses that.
        crashCollider = transform.Find("Crash Collider").GetComponent<Collider>();

        //playback
        gameObject.AddComponent<MotorcyclePlayback>();

        if (QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1) {
            headlightTransform.GetComponent<Projector>().enabled = false;
        } else {
            headlightTransform.GetComponent<Projector>().enabled = false;
        }
        
        // Home position used by the title screen drive and restored by StopTitleDriving.
        startPos = transform.position;

        // A random start offset of 0 to 1 s in the loop keeps several bikes from playing the
        // engine sound in step.
        engineSource.clip = engineLoopClip;
        engineSource.time = UnityEngine.Random.Range(0.0f, 1.0f);
        engineSource.Play();

        // The starting speed; it is also the bottom of the engine pitch range in FixedUpdate.
        speed = 115f;
    } // Awake

    void Start() {
        alive = true;
        this.distanceTraveled = 0f;
        // Recorded before any crash changes the mass; SpawnRagdoll records it again.
        startMass = this.rigidbody.mass;

        // Flames and back smoke start off; the emitters are switched on only by boosting, bursts
        // or accelerating.
        SetFlames(false);
        if (backSmokeEmitter) {
            backSmokeEmitter.emit = false;
        }

        //audio
        carHitCrumbs = SingletonScript<MotorcycleManager>.i.carHitCrumbs;
        // Hit sound lists come from MotorcycleManager; Crash picks one entry at random, so each
        // list must be non-empty.
        constructionHitCrumbs = SingletonScript<MotorcycleManager>.i.constructionHitCrumbs;

        boostClip = SingletonScript<MotorcycleManager>.i.boostClip;
        boostEndClip = SingletonScript<MotorcycleManager>.i.boostEndClip;

        boosterSource.clip = boostClip;
        boosterSource.volume = 0.8f;
        
        // At the lowest quality level the smoke object is destroyed; later checks test
        // backSmokeEmitter, which reads as false once the object is destroyed.
        if (QualitySettings.GetQualityLevel() == 0 && backSmokeEmitter) {
            Destroy(backSmokeEmitter.gameObject);
        }

        // The crash collider set stays off while riding and is only turned on by Crash or by the
        // end of a multiplayer game.
        crashCollidersGO.SetActive(false);

        // Both loops wait until startGameEvent sets loggingStats, and both end once the bike is no
        // longer alive.
        StartCoroutine(DistanceTraveledHelper());
        StartCoroutine(AliveHelper());

    }//start

    /// <summary>
    /// Prepares the ragdoll used by Crash when the rider has no PlayerAnimator; it stays inactive
    /// until a crash.
    /// </summary>
    public void SpawnRagdoll() {
        Ragdoll ragdollToSpawn = SingletonScript<CharacterManager>.i.CharacterRagdoll(characterID);
        if (ragdollToSpawn == null) {
            Debug.Log("no ragdoll for id: " + characterID);
            ragdollToSpawn = SingletonScript<CharacterManager>.i.CharacterRagdoll(1000);
        }
        // Mass is recorded again here, so a ragdoll spawned before Start still leaves the right
        // value for RespawnHelper.
        this.startMass = rigidbody.mass;
        // A separate instance per bike, destroyed in OnDestroy because it is not a child of the
        // bike.
        riderRagdoll = (Ragdoll)Instantiate(ragdollToSpawn);
        riderRagdoll.gameObject.SetActive(false);
    }

    public void AnimateDriveIn() {
        StartCoroutine(AnimateDriveInHelper());//far: 0,0.15,.8 near: 0,-.21,.6

    }
    
    /// <summary>
    /// Three phases: about 0.8 s easing the turn input toward 0.15, 0.6 s toward -0.21, then
    /// centring until at least 1.5 s have passed and the lean has settled.
    /// </summary>
    private IEnumerator AnimateDriveInHelper() {
        float timer = 0f;
        float length = .8f;

        // With updateAudio true the boost loop sound plays along with the flames during the
        // swerve.
        SetFlames(true, true);
        while (timer < length) {
            Turn(Mathfx.Sin(0f, .15f, (timer/length)));

            timer += Time.deltaTime;
            yield return null;
        }

        timer = 0f;
        length = .6f;
        while (timer < length) {
            Turn(Mathfx.Sin(0f, -.21f, (timer/length)));

            timer += Time.deltaTime;
            yield return null;
        }

        // The end clip plays as the flames stop, before the drive-act-1 taunt and the level start
        // voice line.
        SetFlames(false, true);

        if (motorcycleAnimation) {
            motorcycleAnimation.Taunt("drive-act-1");
        }
        SingletonScript<VOManager>.i.Play(VOManager.Type.LevelStart, SingletonScript<VOManager>.i.VOForCharacter(characterID));

        timer = 0f;
        length = 1.5f;
        // The loop also waits for turnValue to come within 0.01 of zero, so the bike is upright
        // before the coroutine ends even if 1.5 s pass first.
        while (Mathf.Abs(turnValue) > .01f || timer < length) {
            Turn(0f);
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Captured in Awake, so title driving always swings around the spawn position.
    /// </summary>
    private Vector3 startPos ;
    /// <summary>
    /// While true, FixedUpdate returns early, so rigidbody velocity does not fight the positions
    /// written by TitleDriveHelper.
    /// </summary>
    private bool titleDriving;
    /// <summary>
    /// Runs until StopTitleDriving; each cycle drifts out to a random point and back, leaning
    /// toward that side.
    /// </summary>
    private IEnumerator TitleDriveHelper() {
        this.titleDriving = true;
        // A 3 s pause before the first drift.
        yield return new WaitForSeconds(3f);
        while(true) {
            float timer = 0f;
            // The integer overload of Random.Range excludes its upper bound, so each leg lasts a
            // whole number of seconds from 2 to 9.
            float length = UnityEngine.Random.Range(2, 10);
            float direction = UnityEngine.Random.Range(0, 2) == 0 ? 1f : -1f;
            // The target is up to 1.4 units to the left or right and 2 units forward, e.g.
            // direction -1 with a roll of 0.7 gives startPos + (-0.7, 0, 2).
            Vector3 endPos = startPos + new Vector3(UnityEngine.Random.Range(0f, 1.4f) * direction, 0f, 2f);
            while(timer < length) {
                transform.position = Vector3x.Hermite(startPos, endPos, (timer/length));
                SetLeanRotation(Mathfx.Sin(0f, direction * .05f, (timer/length)));
                
                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0f;
            length = UnityEngine.Random.Range(2, 10);
            while(timer < length) {
                transform.position = Vector3x.Hermite(endPos, startPos, (timer/length));
                SetLeanRotation(Mathfx.Sin(0f, direction * -.05f, (timer/length)));
                
                timer += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Started by name, so it runs as a normal coroutine until StopTitleDriving.
    /// </summary>
    public void StartTitleDriving() {
        StartCoroutine("TitleDriveHelper");
    }

    public void StopTitleDriving(bool resetPos = true) {
        // StopAllCoroutines ends every coroutine on this component, including the distance and
        // alive loops started in Start and any running burst or slow motion.
        StopAllCoroutines();
        if (resetPos) {
            transform.position = startPos;
        }
        this.titleDriving = false;
    }

    /// <summary>
    /// Making the rigidbody kinematic also makes FixedUpdate skip its velocity write, then every
    /// collider under Crash Colliders is taken out.
    /// </summary>
    public void StopCollisions() {
        this.rigidbody.isKinematic = true;
        StopCollisions(this.transform.Find("Crash Colliders"));
    }

    /// <summary>
    /// Recursive walk: every rigidbody in the subtree stops detecting collisions and every collider
    /// is destroyed, down to the deepest child.
    /// </summary>
    private void StopCollisions(Transform trans) {
        if (trans.GetComponent<Rigidbody>()) {
            trans.GetComponent<Rigidbody>().detectCollisions = false;
        }
        if (trans.GetComponent<Collider>()) {
            Destroy(trans.GetComponent<Collider>());
        }
        
        foreach(Transform childTrans in trans) {
            StopCollisions(childTrans);
        }
    }

    /// <summary>
    /// trickNumI must be -1 for a random pick or 0 to 2 to index the three animations; any other
    /// value is out of range for the array.
    /// </summary>
    public void Taunt(int trickNumI = -1) {
        string[] tauntAnimations = new string[]{"whellie", "drive-act-2", "drive-act-1"};

        int trickNum = -1;
        if (trickNumI == -1) {
            trickNum = UnityEngine.Random.Range(0, tauntAnimations.Length); 
        }else {
            trickNum = trickNumI;
        }

        // The index is chosen before this check, but nothing plays, no voice line and no mission
        // event, while a trick is running.
        if (doingTrick) { return; }

        SingletonScript<VOManager>.i.Play(VOManager.Type.CloseCall, SingletonScript<VOManager>.i.VOForCharacter(characterID));

        SingletonScript<MissionManager>.i.LogEvent("TAUNT", 1, true);
        if (motorcycleAnimation) {
            motorcycleAnimation.Taunt(tauntAnimations[trickNum]);
        }
    }

    /// <summary>
    /// Same selection and trick guard as Taunt, without the close-call voice line.
    /// </summary>
    public void TauntWithoutVO(int trickNumI = -1) {
        string[] tauntAnimations = new string[] { "whellie", "drive-act-2", "drive-act-1" };

        int trickNum = -1;
        if (trickNumI == -1) {
            trickNum = UnityEngine.Random.Range(0, tauntAnimations.Length);
        } else {
            trickNum = trickNumI;
        }

        if (doingTrick) { return; }

        SingletonScript<MissionManager>.i.LogEvent("TAUNT", 1, true);
        if (motorcycleAnimation) {
            motorcycleAnimation.Taunt(tauntAnimations[trickNum]);
        }
    }

    public void TauntWheelie() {
        if (motorcycleAnimation) {
            motorcycleAnimation.TauntWheelie();
        }
    }

    /// <summary>
    /// Used outside a race: the taunt plays now and the customise voice line follows from the
    /// coroutine.
    /// </summary>
    public void StoreTaunt () {
        TauntWithoutVO();

        StartCoroutine(StoreTauntVOHelper());
    }

    IEnumerator StoreTauntVOHelper () {
        CharacterVO charVO = SingletonScript<VOManager>.i.VOForCharacter(characterID);
        // If the character's voice set is not loaded yet, it waits one frame and asks once more;
        // if it is still missing, no line plays.
        if (charVO == null) {
            yield return null;
            charVO = SingletonScript<VOManager>.i.VOForCharacter(characterID);
        }

        if (charVO != null) {
            SingletonScript<VOManager>.i.Play(VOManager.Type.MenuCustomize, charVO);
        }
    }

    void Update() {
        // Releasing either Shift key ends slow motion; Speedup does nothing unless slowMo is on
        // and no transition is running.
        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift)) {
            Speedup();
        }

        // While dead or title driving, FixedUpdate returns before its own pitch line, so the pitch
        // then follows only the time scale.
        engineSource.pitch = Time.timeScale;
    } //update

    void FixedUpdate() {
        // A crashed or title-driving bike gets no speed changes and no velocity from here.
        if (!alive || titleDriving) { return; } 

        //boost flame fix
        if (controlScheme == MotorcycleControlScheme.BoostOnly) {
        // Each step moves speed a small eased share of the way to 276 (1.2 × 230): SmoothStep at
        // 0.035 gives about 0.36%, so from 115 the first step adds about 0.58.
        if (isBoosting) {
            speed = Mathf.SmoothStep(speed, MaxSpeed * 1.2f, .035f);
            SingletonScript<BoostManager>.i.UseBoost();

            // Flames, booster audio and the UI scale-up start once per boost; usingBoost keeps
            // them from restarting every step.
            if (!usingBoost) {
                SetFlames(true, true);
                SingletonScript<BoostsUI>.i.ScaleUp();
                usingBoost = true;
            }
        } else {
            // A running burst owns the flames, so boost shut-off waits until burstingFlames is
            // false.
            if (!burstingFlames) {
                if (usingBoost) {
                    SetFlames(false, true);
                    SingletonScript<BoostsUI>.i.ScaleDown();
                    usingBoost = false;
                }
            }
        }
        } else if (SingletonScript<GameManager>.i.GameType == GameType.ArcadeMultiplayer) {

            // Arcade multiplayer: speed is held and changed only by the brake and accelerate
            // inputs.
            float originalSpeed = this.speed;

            //BRAKE & ACCEL
            if (isBraking) {
                // Each fixed step takes off 0.08; with 0.02 s steps that is 4 units per second.
                // Pressing both inputs cancels out.
                speed = Mathf.Clamp(speed - 0.08f, originalSpeed - 10f, originalSpeed + 10f);
                rearLight.DoubleSize();
            } else {
                rearLight.OriginalSize();
            }
            // Accelerating starts the looping boost sound only if nothing is playing, and turns on
            // the flames.
            if (isAccelerating) {
                speed = Mathf.Clamp(speed + 0.08f, originalSpeed - 10f, originalSpeed + 10f);

                if (!boosterSource.isPlaying) {
                    boosterSource.clip = boostClip;
                    boosterSource.loop = true;
                    boosterSource.Play();
                }
                SetFlames(true);
            } else {
                // When neither accelerating nor in a burst, flames and booster sound both stop.
                if (!burstingFlames) {

                    SetFlames(false);
                    if (boosterSource.isPlaying) {
                        boosterSource.Stop();
                    }
                }
            }
        }
        
        //MOVEMENT
        if (!rigidbody.isKinematic) {
            // The vertical part of the current velocity is kept so gravity and bumps still act;
            // only the horizontal part is replaced.
            Vector3 newVelocity = rigidbody.velocity;
            float yVel = newVelocity.y;
            // The bike travels along negative forward, and speed is scaled by step time and mass:
            // speed 115, a step of 0.02 s and mass 1 give 2.3 units per second.
            newVelocity = transform.forward * -speed * Time.deltaTime * rigidbody.mass;
            newVelocity.y = yVel;
            rigidbody.velocity = newVelocity;
            
            //on crash ghostMotorcycle will no longer move with motorcycle
            if (ghostMotorcycle && !ghostMotorcycle.indepedent) { 
                // While not independent, the ghost is put at the bike's position and given its
                // velocity each step; Respawn makes it independent so it stops following.
                ghostMotorcycle.transform.position = transform.position;
                ghostMotorcycle.velocity = newVelocity;
            }
        }
        
        
        // Pitch runs from 0.9 at speed 115 to 1.1 at 230, clamped outside that range; speed 172.5
        // gives 1.0.
        engineSource.pitch = Mathf.Lerp(0.9f, 1.1f, Mathf.InverseLerp(115f, MaxSpeed, speed));
    } //fixedupdate

    /// <summary>
    /// earnedGasCaps must be 1 to 5 because it indexes the popup arrays at earnedGasCaps - 1; e.g.
    /// 3 shows "Dangerous! +3" at x 13.
    /// </summary>
    public void IncreaseScore(int earnedGasCaps) {
        bool multiplayerGame = SingletonScript<GameManager>.i.MultiplayerGame;

        // Score rises by one per call no matter how many gas caps were earned; Crash uses it to
        // scale the rider launch.
        score++;

        // Single player only: a short flame burst and rev sound below top speed, and a boost
        // refill unless already boosting.
        if (!multiplayerGame) {
            if (this.speed < MaxSpeed) {
                StartCoroutine(BurstFlamesHelper());
                engineScoreCrumb.Play();
            }

            if (!isBoosting) {
                SingletonScript<BoostManager>.i.FillBoost();
            }
        }
        
        // Popups appear only for the local player's bike, in the birdseye camera as world text or
        // otherwise through the screen UI.
        if (SingletonScript<MotorcycleManager>.i.Player == this) {
            string[] popupStrs = new string[] {
                "Close Call!",
                "Showoff!",
                "Dangerous!",
                "Mad Man!",
                "Perfect!"
            };

            Vector3[] popupPositions = new Vector3[] {
                new Vector3(12f, .25f, 0f),
                new Vector3(11.5f, .25f, 0f),
                new Vector3(13f, .25f, 0f),
                new Vector3(11.8f, .25f, 0f),
                new Vector3(11.4f, .25f, 0f),
            };

            if (SingletonScript<GameCamera>.i.BirdsEyeCamera) {
                if (!multiplayerGame) {
                    floatingText.Spawn(popupStrs[earnedGasCaps - 1] + " +" + earnedGasCaps);
                    floatingText.gasCapRenderer.transform.localPosition = popupPositions[earnedGasCaps - 1];
                } else {
                    // Multiplayer always shows "Close Call! +1", yet still places the gas cap icon
                    // by earnedGasCaps.
                    floatingText.Spawn("Close Call! +" + 1);
                    floatingText.gasCapRenderer.transform.localPosition = popupPositions[earnedGasCaps - 1];
                }
            } else {
                if (!multiplayerGame) SingletonScript<FloatingTextUI>.i.Show(popupStrs[earnedGasCaps - 1] + " +" + earnedGasCaps);
                else SingletonScript<FloatingTextUI>.i.Show("Close Call! +" + 1);
            }
        }
    }

    /// <summary>
    /// Single player adds a flat 6 below the cap, e.g. 227 becomes 233, after which further calls
    /// add nothing; multiplayer instead eases in difference over a burst.
    /// </summary>
    public void IncreaseSpeed(float difference = 0f) {

        if (!SingletonScript<GameManager>.i.MultiplayerGame) {

            // The mission event gets the displayed speed, not the internal one.
            if (this.speed < MaxSpeed) {
                this.speed = this.speed + 6f;
            }
            SingletonScript<MissionManager>.i.LogEvent("SPEED_TARGET", (int)this.VisibleSpeed(), false);

        } else {
            BurstSpeed(difference);
        }
    }

    /// <summary>
    /// No new burst starts at or above top speed or while a burst or flame flash is running, so
    /// bursts never stack.
    /// </summary>
    public void BurstSpeed(float amount) {
        if (speed >= MaxSpeed || burstingFlames) { return; }
        StartCoroutine("BurstSpeedHelper", amount);
    }

    /// <summary>
    /// Speed eases from its start value to start plus amount over 1.5 s using Mathfx.Hermite, then
    /// is set exactly to the target so the last frame's easing step does not leave it short.
    /// </summary>
    private IEnumerator BurstSpeedHelper(float amount) {
        float timer = 0f;
        float length = 1.5f;
        float startSpeed = speed;
        float endSpeed = speed + amount;

        SetFlames(true);
        burstingFlames = true;
        engineScoreCrumb.Play();

        if (!boosterSource.isPlaying) {
            boosterSource.clip = boostClip;
            boosterSource.loop = true;
            boosterSource.Play();
        }

        // burstingFlames stays true for the whole ramp, which keeps FixedUpdate from switching the
        // flames off mid-burst.
        while (timer < length) {
            speed = Mathfx.Hermite(startSpeed, endSpeed, (timer / length));

            timer += Time.deltaTime;
            yield return null;
        }

        SetFlames(false);
        burstingFlames = false;

        boosterSource.Stop();

        speed = endSpeed;
    }

    /// <summary>
    /// A 0.5 s flash of flames for scoring; it shares burstingFlames with BurstSpeedHelper, so
    /// neither starts while the other runs.
    /// </summary>
    private IEnumerator BurstFlamesHelper(float length = 0.5f) {
        if (burstingFlames) { yield break; }

        SetFlames(true);
        burstingFlames = true;

        yield return new WaitForSeconds(length);

        burstingFlames = false;
        SetFlames(false);
    }

    /// <summary>
    /// For about 0.3 s it keeps steering against the turn value seen at the start; the forcing flag
    /// stops a second copy from running.
    /// </summary>
    IEnumerator ForceTurn () {
        float startTurn = turnValue;

        if ( forcing ) { yield break; }
        forcing = true;
        float timer = 0;
        float length = .3f;
        while ( timer < length ) {
            
            Turn( -startTurn );

            timer += Time.deltaTime;
            yield return null;
        }
        forcing = false;
    }

    /// <summary>
    /// In a multiplayer game with an independent ghost, as after a crash, this returns the ghost's
    /// position so followers keep tracking the road.
    /// </summary>
    public Vector3 GhostPosition () {
        if ( SingletonScript<GameManager>.i.MultiplayerGame && ghostMotorcycle.indepedent ) {
            return ghostMotorcycle.transform.position;
        }
        return transform.position;
    }

    /// <summary>
    /// The ghost has no first-person anchor, so in that case its third-person anchor is returned.
    /// </summary>
    public Transform FirstPersonTransform () {
        if ( SingletonScript<GameManager>.i.MultiplayerGame && ghostMotorcycle.indepedent ) {
            return ghostMotorcycle.thirdPersonViewTransform;
        }
        return firstPersonViewTransform;
    }

    public Transform ThirdPersonTransform () {
        if ( SingletonScript<GameManager>.i.MultiplayerGame && ghostMotorcycle.indepedent ) {
            return ghostMotorcycle.thirdPersonViewTransform;
        }
        return thirdPersonViewTransform;
    }

    public Transform BirdseyeViewTransform () {
        if ( SingletonScript<GameManager>.i.MultiplayerGame && ghostMotorcycle.indepedent ) {
            return ghostMotorcycle.birdseyeViewTransform;
        }
        return birdseyeViewTransform;
    }

    /// <summary>
    /// Camera target while crashed: the animator's pelvis when there is one, else the ragdoll's
    /// head view, else its root.
    /// </summary>
    public Transform RagdollTransform () {
        if ( playerAnimator ) {
            return playerAnimator.PelvisTransform();
        }

        if( riderRagdoll == null ) {
            Debug.Log("Error, no rider ragdoll");
            return null;
        }

        if (riderRagdoll.HeadViewTransform != null) {
            return riderRagdoll.HeadViewTransform;
        }

        return riderRagdoll.bipedTransform;
    }

    private float turnValue = 0f;
    public float TurnValue {
        get { return turnValue; }
    }

    /// <summary>
    /// Yaw follows the raw input at 75 degrees per second, while the lean eases toward it at a rate
    /// of 8 per second; input 1 over a 0.02 s frame turns 1.5 degrees and moves the lean from 0 to
    /// 0.16.
    /// </summary>
    public void Turn ( float turnInput ) {
        if( !alive ) { return; }

        turnValue = Mathf.Lerp( turnValue, turnInput, 8f * Time.deltaTime );
        transform.Rotate( 0f, turnInput * 75f * Time.deltaTime, 0f );
        SetLeanRotation( turnValue );
    }

    /// <summary>
    /// Passes the same lean to whichever animation components exist, skipping those that are
    /// missing.
    /// </summary>
    public void SetLeanRotation ( float turnVal ) {
        if ( motorcycleAnimation ) {
            motorcycleAnimation.SetLeanRotation( turnVal );
        } 
        
        if ( motorcycleAnimator ) {
            motorcycleAnimator.SetLeanRotation( turnVal );
        }

        if( playerAnimator ) {
            playerAnimator.SetLeanRotation( turnVal );
        }
    }

    /// <summary>
    /// updateAudio chooses between the looping boost clip and the one-shot end clip; without it the
    /// booster audio is left alone.
    /// </summary>
    public void SetFlames ( bool flamesOn, bool updateAudio = false ) {
        if ( updateAudio ) {
            if ( flamesOn ) {
                boosterSource.clip = boostClip;
                boosterSource.loop = true;
                boosterSource.Play();
            } else {
                boosterSource.clip = boostEndClip;
                boosterSource.loop = false;
                boosterSource.Play();
            }
        }

        if ( flameLight ) {
            // The flame light is switched off whatever flamesOn is; only the emitters follow it.
            flameLight.enabled = false;
        }
        
        // Every flame emitter follows flamesOn, so an empty array just means no particles.
        foreach( ParticleEmitter pe in flameEmitters ) {
            pe.emit = flamesOn;
        }
    }

//  ******* physics *******
    private bool forcing = false; //in turn

    void OnTriggerStay( Collider col ) {
    }

    /// <summary>
    /// While the crash collider is on layer 21 (during the respawn blink and after a multiplayer
    /// game ends) every hit is ignored.
    /// </summary>
    void OnCollisionEnter( Collision collision ) {
        if( this.crashCollider.gameObject.layer == 21 ) {
            return;
        }

        // Only cars, buildings, construction and layer 22 cause a crash; other layers are ignored.
        int hitLayer = collision.gameObject.layer;

        if (hitLayer == Globals.LayerCar || // Car
            hitLayer == Globals.LayerBuilding || // Tunnel
            hitLayer == Globals.LayerConstruction || // Cone
            hitLayer == 22)  {// guardrail
            // Only the live bike that MotorcycleManager reports as the player crashes here; other
            // bikes must be crashed through Crash directly.
            if ( this.alive && SingletonScript<MotorcycleManager>.i.Player == this ) {
                Debugx.Log("Crashed into " + collision.gameObject.name);
                this.Crash(collision.gameObject, hitLayer);
            }
        }
    }

    /// <summary>
    /// Runs at most once per life because of the alive guard; it turns the bike into a physics
    /// wreck and hands off to the timed coroutines below.
    /// </summary>
    public void Crash ( GameObject crashObject, int collisionLayer ) {
        if( !alive ) { return; }
        this.alive = false;

        // Freeing all constraints lets the bike tumble; RespawnHelper restores the frozen Y
        // position and rotations.
        this.rigidbody.constraints = RigidbodyConstraints.None;

        //boost
        isBoosting = false;
        SetFlames(false);
        boosterSource.Stop();

        engineSource.Stop();

        if (shadowRenderer) {
            shadowRenderer.enabled = false;
        }

        if ( playerAnimator ) {
            playerAnimator.Crash();
        } else {
            // Without an animator, the pre-placed ragdoll is activated at the rider, offset 0.1
            // back and 0.4 up, and tilted 44.5 degrees about z.
            Vector3 startVel = rigidbody.velocity;
            Vector3 startRiderPos = rider.transform.position + new Vector3( -.1f, .4f, 0f );
            //if crash bike (not police car), place rider forward
            if (collisionLayer == Globals.LayerCar) {
                // Extra launch grows with score: score 5 gives 0.5 of 15, so 7.5 × (0.75 up +
                // forward) is added; score 10 or more gives the full 15.
                startVel += ( ( Vector3.up * 0.75f ) + this.transform.forward ) * Mathf.Lerp( 0f, 15f, Mathf.Clamp( (float)this.score * 0.1f, 0f, 1f ) );
            }

            riderRagdoll.gameObject.SetActive(true);
            riderRagdoll.transform.position = startRiderPos;
            riderRagdoll.transform.rotation = (Quaternion.Euler(0f, 0f, 44.5f)) * rider.transform.rotation;
            riderRagdoll.startVel = startVel;
            riderRagdoll.Crash();
        }// Not Character with animator

        // The riding collider goes off and the crash collider set comes on; the player's score
        // collider is turned off too so no points count while crashed.
        crashCollider.gameObject.SetActive(false);

        if (playerControlled) {
            scoreCollider.gameObject.SetActive(false);
        }
        crashCollidersGO.SetActive(true);
        Utilityx.SetCollider(crashCollidersGO.transform, true);

        if (motorcycleAnimation) {
            motorcycleAnimation.SetEnabled(false);
        }

        if (motorcycleAnimator) {
            motorcycleAnimator.SetEnabled(false);
        }

        if ( backSmokeEmitter ) {
            backSmokeEmitter.emit = false;
        }

        // Crash particles are skipped at the lowest quality level.
        if (QualitySettings.GetQualityLevel() > 0) {
            Instantiate(crashParticlesPrefab, transform.position + Vector3.up * 2.5f, transform.rotation);
        }

        riderMesh.SetActive(false);

        // Subscribers hear about the crash after the rider and colliders are switched, so they see
        // the crashed state.
        if (motorcycleCrashedEvent != null) {
            motorcycleCrashedEvent.Invoke(this, collisionLayer);
        }

        //audio
        if (collisionLayer == Globals.LayerCar) {
            // A random hit sound for cars, or for construction and buildings; other layers play
            // none.
            carHitCrumbs[UnityEngine.Random.Range(0, carHitCrumbs.Length)].Play();
        } else if (collisionLayer == Globals.LayerConstruction || collisionLayer == Globals.LayerBuilding) {
            constructionHitCrumbs[UnityEngine.Random.Range(0, constructionHitCrumbs.Length)].Play();
        }

        // The scream, achievement check and tumble forces run on their own timers after this
        // method returns.
        StartCoroutine(ScreamHelper());
        StartCoroutine(CheckForCrashAchievements(collisionLayer));

        StartCoroutine(AddForces());

    }

    /// <summary>
    /// Both respawn paths make the ghost independent first, so it stops following the wreck and
    /// marks where the bike will reappear.
    /// </summary>
    public void Respawn() {
        this.ghostMotorcycle.indepedent = true;
        StartCoroutine(RespawnHelper(0f));
    }

    public void RespawnInSeconds(float delay = 3f) {
        this.ghostMotorcycle.indepedent = true;

        StartCoroutine(RespawnHelper(delay));
    }

    /// <summary>
    /// After the delay the bike is reset onto the ghost's pose, restored to its riding state, and
    /// given a blinking grace period when the delay is above zero.
    /// </summary>
    private IEnumerator RespawnHelper(float delay) {
        yield return new WaitForSeconds(delay);
        // If the game has ended during the delay, no reset happens.
        if (!SingletonScript<GameManager>.i.GameActive) { yield break; }

        this.transform.position = ghostMotorcycle.transform.position;
        this.transform.rotation = ghostMotorcycle.transform.rotation;
        // Y position and all rotations are frozen again so the bike rides flat.
        this.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        this.engineSource.Play();
        // Undoes the mass of 60 set by AddForces.
        this.rigidbody.mass = startMass;

        if (shadowRenderer) {
            shadowRenderer.enabled = true;
        }

        if (motorcycleAnimation) {
            motorcycleAnimation.SetEnabled(true);
        }

        if (motorcycleAnimator) {
            motorcycleAnimator.SetEnabled(true);
        }

        crashCollider.gameObject.SetActive(true);
        crashCollidersGO.SetActive(false);
        Utilityx.SetCollider(crashCollidersGO.transform, false);

        // Layer 21 makes OnCollisionEnter ignore hits until the grace period ends.
        crashCollider.gameObject.layer = 21;

        if ( !playerAnimator ) {
            riderRagdoll.gameObject.SetActive(false);
        }
        riderMesh.SetActive(true);

        // Third-person and birdseye cameras blink both bike and rider; first person blinks only
        // the bike.
        mainRenderers.Clear();
        if (SingletonScript<GameCamera>.i.ThirdPersonCamera || SingletonScript<GameCamera>.i.BirdsEyeCamera) { //third-person
            mainRenderers.Add(bikeRenderer);
            mainRenderers.Add(bikerRenderer);
        } else { //first-person
            mainRenderers.Add(bikeRenderer);
        }

        // The ghost follows the bike again from the next physics step.
        ghostMotorcycle.indepedent = false;

        // Set before the blink, so Turn and FixedUpdate work during the grace period.
        alive = true;

        // With no delay the blink is skipped and the bike becomes hittable in the same frame.
        if (delay > 0) {

            if (playerControlled) {
                MPRespawnCountdownUI.i.Show();
            }

            // Six blinks of 0.42 s shown and 0.08 s hidden give 3 s of invulnerability; with a
            // delay of 0 the bike is vulnerable at once.
            for (int i = 0; i < 6; i++) {
                yield return new WaitForSeconds(0.42f);
                rearLight.Hide();
                foreach (Renderer rend in this.mainRenderers) {
                    rend.enabled = false;
                }

                yield return new WaitForSeconds(0.08f);
                rearLight.Show();
                foreach (Renderer rend in this.mainRenderers) {
                    rend.enabled = true;
                }
            }
            
        }

        // Back on layer 9 the crash collider counts hits again.
        crashCollider.gameObject.layer = 9;

        engineRevCrumb.Play();

        // Scoring resumes only for player-controlled bikes, matching where Crash turned it off.
        if (playerControlled) {
            scoreCollider.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After a random 0.15 to 0.25 s, a random yell from the character's voice set plays at the
    /// bike's position, pitched by the time scale.
    /// </summary>
    private IEnumerator ScreamHelper() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.15f, 0.25f));

        CharacterVO charVO = SingletonScript<VOManager>.i.VOForCharacter(characterID);

        // No voice set, no yell; a voice set with an empty clip list would fail the index.
        if (charVO) {
            AudioClip yellClip = charVO.yellingClips[UnityEngine.Random.Range(0, charVO.yellingClips.Length)];
            SingletonScript<AudioManager>.i.PlayClipAtPosition(yellClip, transform.position, 1f, Time.timeScale);
        }
    }

    private IEnumerator AddForces() {
        yield return null; //gg don't support bikes with wheels and does a flip when hitting the ground...

        // The wreck gets a fixed mass of 60 whatever its riding mass was.
        rigidbody.mass = 60f;
        
        yield return null; //wait for new mass, then do flips (for some reason the object does a weird flip after mass here..)

        // One of four torques about the bike's right axis: a strong or a light flip, forward or
        // back.
        float[] flipForces = { 6500f, -6500f, 3000f, -3000f };
        rigidbody.AddTorque(transform.right * flipForces[UnityEngine.Random.Range(0, flipForces.Length)]);

        // Range(0, 3) returns 0, 1 or 2, so about one crash in three also gets an upward force of
        // 10000.
        if (UnityEngine.Random.Range(0, 3) == 0) {
            float[] upForces = { 10000f };
            rigidbody.AddForce(Vector3.up * upForces[UnityEngine.Random.Range(0, upForces.Length)]);
        }
    }

    /// <summary>
    /// After 0.5 s, construction crashes are counted in saved prefs; from the fifth on, every such
    /// crash reports the achievement again at 100 percent.
    /// </summary>
    private IEnumerator CheckForCrashAchievements(int collisionLayer) {
        yield return new WaitForSeconds(0.5f);

        if (collisionLayer == Globals.LayerConstruction) {
            int constructionCrashes = PlayerPrefsx.GetIntSimple("constructioncrash", 0) + 1;
            if (constructionCrashes >= 5) {
                AchievementManager.ReportAchievement("CONSTRUCTION_CRASH", 100f);
            }

            PlayerPrefsx.SetIntSimple("constructioncrash", constructionCrashes);
        }
    }

    /// <summary>
    /// Waits for the game to start, then adds the frame's change in z times 0.002 each frame until
    /// the bike crashes.
    /// </summary>
    private IEnumerator DistanceTraveledHelper() {
        while(!loggingStats) {
            yield return null;
        }

        float lastPosition = transform.position.z;
        float distanceCounter = 0f;

        while (alive) {
            // A change of 500 units in z adds 1; movement toward lower z subtracts.
            float dist = (transform.position.z - lastPosition) * 0.002f; //*.1 b/c speed is like 1000 in reality...* .01 another time
            this.distanceTraveled += dist;
            distanceCounter += dist;
            lastPosition = transform.position.z;

            // Mission events fire each time the counter reaches 1, sending the whole distance so
            // far; the no-score event fires only while score is still 0.
            if (distanceCounter >= 1) {
                SingletonScript<MissionManager>.i.LogEvent("DISTANCE_TRAVELED", (int)distanceTraveled, false);
                if (this.score == 0) {
                    SingletonScript<MissionManager>.i.LogEvent("DISTANCE_NO_SCORE", (int)distanceTraveled, false);
                }
                distanceCounter = 0f;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Once the game starts, it logs the whole number of seconds alive after every second of scaled
    /// time, and stops after the first check that finds the bike crashed.
    /// </summary>
    IEnumerator AliveHelper() {
        while(!loggingStats) {
            yield return null;
        }

        float aliveTime = 0; //seconds

        while(alive) {
            float timer = 0f;
            float length = 1f;
            while(timer < length) {
                timer += Time.deltaTime;
                yield return null;
            }

            aliveTime += 1;

            SingletonScript<MissionManager>.i.LogEvent("ALIVE_TIME", (int)aliveTime, false);
        }
    }

    public float DistanceTraveled() {
        return this.distanceTraveled;
    }

    /// <summary>
    /// Plain linear interpolation with no clamping; alpha above 1 runs past end.
    /// </summary>
    private float floatLERP(float start, float end, float alpha)
    {
        return start * (1.0f - alpha) + (end * alpha);
    }

    /// <summary>
    /// The inverse of floatLERP; start equal to end would divide by zero.
    /// </summary>
    private float floatAlpha(float start, float end, float value)
    {
        return (value - start) / (end - start);
    }

    /// <summary>
    /// Maps speed 105 to 47 and 230 to 175, unclamped: speed 115 shows about 57.2, and a boost at
    /// 276 shows about 222.1.
    /// </summary>
    public float VisibleSpeed() {
        return floatLERP( 47f, 175f, floatAlpha( 105f, Motorcycle.MaxSpeed, this.speed ) );
    }

    /// <summary>
    /// Sets speed directly, with no cap or easing.
    /// </summary>
    public void SetSpeed(float newSpeed) {
        this.speed = newSpeed;
    }

    /// <summary>
    /// True from the start of SlowdownHelper until SpeedupHelper finishes.
    /// </summary>
    public bool slowMo = false;
    /// <summary>
    /// Blocks both Slowdown and Speedup while a time-scale transition is running, so the two never
    /// overlap.
    /// </summary>
    bool adjustingSpeed = false;

    public void Slowdown() {
        if(this.slowMo || adjustingSpeed) { return; }
        StartCoroutine("SlowdownHelper");
    }

    /// <summary>
    /// Over 0.6 s of real time the time scale falls from 1 toward 0.4, and the camera field of view
    /// widens from 60 to 65.
    /// </summary>
    private IEnumerator SlowdownHelper() {
        float startSpeed = 1f;
        float slowDownSpeed = 0.4f;

        this.slowMo = true;
        this.adjustingSpeed = true;
        CameraUtilities.ZoomCamera(60f, 65f, 0.4f);

        float timer = 0f;
        float length = .6f;
        // timer divides each frame's scaled delta by the time scale, so it counts real seconds
        // while the game slows.
        while (timer < length) {
            Time.timeScale = Mathf.Lerp(startSpeed, slowDownSpeed, timer / length);

            timer += Time.deltaTime / Time.timeScale; // Fixed real-time timer (bc we need it when time is 0)

            yield return null;
        }

        this.adjustingSpeed = false;
    }

    public void Speedup() {
        if (!this.slowMo || adjustingSpeed) { return; }
        StartCoroutine("SpeedupHelper");
    }

    /// <summary>
    /// Over 0.2 s of real time the time scale rises from 0.4 toward 1, then it is set to exactly 1
    /// and the camera zooms back to 60 from wherever it is.
    /// </summary>
    private IEnumerator SpeedupHelper() {
        float startSpeed = 1f;
        float slowDownSpeed = 0.4f;

        this.adjustingSpeed = true;

        float timer = 0f;
        float length = 0.2f;
        while (timer < length) {
            Time.timeScale = Mathf.Lerp(slowDownSpeed, startSpeed, timer / length);

            timer += Time.deltaTime / Time.timeScale; // Fixed real-time timer (bc we need it when time is 0)

            yield return null;
        }

        slowMo = false;
        Time.timeScale = 1f;
        CameraUtilities.ZoomCamera(Camera.main.fieldOfView, 60f, 1f);
        this.adjustingSpeed = false;
    }

    /// <summary>
    /// Opens the gate that the distance and alive loops wait on.
    /// </summary>
    void startGameEvent() {
        this.loggingStats = true;
    }

    /// <summary>
    /// Stops stat logging for every game type; the rest only runs for arcade multiplayer.
    /// </summary>
    void endGameEvent(GameType gameType, EndGameType endGameType) {
        this.loggingStats = false;

        if (gameType != GameType.ArcadeMultiplayer) { return; }

        if (SingletonScript<MotorcycleManager>.i.Player == this) {
            // The integer Range gives 0 to 2, a valid index for Taunt's three animations.
            int trickNum = UnityEngine.Random.Range(0, 3);
            this.Taunt(trickNum);
        }

        // The same collider swap as Crash, but the layer is set to 21, so OnCollisionEnter ignores
        // any further hits after the game ends.
        crashCollider.gameObject.SetActive(false);

        if (playerControlled) {
            scoreCollider.gameObject.SetActive(false);
        }
        crashCollidersGO.SetActive(true);
        Utilityx.SetCollider(crashCollidersGO.transform, true);
        crashCollider.gameObject.layer = 21;
    }

    /// <summary>
    /// Only the empty string maps to this bike's own transform; any other name logs and returns
    /// null.
    /// </summary>
    public Transform TransformForStr(string s) {
        if (s == string.Empty) {
            return transform;
        }
        Debug.Log("No transform for: " + s);
        return null;
    }

    /// <summary>
    /// Shows the floating name label created in Awake; HideName hides it again.
    /// </summary>
    public void ShowName () {
        floatingName.GetComponent<Renderer>().enabled = true;
    }

    public void HideName () {
        floatingName.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// The ragdoll and ghost are root objects, so they are destroyed by hand here. The character's
    /// voice set is unloaded unless it belongs to the currently selected character.
    /// </summary>
    void OnDestroy() {
        if(riderRagdoll) {
            Destroy(riderRagdoll.gameObject);
        }
        if(SingletonScript<CharacterManager>.Exists() && SingletonScript<CharacterManager>.i.SelectedCharacterID != this.characterID) {
            SingletonScript<VOManager>.i.RemoveCharacterVO(this.characterID);
        }
        if(ghostMotorcycle) {
            Destroy(ghostMotorcycle.gameObject);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Lets other code tell whether a speed burst or score flash currently controls the flames.
    /// </summary>
    public bool BurstingFlames {
        get { return burstingFlames; }
    }
}
