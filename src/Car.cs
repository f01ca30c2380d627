/*
 * A traffic car that is set up once, then repeatedly shown in a lane and hidden again. Show places
 * it and starts coroutines for shoulder hazard lights or for a lane change and side-to-side drift.
 * FixedUpdate pushes it forward each physics step, and its distance from the player decides its
 * engine sound, honking and when it hides. Lanes become x positions through SpawnManager.
 * Coroutines are started by name so StopCoroutine can stop them by name, and Hide or Show clears
 * them all with StopAllCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Car : MonoBehaviour
{
	public Transform frontTransform;
	public Transform[] wheelTransforms;
	public Renderer[] signalLights;
	public Renderer shadow;
	public Renderer frontLights;
	public ParticleEmitter smokeEmitter;
	public AudioClip[] hornClips;
	public AudioSource hornSource;
	
	protected bool alive;
	protected bool scored;
	private bool reserved;
	protected bool doesChangeLanes = true;
	private int laneNumber;
	
	protected float speed;
	protected float accelerateSpeed;
	protected float brakeSpeed;
	private bool changingLanes;
	private float laneOffset;	
	
	private bool honking;
	private bool visible;
	private float secondsUntilSignal;
	private float secondsUntilLaneChange;

	protected Scorable scorable;
	protected Rigidbody rigidbody;
	protected AudioSource audioSource;
	
	protected Motorcycle player;
	protected List<Renderer> childRenderers;
	protected List<Rigidbody> childRigdibodies;
	private List<CarLight> carLights = new List<CarLight>();
	
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the lists built below can still hold the
	/// shadow or front-light renderer; SetVisibility skips entries that later compare equal to
	/// null.
	/// </summary>
	private void Awake() {
		if (QualitySettings.GetQualityLevel() >= 2 && shadow)
			Destroy(shadow.gameObject);
		if (frontLights)
			Destroy(frontLights.gameObject);
		childRenderers = new List<Renderer>(transform.GetComponentsInChildren<Renderer>(true));
		childRigdibodies = new List<Rigidbody>(transform.GetComponentsInChildren<Rigidbody>(true));
	}
	
	/// <summary>
	/// Relies on Awake having filled the child lists. Leaves the car hidden and the component
	/// disabled, so FixedUpdate does not run until Show.
	/// </summary>
	public virtual void Setup() {
		alive = false;
		reserved = false;
		SetVisibility(transform, false);		
		// Each car gets its own rates, e.g. brakeSpeed 20 sheds 0.4 speed per 0.02 s step.
		accelerateSpeed = UnityEngine.Random.Range(20.0f, 35.0f);
		brakeSpeed = UnityEngine.Random.Range(10.0f, 25.0f);
		if (shadow) {
			shadow.transform.localPosition = Vector3.zero + Vector3.up*0.05f;
		}
		rigidbody = GetComponent<Rigidbody>();
		audioSource = GetComponent<AudioSource>();
		
		GameObject hornObject = new GameObject("Horn");
		hornObject.transform.parent = transform;
		hornObject.transform.localPosition = Vector3.zero;
		hornSource = hornObject.AddComponent (typeof(AudioSource)) as AudioSource;
		hornSource.loop = false;
		// Pitch follows the time scale at setup time only.
		hornSource.pitch = Time.timeScale;
		
		hornSource.minDistance = 5;
		hornSource.dopplerLevel = 0;
		hornSource.spatialBlend = 1;
		
		this.enabled = false;	
		scorable = GetComponent<Scorable>();
		carLights = new List<CarLight>(transform.GetComponentsInChildren<CarLight>());
		foreach (CarLight light in carLights)
			light.enabled = false;
	}

	public virtual void Show(Vector3 origin, int lane, float laneOff, float signal, float changeLane) {
		// Clears coroutines left from the car's previous use before new ones start.
		StopAllCoroutines();
		honking = false;
		player = SingletonScript<MotorcycleManager>.i.Player;
		scorable.Reset();
		secondsUntilSignal = signal;
		secondsUntilLaneChange = changeLane;
		
		laneNumber = lane;
		laneOffset = laneOff;
		alive = true;
		changingLanes = false;
		scored = false;		
		this.enabled = true;
		float xPos = SingletonScript<SpawnManager>.i.LaneNumberToPosition(laneNumber) + laneOffset;
		SetVisibility(transform, true);
		// A shoulder car stands still with flashing lights and never changes lanes or drifts.
		if (SingletonScript<SpawnManager>.i.LaneIsShoulder(laneNumber)) {
			speed = 0;
			StartCoroutine("EmergencyLightsHelper");
			if (smokeEmitter)
				smokeEmitter.emit = false;
		}
		else {
			speed = 40.0f;
			if (doesChangeLanes) {
				// The lane change starts only after the delays passed in as signal and changeLane.
				int nextLane = SingletonScript<SpawnManager>.i.ClosestAvailableLane(laneNumber);
				StartCoroutine("ChangeLaneHelper", nextLane);
			}
			StartCoroutine("DriftHelper");
		}
		foreach (Renderer signalLight in signalLights) {
			signalLight.enabled = false;
		}
		foreach (CarLight light in carLights)
			light.enabled = true;		
		transform.position = new Vector3(xPos, origin.y, origin.z);
		transform.rotation = Quaternion.identity;
	}
	
	
	public virtual void FixedUpdate() {
		if (player == null) {
			if (alive)
				Hide();
			return;
		}
		// During a crash the ragdoll's body stands in for the player's position when measuring
		// distance.
		float motoZ = player.transform.position.z;
		if (SingletonScript<GameManager>.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
			motoZ = player.RiderRagdoll.body.transform.position.z;
		
		if (SingletonScript<SpawnManager>.i.LaneIsShoulder(laneNumber)) { // it's broken and on the shoulder
			// 85 means the player is that far ahead, so the car has been left behind. The return
			// skips audio and movement, so a shoulder car never moves forward.
			if (motoZ - transform.position.z > 85)
				Hide();
			Decelerate();
			return;
		}
		
		float dist = SingletonScript<SpawnManager>.i.DistanceToNextRoadBlock(frontTransform.position.z);
		// Runs every step while a road block is less than 100 units ahead; drifting stops and both
		// signal lights stay lit.
		if (dist > 0 && dist < 100) { // do a braking lights/slowdown thing of some kind before block
			Decelerate();
			for (int i=0; i < signalLights.Length; i++) {
				signalLights[i].enabled = true;
			}
			StopCoroutine("DriftHelper");
		}
		
		// At exactly 70 units neither branch runs, so the audio keeps its current state.
		if (Mathf.Abs(motoZ - transform.position.z) < 70) {
			if (!audioSource.isPlaying)
				audioSource.Play();
		}
		else if (Mathf.Abs(motoZ - transform.position.z) > 70) {
			if (audioSource.isPlaying)
				audioSource.Stop();
		}
		if (motoZ - transform.position.z > 85) {
			Hide();
			return;
		}
		// Random.Range with ints excludes the upper bound, giving a 1 in 75 chance per step within
		// 15 units.
		if (Mathf.Abs(motoZ - transform.position.z) < 15 && UnityEngine.Random.Range(0, 75) == 0) {
			Honk();
		}
		
		foreach(Transform wheel in wheelTransforms) {
			if (wheel)
				wheel.rotation = Quaternion.Euler(-1000 * speed * Time.deltaTime, 0, 0) * wheel.rotation;
		}
		// The same example moves the car 0.8 units forward per step.
		rigidbody.MovePosition(transform.position + Vector3.forward*speed*Time.deltaTime);
	}
	
	
	/// <summary>
	/// Hidden rigidbodies are made kinematic and ignore collisions, so a hidden car takes no part
	/// in physics.
	/// </summary>
	protected void SetVisibility(Transform trans, bool isVisible) {
		visible = isVisible;
		for (int i = 0; i < childRenderers.Count; i++) {
			if (childRenderers[i] == null) 
				continue;
			childRenderers[i].enabled = isVisible;
		}
		for (int i = 0; i < childRigdibodies.Count; i++) {
			if (childRigdibodies[i] == null)
				continue;
			childRigdibodies[i].detectCollisions = isVisible;
			childRigdibodies[i].isKinematic = !isVisible;
		}
	}
	
	
	//////////////////////////////////////////
	// Get/Set
	//////////////////////////////////////////
	
	public void Score() {
		scored = true;
	}

	public bool HasScored() {
		return scored;
	}

	public bool IsAlive() {
		return alive;
	}	
	
	public bool IsDriving() {
		return doesChangeLanes;
	}
	
	public bool IsReserved() {
		return reserved;
	}		
	
	public void Reserve() {
		reserved = true;
	}
	
	
	//////////////////////////////////////////
	// Events
	//////////////////////////////////////////
	
	public virtual void EmergencyVehicleIncoming() {
		if (!alive)
			return;
		if (SingletonScript<SpawnManager>.i.LaneIsShoulder(laneNumber))
			return;
		StopCoroutine("ChangeLaneHelper");
		StopCoroutine("BlinkerHelper");
		secondsUntilSignal = 0;
		secondsUntilLaneChange = 0;

		// Picks lane 3 on the positive x side and lane 0 otherwise; both delays were zeroed above
		// so the move starts at once.
		int closestShoulder = (transform.position.x > 0 ? 3 : 0);
		StartCoroutine("ChangeLaneHelper", closestShoulder);
	}		
	
	
	/// <summary>
	/// Flashes every signal light 0.4 s on and 0.4 s off until StopAllCoroutines ends it in Hide or
	/// Show.
	/// </summary>
	IEnumerator EmergencyLightsHelper() {
		while (true) {
			foreach (Renderer signalLight in signalLights) {
				signalLight.enabled = true;
			}
			yield return new WaitForSeconds(0.4f);
			foreach (Renderer signalLight in signalLights) {
				signalLight.enabled = false;
			}			
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	IEnumerator BlinkerHelper(int laneToSwitchTo) {
		
		// Light 1 blinks when heading to a higher lane number and light 0 otherwise; it needs
		// exactly two lights and a visible car.
		int signalNum = laneToSwitchTo > laneNumber ? 1 : 0;
		
		if (signalLights.Length != 2 || !visible)
			yield break;
		
		while (true) {
			signalLights[signalNum].enabled = true;
			yield return new WaitForSeconds(0.4f);
			signalLights[signalNum].enabled = false;
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	
	/// <summary>
	/// Sets changingLanes before blinking, which makes DriftHelper wait for the whole signal and
	/// move.
	/// </summary>
	IEnumerator ChangeLaneHelper(int laneToSwitchTo) {

		yield return new WaitForSeconds (secondsUntilSignal);
		
		changingLanes = true;
		StartCoroutine("BlinkerHelper", laneToSwitchTo);

		yield return new WaitForSeconds (secondsUntilLaneChange);
		
		float timer = 0.0f;
		float length = UnityEngine.Random.Range(2.8f, 6.0f);

		float startXPos = transform.position.x;
		// A shoulder target keeps the current side offset; any other lane lands on its center.
		float endXPos = SingletonScript<SpawnManager>.i.LaneNumberToPosition(laneToSwitchTo);		
		if (SingletonScript<SpawnManager>.i.LaneIsShoulder(laneToSwitchTo))
			endXPos += laneOffset;
		Quaternion forwardRot = Quaternion.identity;
		float rotAngle = UnityEngine.Random.Range(3.0f, 6.0f);
		Quaternion sideRot = Quaternion.Euler(0, (laneToSwitchTo > laneNumber ? rotAngle : -rotAngle), 0);
		while (timer < length) {
			float alpha = timer / length;

			Vector3 pos = transform.position;			
			// Hermite eases x over a random 2.8 to 6 s.
			pos.x = Mathfx.Hermite(startXPos, endXPos, alpha);
			transform.position = pos;

			timer += Time.smoothDeltaTime;
			yield return null;
		}
		transform.rotation = forwardRot;
		StopCoroutine("BlinkerHelper");
		foreach (Renderer signalLight in signalLights) {
			signalLight.enabled = false;
		}
		
		// laneNumber changes only now, so the blinker side above was judged against the old lane.
		laneNumber = laneToSwitchTo;
		changingLanes = false;
	}
	
	
	/// <summary>
	/// Every 1 to 2 s (fixed per run), eases laneOffset toward a new random value in -2 to 2 around
	/// the current lane center. It waits out any lane change and reads laneNumber again on the next
	/// cycle.
	/// </summary>
	IEnumerator DriftHelper() {
		float driftSpeed = UnityEngine.Random.Range(1.0f, 2.0f);
		float timer;
		float length;
		float currentLaneOffset;
		float targetLaneOffset;
		float laneXPos;
		
		while (true) {
			timer = 0.0f;
			length = driftSpeed;
			currentLaneOffset = laneOffset;
			targetLaneOffset = LaneOffset();
			laneXPos = SingletonScript<SpawnManager>.i.LaneNumberToPosition(laneNumber);
			while (timer < length && !changingLanes) {
				Vector3 position = transform.position;				
				laneOffset = Mathf.Lerp(currentLaneOffset, targetLaneOffset, timer/length);
				position.x = laneXPos + laneOffset;
				rigidbody.MovePosition(position);
				
				timer += Time.smoothDeltaTime;
				yield return null;
			}
			while (changingLanes) {
				yield return null;
			}
			yield return null;
		}
	}
	
	
	protected virtual void Hide() {
		alive = false;
		reserved = false;
		SetVisibility(transform, false);
		for (int i = 0; i < carLights.Count; i++)
			carLights[i].enabled = false;
		StopAllCoroutines();
		honking = false;
		audioSource.Stop();
		this.enabled = false;	
	}
	
	protected virtual void Accelerate() {
		// Speed stays between 0 and 500.
		speed = Mathf.Clamp(speed + accelerateSpeed * Time.deltaTime, 0, 500);
	}
	
	protected virtual void Decelerate() {
		speed = Mathf.Clamp(speed - brakeSpeed * Time.deltaTime, 0, 500);
	}

	/// <summary>
	/// Needs at least one horn clip; a honk already playing blocks a new one.
	/// </summary>
	public void Honk() {
		if (honking)
			return;
		hornSource.clip = hornClips[UnityEngine.Random.Range(0, hornClips.Length)];		
		StartCoroutine(HornHelper());		
	}
	
	/// <summary>
	/// Picks one of three patterns: two short toots with a gap of 10 to 20 percent of a toot, one
	/// long toot, or one medium toot.
	/// </summary>
	IEnumerator HornHelper() {
		int type = UnityEngine.Random.Range(0, 3);
		honking = true;
		if (type == 0) {
			float length = UnityEngine.Random.Range(0.2f, 0.35f);
			hornSource.Play();
			yield return new WaitForSeconds(length);
			hornSource.Stop();
			yield return new WaitForSeconds(length * UnityEngine.Random.Range(0.1f, 0.2f));
			hornSource.Play();
			yield return new WaitForSeconds(length);
			hornSource.Stop();						
		}
		else if (type == 1) {
			float length = UnityEngine.Random.Range(0.6f, 1.3f);		
			hornSource.Play();
			yield return new WaitForSeconds(length);
			hornSource.Stop();						
		}
		else if (type == 2) {
			float length = UnityEngine.Random.Range(0.3f, 0.8f);
			hornSource.Play();
			yield return new WaitForSeconds(length);
			hornSource.Stop();
		}
		// If Hide or Show stops this coroutine early, they reset honking themselves.
		honking = false;			
	}
	
	/// <summary>
	/// Sets lane data without moving the car; Show overwrites these fields from its own arguments.
	/// </summary>
	public void SetAttribs(float signal, float changeLane, int laneNum, float laneOff) {
		secondsUntilSignal = signal;
		secondsUntilLaneChange = changeLane;
		laneNumber = laneNum;
		laneOffset = laneOff;		
	}
	
	public SerCar GetSerCar() {
		// The lane number is cast to ushort for the saved record.
		return new SerCar(name, secondsUntilSignal, secondsUntilLaneChange, laneOffset, (ushort)laneNumber, transform.position);
	}

	private void OnDestroy() {
		Destroy(gameObject);
	}

	public static float LaneOffset() {
		return UnityEngine.Random.Range(-2.0f, 2.0f);
	}
}
