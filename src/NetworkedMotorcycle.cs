/*
 * Smooths a remotely controlled multiplayer bike toward targets received from the network.
 * MultiplayerUpdateTargets opens a time window from now to now plus duration and records start and
 * target values for speed, lateral x and z offset from the local player. Update acts only for
 * non-player bikes during an active multiplayer game inside that window. It moves x toward its
 * target, lets the server place the opponent's z relative to the player, and blends speed.
 */
using UnityEngine;

public class NetworkedMotorcycle : MonoBehaviour
{
	Motorcycle motorcycle;

	float targetXPosition;
	float startZOffset;
    float targetZOffset;

	Quaternion startRotation;
	Quaternion targetRotation;

	float startSpeed;
	float targetSpeed;

	float startNetworkTime;
	float targetNetworkTime;

	// Use this for initialization
	void Start ()
	{
		motorcycle = GetComponent<Motorcycle>();
	}

	// Update is called once per frame
	void Update ()
	{
		if(motorcycle.PlayerControlled || !GameManager.i.GameActive || !GameManager.i.MultiplayerGame)
			return;

		// Once the window ends, this component stops steering until the next target update
		// arrives.
		if(NetworkTime.Time() > targetNetworkTime)
			return;
	
		Motorcycle player = MotorcycleManager.i.Player;

		Vector3 pos = transform.position;
		pos.x = Mathf.MoveTowards(transform.position.x, targetXPosition, Time.deltaTime*1.5f);

		// put the server in control of the opponent's distance - this help to offset any hiccups in the visuals
		if(MultiplayerManager.i.isServer && MotorcycleManager.i.NetworkOpponent == this)
			pos.z = Mathf.MoveTowards(player.transform.position.z+startZOffset, player.transform.position.z+targetZOffset, Time.deltaTime*0.15f*motorcycle.Speed);

		if(!(float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z)))
			motorcycle.Rigidbody.MovePosition(pos);
		
		// value runs from 1 at the window start to 0 at its end, so the Lerp moves speed from
		// startSpeed to targetSpeed. With duration 0.5, 0.2 s in, value is 0.6 and speed is
		// startSpeed + 0.4*(targetSpeed-startSpeed). A zero duration gives 0/0, which the NaN
		// check skips.
		float value = (targetNetworkTime-NetworkTime.Time())/(targetNetworkTime-startNetworkTime);
		if(!float.IsNaN(value))
			motorcycle.SetSpeed(Mathf.Clamp(Mathf.Lerp(targetSpeed, startSpeed, value), 0, Motorcycle.MaxSpeed));
	}
	
	public void MultiplayerUpdateTargets(Vector3 pos, Quaternion rot, float speed, float duration)
	{
		Motorcycle player = MotorcycleManager.i.Player;
		startNetworkTime = NetworkTime.Time();
		targetNetworkTime = NetworkTime.Time()+duration;
		// The target doubles the gap. From x 0 with a received x of 1, the target becomes 2.
		targetXPosition = transform.position.x + (pos.x-transform.position.x)*2;
		startZOffset = transform.position.z - player.transform.position.z;
		targetZOffset = pos.z;
		startSpeed = motorcycle.Speed;
		targetSpeed = speed;
	}
}
