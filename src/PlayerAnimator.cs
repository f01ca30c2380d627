/*
 * Drives a rider's Animator on a motorcycle. It pins the hands and feet to IK goal bones on the
 * bike's steering and chassis, maps a turn value onto the Lean parameter, and on Crash turns the
 * rider into a physics ragdoll. Awake caches the animator and rigidbodies before Start looks up
 * the bike bones and centres the lean.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour {

	//IK-related
	public Transform handRightIK;
	public Transform handLeftIK;
	public Transform footRightIK;
	public Transform footLeftIK;
	private Transform chassis;
	private Transform steering;
	private bool ikActive = true;
	
	private bool ikHandR = true;
	private bool ikHandL = true;
	private bool ikFootR = true;
	private bool ikFootL = true;
	
	private Animator animator;
	
	private Rigidbody root;
	private Component[] bodyparts;
	private Rigidbody bike;
	private Rigidbody pelvis;
	
	void Awake () {
		// Requires a parent transform. Its rigidbody is the one Crash detaches and launches.
		root = transform.parent.GetComponent <Rigidbody>();
		bodyparts = GetComponentsInChildren <Rigidbody>();
		// The first rigidbody found on this object or its children is treated as the pelvis. Crash
		// also makes every body in this array dynamic.
		pelvis = bodyparts [0] as Rigidbody;
		animator = GetComponent <Animator>();
	}

	void Start () {
		Motorcycle motorcycle = Utilityx.GetComponentUpwardsFrom <Motorcycle>(gameObject);
		// The bone paths are fixed. If Find returns null for the chassis, the IK goals keep
		// whatever was assigned in the inspector.
		chassis = motorcycle.MotorcycleAnimator.transform.Find("B_BikeRoot/B_Bike_Front/B_Bike_Rear/B_Bike_Chassis");
		steering = motorcycle.MotorcycleAnimator.transform.Find("B_BikeRoot/B_Bike_Front/B_Bike_Rear/B_Bike_Chassis/B_Bike_SteeringRoot");
		if (chassis != null) {
			handRightIK = steering.Find("IKGoal_HandR");
			handLeftIK = steering.Find("IKGoal_HandL");
			footRightIK = chassis.Find ("IKGoal_FootR");
			footLeftIK = chassis.Find ("IKGoal_FootL");
		}
		else {
			Debug.LogWarning ("No chassis bone could be found.");
		}

		SetLeanRotation (0);
	}
	
	
	void OnAnimatorIK ()
	{
		if(animator && ikActive)
		{
			// All four goals must be set. If any is missing, no limb is pinned and a warning is
			// logged on every IK pass.
			if (handRightIK != null && handLeftIK != null && footLeftIK != null && footRightIK != null) {
				//FIRST IK LAYER - RIGHT HAND
				if(ikHandR)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);  
					animator.SetIKPosition(AvatarIKGoal.RightHand,handRightIK.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand,handRightIK.rotation);
				}
				
				//FIRST IK LAYER - LEFT HAND
				if(ikHandL)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,1);  
					animator.SetIKPosition(AvatarIKGoal.LeftHand,handLeftIK.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand,handLeftIK.rotation);
				}
				
				//FIRST IK LAYER - RIGHT FOOT
				if(ikFootR)
				{
					animator.SetIKPositionWeight (AvatarIKGoal.RightFoot, 1);
					animator.SetIKRotationWeight (AvatarIKGoal.RightFoot, 1);  
					animator.SetIKPosition(AvatarIKGoal.RightFoot, footRightIK.position);
					animator.SetIKRotation(AvatarIKGoal.RightFoot, footRightIK.rotation);
				}
				
				//FIRST IK LAYER - LEFT FOOT
				if(ikFootL)
				{
					animator.SetIKPositionWeight (AvatarIKGoal.LeftFoot, 1);
					animator.SetIKRotationWeight (AvatarIKGoal.LeftFoot, 1);  
					animator.SetIKPosition (AvatarIKGoal.LeftFoot, footLeftIK.position);
					animator.SetIKRotation (AvatarIKGoal.LeftFoot, footLeftIK.rotation);
				}
			}
			else {
				Debug.LogWarning ("One or none of the IK goals have not been assigned. Please assign IK goal transforms.");
			}
		}
	}
	
	public void SetLeanRotation (float turnVal)
	{
		// Maps a turn value in the range -1..1 to the 0..1 Lean range: -1 gives 0, 0 gives 0.5
		// (the centre used in Start), and 1 gives 1.
		animator.SetFloat("Lean", (turnVal + 1) * 0.5f);
	}

	public void Crash ()
	{
		animator.SetBool("Flying", true);
		// Unparenting stops the root from following the bike as it flies off.
		root.transform.parent = null;
		root.isKinematic = false;
		root.useGravity = true;
		pelvis.isKinematic = false;
		pelvis.useGravity = true;
		float force = 1250f;
		// The force works out to (0, 1250, 1250) in world space, an equal push upward and along
		// world z.
		root.AddForce (new Vector3 (0f, 0.5f * force * 2f, force));
		
		// Stops OnAnimatorIK from pulling the limbs back to the bike after the crash.
		ikActive = false;
		
		foreach (Rigidbody rb in bodyparts) {
			// Disabling the animator lets physics alone pose the now non-kinematic limbs.
			animator.enabled = false;
			rb.isKinematic = false;
			rb.useGravity = true;
		}
	}
	
	public Transform PelvisTransform()
	{
		// Returns the first rigidbody cached in Awake, so it is only valid after Awake has run.
		return pelvis.transform;
	}
}
