/*
 * Drives the gameplay camera's parent transform through a small state machine. While following,
 * LateUpdate places it on one of three player-relative views; while crashing, it copies a
 * separately spawned ragdoll view; in any other state it writes nothing, so coroutines can set the
 * pose. Public methods start coroutines for the intro shot, the pan into the follow view, the move
 * to the ragdoll, the crash spin and the score pull-back. Each one either sets the pose directly
 * or animates cameraOffset, crashCameraOffset or crashCameraMultiplier. LateUpdate reads
 * player.Speed while following, so SetPlayer must come first, and NewGame resets the shared
 * offsets.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : SingletonScript<GameCamera>
{
    // camera state
    private CameraType cameraType;
    private CameraState cameraState;
    private CameraShake cameraShake;
    private CameraSway cameraSway;
    /// <summary>
    /// Every position and rotation write goes to this transform, which Awake sets to this object's
    /// parent, so this object's own local transform is not overwritten here.
    /// </summary>
    private Transform cameraTransform;
    public Collider inputBlocker;
	RagdollCrashCameraView	ragdollCrashCameraView;
    Motorcycle player;
    /// <summary>
    /// Set to (2.25, 0.725, -6) by NewGame; SpinCameraHelper rotates it about the Y axis, and it is
    /// exposed through CrashCameraOffset.
    /// </summary>
    Vector3 crashCameraOffset;
    /// <summary>
    /// Exposed through CrashCameraMultiplier; it is 1 after NewGame and is cut to 80% by each
    /// ZoomOutFromRagdoll.
    /// </summary>
    float crashCameraMultiplier;
    /// <summary>
    /// Extra displacement added to the third-person and bird's-eye positions but not to first
    /// person; ScoreShakeHelper animates it and NewGame zeroes it.
    /// </summary>
    Vector3 cameraOffset;
    Camera mainCamera;
    
    // properties
    public CameraType CameraType { get { return cameraType; } }
	public bool FirstPersonCamera { get { return cameraType == CameraType.First; } }
	public bool ThirdPersonCamera { get { return cameraType == CameraType.Third; } }
    public bool BirdsEyeCamera { get { return cameraType == CameraType.Birdseye; } }
    public CameraState CameraState { get { return cameraState; } set { cameraState = value; } }
    public CameraShake CameraShake { get { return cameraShake; } }
    public CameraSway CameraSway { get { return cameraSway; } }
    public Transform CameraTransform { get { return cameraTransform; } }
    public Vector3 CrashCameraOffset { get { return crashCameraOffset; } }
    public float CrashCameraMultiplier { get { return crashCameraMultiplier; } }
    public Camera MainCamera { get { return mainCamera; } }

    /// <summary>
    /// The handler is attached to the static score event only while this component is enabled; when
    /// Start disables the component, OnDisable runs and removes the handler.
    /// </summary>
    void OnEnable()
    {
        GameManager.scoreEvent += scoreEvent;
    }
    
    void OnDisable()
    {
        GameManager.scoreEvent -= scoreEvent;
    }
    
    // initial camera setup
    protected void Awake()
    {
        // set referecnes
        cameraTransform = transform.parent;
        cameraShake = gameObject.GetComponent<CameraShake>();
        cameraSway = gameObject.GetComponent<CameraSway>();
        
		// The camera type is then read from the same PlayerPrefs key that SetCameraType writes,
		// stored as the int value of CameraType; with nothing saved it defaults to Birdseye.
		mainCamera = gameObject.GetComponent<Camera>();
		// find camera type
		cameraType = (CameraType)PlayerPrefs.GetInt("ThirdPersonCamera", (int)CameraType.Birdseye);
    }
    
    // called after all other Awake() functions
    protected void Start()
    {
        // With no GameManager in the scene, this component and the shake are disabled, so
        // LateUpdate stops moving the camera; the ragdoll view below is still created.
        if(FindObjectOfType(typeof(GameManager)) == null)
        {
            this.enabled = false;
            cameraShake.enabled = false;
        }
        // The crash view lives on its own new root GameObject. SetPlayer forwards the player to it
        // only once it exists, so a SetPlayer call made before Start does not reach it.
        GameObject followCamera = new GameObject("Ragdoll Crash Follow Camera");
        ragdollCrashCameraView = followCamera.AddComponent<RagdollCrashCameraView>();
    }
    
    public void NewGame()
    {
        crashCameraOffset = new Vector3(2.25f,0.725f,-6f);
        crashCameraMultiplier = 1f;
        cameraOffset = new Vector3(0,0,0);
    }
    
	public void SetPlayer(Motorcycle p)
	{
		player = p;
        if (ragdollCrashCameraView != null)
        {
            ragdollCrashCameraView.SetPlayer (p);
        }
	}
    

    public void SetCameraType(CameraType type)
    {
		cameraType = type;
		PlayerPrefs.SetInt("ThirdPersonCamera", (int)cameraType);
		// The rider model is hidden in first person and shown otherwise, but only while already
		// following; during intros the same swap happens at the end of PanToPlayerHelper.
		if (player != null && CameraState == CameraState.FollowingPlayer) {
            player.BikerRenderer.enabled = ThirdPersonCamera || BirdsEyeCamera;
		}
    }
    
    /// <summary>
    /// Runs after the frame's Update calls, so the pose uses where the player ended up this frame.
    /// </summary>
    void LateUpdate()
    {
        if(CameraState == CameraState.FollowingPlayer)
        {
            cameraTransform.position = CameraPosForState(CameraState);
            cameraTransform.rotation = CameraRotForState(CameraState);
            // Sway length eases from 1 down to 0.45 as speed rises from 115 to 200, clamped
            // outside that range; for example, speed 157.5 gives InverseLerp 0.5 and a length of
            // 0.725.
            cameraSway.swayLength = Mathf.Lerp(1f, 0.45f, Mathf.InverseLerp(115f, 200f, player.Speed));
        }
        if (cameraState == CameraState.Crashing)
        {
            cameraTransform.position = ragdollCrashCameraView.transform.position;
            cameraTransform.rotation = ragdollCrashCameraView.transform.rotation;
        }
    }
    
    public void SetTransform(Transform trans)
    {
        cameraTransform.position = trans.position;
        cameraTransform.rotation = trans.rotation;
    }
    
    /// <summary>
    /// Returns the world origin unless the state is FollowingPlayer and a player is set; otherwise
    /// it returns the anchor for the current view type.
    /// </summary>
    public Vector3 CameraPosForState(CameraState st)
    {
        Vector3 pos = new Vector3(0,0,0);
        if (st == CameraState.FollowingPlayer && player != null)
        {
            if (cameraType == CameraType.First)
            {
                pos = player.FirstPersonTransform().position;
            }
            else if (cameraType == CameraType.Third)
            {
                Vector3 extra = new Vector3(0,0,0);
                pos = player.ThirdPersonTransform().position + cameraOffset + extra;
            }
            else if(cameraType == CameraType.Birdseye)
            {
                Vector3 extra = new Vector3(0,0,0);
                pos = player.BirdseyeViewTransform().position + cameraOffset + extra;
            }
        }
        return pos;
    }
    
    /// <summary>
    /// Mirrors CameraPosForState: identity outside following or without a player, otherwise the
    /// rotation of the current view's anchor.
    /// </summary>
    public Quaternion CameraRotForState(CameraState st)
    {
        Quaternion rot = Quaternion.identity;
        if (st == CameraState.FollowingPlayer && player != null)
        {
            if (cameraType == CameraType.First)
            {
                rot = player.firstPersonViewTransform.rotation;
            }
            else if (cameraType == CameraType.Third)
            {
                rot = player.ThirdPersonTransform().rotation;
            }
            else if (cameraType == CameraType.Birdseye)
            {
                rot = player.BirdseyeViewTransform().rotation;
            }
        }
        return rot;
    }
    
    /// <summary>
    /// The returned Coroutine lets callers yield until the intro has finished, including the wait
    /// for match start in multiplayer.
    /// </summary>
    public Coroutine IntroAnimation()
    {
        return StartCoroutine(IntroAnimationHelper());
    }
    
    IEnumerator IntroAnimationHelper()
    {
        float timer = 0;
        // The intro lasts 13 s on the session's first run and 1.5 s otherwise.
        float length = GameManager.i.FirstRunOfSession ? 13 : 1.5f;
        Vector3 lookAtOffset = new Vector3(0,0,2.5f); // look ahead of the player
        // The first run and multiplayer use this fixed side offset; in other cases the loop
        // replaces the offset every frame.
        Vector3 cameraPosOffset = GameManager.i.FirstRunOfSession || GameManager.i.MultiplayerGame ? new Vector3(6,2.5f,-2.5f) : new Vector3(3f,1f,-5.5f);
        while(timer < length)
        {
            // move camera up and don't rotate
            if(!GameManager.i.FirstRunOfSession && !GameManager.i.MultiplayerGame)
            {
                // This Hermite curve slides the offset along z from (3,1,0) to (3,1,-5.5), ending
                // near the same offset PanToPlayerHelper starts from.
                cameraPosOffset = Vector3x.Hermite(new Vector3(3,1,0),new Vector3(3,1,-5.5f),timer/length);
            }
            Vector3 lookAtPos = player.transform.position + lookAtOffset; 
            Vector3 currentPos = player.transform.position + cameraPosOffset;
            
            if (GameManager.i.MultiplayerGame)
            {
                // Multiplayer puts both the eye and the target at x = 0 and backs the camera off 3
                // more units in z, so the shot is framed on x = 0 rather than on the player's own
                // x.
                lookAtPos.x = currentPos.x = 0;
                currentPos.z -= 3.0f;
            }
            cameraTransform.position = currentPos;
            cameraTransform.rotation = Quaternion.LookRotation(lookAtPos - currentPos);
            timer += Time.deltaTime;

            yield return null;
        }

        if (GameManager.i.MultiplayerGame)
        {
            // After starting the match, the camera holds the same framing until the match is
            // ready, a non-negative start time exists, and network time has reached it.
            MultiplayerManager.i.BeginMatch();

            while(!MultiplayerManager.i.MatchReady() || (MultiplayerManager.i.matchStartTime < 0.0f) || (NetworkTime.Time() < MultiplayerManager.i.matchStartTime))
            {
                Vector3 lookAtPos = player.transform.position + lookAtOffset; 
                Vector3 currentPos = player.transform.position + cameraPosOffset;
                
                lookAtPos.x = currentPos.x = 0;
                currentPos.z -= 3.0f;
                
                cameraTransform.position = currentPos;
                cameraTransform.rotation = Quaternion.LookRotation(lookAtPos - currentPos);
                yield return null;
            }
        }
    }
    
    public Coroutine PanToPlayer()
    {
        return StartCoroutine(PanToPlayerHelper());
    }
    
    IEnumerator PanToPlayerHelper()
    {
        float timer = 0;
        float length = 1.75f;
        Vector3 lookAtOffset = new Vector3(0,0,2.5f); // look ahead of the player
        // The start pose matches the intro's final framing. Both it and the follow pose are
        // recomputed each frame from the moving player, so the pan tracks the bike.
        Vector3 cameraPosOffset = GameManager.i.FirstRunOfSession || GameManager.i.MultiplayerGame ? new Vector3(6,2.5f,-2.5f) : new Vector3(3f,1f,-5.5f);
        while(timer < length)
        {
            Vector3 lookAtPos = player.transform.position + lookAtOffset;
            Vector3 startPos = player.transform.position + cameraPosOffset;
            if (GameManager.i.MultiplayerGame)
            {
                lookAtPos.x = startPos.x = 0;
                startPos.z -= 3.0f;
            }
            
            Quaternion startRot = Quaternion.LookRotation(lookAtPos - startPos);
            
            Vector3 endPos = CameraPosForState(CameraState.FollowingPlayer);
            Quaternion endRot = CameraRotForState(CameraState.FollowingPlayer);
            
            // Position eases along a Hermite curve and rotation uses Slerp, both over 1.75 s of
            // scaled time.
            cameraTransform.position = Vector3x.Hermite(startPos,endPos,timer/length);
            cameraTransform.rotation = Quaternion.Slerp(startRot,endRot,timer/length);
            timer += Time.deltaTime;
            yield return null;
        }
		// The rider model is hidden only in first person.
		player.BikerRenderer.enabled = ThirdPersonCamera || BirdsEyeCamera;
    }
    
    // NOTE: This is a hack to work around the camera not being in the right spot
    // for a pause or two after the game starts sometimes.
	IEnumerator FollowPlayerHelper()
    {
        float timer = 0;
        float length = 1.75f;
        // Snaps straight to the follow pose every frame for 1.75 s instead of blending.
        while(timer < length)
        {
            Vector3 endPos = CameraPosForState(CameraState.FollowingPlayer);
            Quaternion endRot = CameraRotForState(CameraState.FollowingPlayer);
            
            cameraTransform.position = endPos;
            cameraTransform.rotation = endRot;
            timer += Time.deltaTime;
            yield return null;
        }
    }
    
    public Coroutine SpinCamera()
    {
        return StartCoroutine(SpinCameraHelper());
    }
    
    // make the camera spin around the outside of the player
    IEnumerator SpinCameraHelper()
    {
        float timer = 0;
        float length = 5f;
        Vector3 startOffset = crashCameraOffset;
        CameraState = CameraState.Crashing;
        // Game time runs 200 times slower, so the timer divides deltaTime by timeScale to count
        // roughly real seconds, making the spin last about 5 of them.
        Time.timeScale = 0.005f;
        while(timer < length)
        {
            // Rotates the starting offset about Y at 120 degrees per counted second, reaching 360
            // degrees after 3 s and 600 degrees by the end.
            crashCameraOffset = (Quaternion.Euler(0,120f*timer,0)*startOffset);
            timer += Time.deltaTime/Time.timeScale;
            yield return null;
        }
        Time.timeScale = 1;
    }
    
    public Coroutine MoveCameraToRagdoll()
    {
        return StartCoroutine(MoveCameraToRagdollHelper());
    }
    
    IEnumerator MoveCameraToRagdollHelper()
    {
        float timer = 0;
        float length = 0.25f;
        
        // Moving stops LateUpdate from writing, so this loop alone sets the pose; both endpoints
        // are re-read each frame because the player and the ragdoll keep moving.
        CameraState = CameraState.Moving;
        Camera.main.fieldOfView = 60;

        while(timer < length)
        {
            Vector3 followingPos = CameraPosForState(CameraState.FollowingPlayer);
            Vector3 crashingPos = ragdollCrashCameraView.transform.position;
            Quaternion followingRot = CameraRotForState(CameraState.FollowingPlayer);
            Quaternion crashingRot = ragdollCrashCameraView.transform.rotation;
            
            cameraTransform.position = Vector3.Lerp(followingPos,crashingPos,timer/length);
            cameraTransform.rotation = Quaternion.Slerp(followingRot,crashingRot,timer/length);
            // Dividing by timeScale keeps the 0.25 s blend in real time even while slow motion is
            // active.
            timer += Time.deltaTime/Time.timeScale;
            yield return null;
        }

        // From here on, LateUpdate copies the ragdoll view every frame.
        CameraState = CameraState.Crashing;
        
        yield return null;
    }
    
    public Coroutine ZoomOutFromRagdoll()
    {
        return StartCoroutine(ZoomOutFromRagdollHelper());
    }
    
    IEnumerator ZoomOutFromRagdollHelper()
    {
        float timer = 0;
        float length = 0.3f;
        float start = crashCameraMultiplier;
        // Each call targets 80% of the current value, so repeated calls compound: 1 becomes 0.8,
        // then 0.64, and only NewGame restores 1. The timer uses scaled time, so slow motion
        // stretches the zoom.
        float target = crashCameraMultiplier * 0.8f;
        while(timer < length)
        {
            crashCameraMultiplier = Mathfx.Hermite(start,target,timer/length);
            timer += Time.deltaTime;
            yield return null;
        }
    }
    
    // call when the player scores
    public Coroutine ScoreShake()
    {
        // Calls are stopped and started by name because StopCoroutine(string) only stops
        // coroutines started with the string form. A restart begins from the current cameraOffset,
        // so an interrupted pull-back continues without a jump.
        StopCoroutine("ScoreShakeHelper");
        return StartCoroutine("ScoreShakeHelper");
    }
    
    IEnumerator ScoreShakeHelper()
    {
        float timer = 0;
        float length = 0.75f;
        
        // save the current position as our start
        Vector3 startPos = cameraOffset;
        // Moves the camera 1.05 units toward -z over 0.75 s, then eases it back to zero over 2 s.
        Vector3 targetPos = -Vector3.forward*1.05f;
        
        while(timer < length)
        {
            cameraOffset = Vector3x.Hermite(startPos,targetPos,timer/length);
            timer += Time.deltaTime;
            yield return null;
        }
        
        timer = 0;
        length = 2f;
        while(timer < length)
        {
            cameraOffset = Vector3x.Hermite(targetPos,Vector3.zero,timer/length);
            timer += Time.deltaTime;
            yield return null;
        }
        
       
        // Set to exactly zero because the loop stops just short of t = 1.
        cameraOffset = Vector3.zero;
    }

    /// <summary>
    /// In single-player only, each score adds a random shake of 0.16 to 0.32 to CameraShake;
    /// ScoreShake is not started from here.
    /// </summary>
    void scoreEvent(Motorcycle scoringMotorcycle, float carDistance)
    {
        if (!GameManager.i.MultiplayerGame)
        {
            cameraShake.Add(Random.Range(0.16f, 0.32f));
        }
    }
}
