using UnityEngine;

public class BikeManager : MonoBehaviour {

	public bool proportionalAcceleration;
	public bool layeredAnims;
	public bool mphBool; //True if speed is in mph (miles per hour), false if kmh (kilometres per hour).

	public float
	startSpeed, //Speed at which the bike will start at.
	maxSpeed, //The maximum speed that the bike can go.
	speed, //Bike's speed.
	accelerateTime, //The time it takes for the bike to go from 0mph to the maximum speed.
	brakeTime, //The time it takes for the bike to go from the maximum speed to 0mph.
	layerTime; //The amount of time it takes for the bike to go from an animation layer's weight of 1 to 0 while idling.

	public float leanSmooth; //The amount of smoothness when leaning or steering the bike.

	public bool rotBike; //Determines whether or not the bike will rotate while leaning.
	public float maxTilt; //The maximum tilt that the bike will be able to go.
	float trigger, tiltFactor;
	public float strafeRate = 0.1f; // Determines the rate at which the bike will move when leaning.

	public bool accelerate, brake, wheelie; //Trigger, brake and wheelie bools, public here for use by external scripts.

	public float
	h, //The lean float (with the input of the horizontal axis).
	mph, //The speed in MPH (miles per hour).
	kmh; //The speed in KMH (kilometres per hour).

	bool idle; //Idle for the bike, neither braking nor accelerating.
	float initSpeed, timer, currentSpeed, newTime, layerWeight, currentWeight, layerTimer;
	Animator animator;

	void Start () {
		//Get and calculate speed values in MPH or KMH. All speed values are calculated using a ratio of meters/second to miles per hour or kilometres per hour. Depending of selected mode in bool mphBool.
		if (!mphBool) {
			// 0.278 converts km/h to m/s: maxSpeed 100 gives initSpeed 27.8. speed is in m/s from
			// here on.
			initSpeed = maxSpeed * 0.278f;
			speed = startSpeed * 0.278f;
		}
		else {
			// The extra 1.6 turns miles into kilometres: 100 mph gives 44.48 m/s.
			initSpeed = maxSpeed * 0.278f * 1.6f;
			speed = startSpeed * 0.278f * 1.6f;
		}

		animator = GetComponent <Animator> ();
	}

	void Update () {
		// The lower bound keeps tiltFactor above zero; movement and turning divide by it.
		maxTilt = Mathf.Clamp (maxTilt, 0.1f, 50f); //Keep the max tilt in bewteen 0.1 and 50.
		tiltFactor = Mathf.InverseLerp (0f, 50f, maxTilt);

		//Calculate lean input.
		float hLean = Input.GetAxis ("Horizontal") * tiltFactor * 0.5f + 0.5f;
		// h rests at 0.5; the axis maps to 0.5 ± 0.5 * tiltFactor.
		h = Mathf.Lerp (h, hLean, leanSmooth * Time.deltaTime);

		//Check if the bike should be idle (brake and accelerate).
		if (!brake && !accelerate) {
			idle = true;
		}
		
		//Idle stuffs.
		if (idle) {
			// Latching speed here makes the next brake or acceleration ramp from the current
			// speed.
			currentSpeed = speed;
			timer = 0;
		}

		//Begin braking. Control speed and provide an individual timer.
		if (brake) {
			accelerate = false;
			idle = false;

			if (proportionalAcceleration) {
				// Works out to brakeTime * currentSpeed / initSpeed: braking from half speed takes
				// half the time.
				newTime = brakeTime - Mathf.InverseLerp (initSpeed, 0, currentSpeed) * brakeTime;
			}
			else {
				newTime = brakeTime;
			}

			timer += Time.deltaTime;
			speed = Mathf.Lerp (currentSpeed, 0, timer / newTime);
			if (speed <= 0) {
				brake = false;
			}
		}

		//Begin accelerating. Control speed and provide an individual timer.
		if (accelerate) {
			brake = false;
			idle = false;

			if (proportionalAcceleration) {
				// Works out to accelerateTime * (1 - currentSpeed / initSpeed); zero at top speed,
				// where Lerp clamps to initSpeed.
				newTime = accelerateTime - Mathf.InverseLerp (0, initSpeed, currentSpeed) * accelerateTime;
			}
			else {
				newTime = accelerateTime;
			}

			timer += Time.deltaTime;
			speed = Mathf.Lerp (currentSpeed, initSpeed, timer / newTime);
			if (speed >= initSpeed) {
				accelerate = false;
			}
		}

		//Animations.
		if (layeredAnims) {
			//Animate the bike based on layer weights.
			//Wheelie. Using an additive animation layer, add weight according to accelerating.
			if (accelerate) {
				layerWeight = Mathf.InverseLerp (currentSpeed, initSpeed, speed);
				// The wheelie layer tops out at 0.35 weight.
				animator.SetLayerWeight (1, layerWeight * 0.35f);

				currentWeight = animator.GetLayerWeight (1);
				layerTimer = 0;
			}
			
			//Brake. Using an additive animation layer, add weight according to braking.
			if (brake) {
				layerWeight = Mathf.InverseLerp (currentSpeed, 0, speed);
				animator.SetLayerWeight (2, layerWeight);

				currentWeight = animator.GetLayerWeight (2);
				layerTimer = 0;
			}
			
			//Fade additive layer weights back to 0 while idle.
			if (idle) {
				//Add time.
				if (currentWeight > 0) {
					layerTimer += Time.deltaTime;
				}

				//Lerp from current weight to 0.
				layerWeight = Mathf.Lerp (currentWeight, 0, layerTimer / layerTime);
				if (animator.GetLayerWeight (1) != 0) {
					animator.SetLayerWeight (1, layerWeight);
				}
				if (animator.GetLayerWeight (2) != 0) {
					animator.SetLayerWeight (2, layerWeight);
				}
			}
		}
		
		else {
			//Animate the bike based on layer active bools.
			animator.SetBool ("Braking", brake);
			animator.SetBool ("Accelerating", accelerate);
		}

		//Trick and lean animator.
		animator.SetFloat ("Lean", h);
		animator.SetBool ("Wheelie", wheelie);


		//Calculate speed in miles per hour and kilometres per hour.
		mph = (speed / 1000 * 3600) / 1.6f;
		kmh = speed / 1000 * 3600;

		//Move the bike.
		float speedRatio = Mathf.InverseLerp (0, initSpeed, speed);
		// Dividing by tiltFactor cancels it: the side step is at most 0.5 * strafeRate *
		// speedRatio per frame.
		Vector3 targetMove = new Vector3 ((h - 0.5f) * strafeRate / tiltFactor * speedRatio, 0, 1f * speed * Time.deltaTime);
		transform.Translate (targetMove);

		//Simple bike turn.
		if (rotBike) {
			transform.Rotate (Vector3.up * ((h - 0.5f) / tiltFactor * speedRatio));
		}


		//Read the trigger axis and set the brake and accelerate bools from it.
		trigger = Input.GetAxis ("Trigger");
		// Read after moving, so input acts next frame; ±0.1 is a dead zone where neither is set.
		if (trigger > 0.1f) {
			accelerate = true;
		}
		else {
			accelerate = false;
		}
		if (trigger < -0.1f) {
			brake = true;
		}
		else {
			brake = false;
		}
	}
}
