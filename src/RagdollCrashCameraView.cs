/*
 * Follows the player's ragdoll during a crash. Each LateUpdate aims for the ragdoll position plus
 * GameCamera's crash offset times its multiplier. The height above the ragdoll is the body's
 * vertical velocity clamped between -5 and 5 times the multiplier, and is never below world y 0.
 * The camera then slerps to look at the ragdoll. With no player, it keeps the last target.
 */
using UnityEngine;

public class RagdollCrashCameraView : MonoBehaviour {
	
    private Vector3 targetPos;
    private Quaternion targetRot;
	
    private Motorcycle player;

    private Vector3 velocity = Vector3.zero;

    public float rotFollowSmoothing = 0.35f;
    public float smoothFollowTime = 0.005f;

    void Awake () {
        // Overrides the inspector value. The slerp factor becomes 100 times deltaTime, and Slerp
        // clamps it to 1, so at 60 fps (about 1.67) the rotation snaps to the target.
        rotFollowSmoothing = 10.0f;
    }

    void LateUpdate () {
		
		//player might be killed off or change... need to check each time...

        if (player != null) {
            Vector3 defaultPosition = SingletonScript<GameCamera>.i.CrashCameraOffset;
            float multiplier = SingletonScript<GameCamera>.i.CrashCameraMultiplier;
            Transform followTransform = player.RagdollTransform();
            Vector3 followPos = followTransform.position;
            targetPos = followPos + (defaultPosition * multiplier);
            targetPos.y = Mathf.Clamp(player.RiderRagdoll.body.velocity.y * 1.0f, -5, 5 * multiplier) + followPos.y;
            if(targetPos.y < 0.0f){
                targetPos.y = 0.0f;
            }
			
            targetRot = Quaternion.LookRotation(followTransform.position - targetPos);
			
        }
        transform.position = targetPos;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotFollowSmoothing * Time.deltaTime * 10);
    }
    
    public void SetPlayer (Motorcycle p) {
        player = p;
    }
	
    /// <summary>
    /// Schedules the parameterless overload by name, which snaps straight to the current target
    /// after the given seconds.
    /// </summary>
    public void JumpToPlayer ( float seconds ) {
        Invoke("JumpToPlayer", seconds);
    }
	
    public void JumpToPlayer () {
        transform.position = targetPos;
        transform.rotation = targetRot;
    }
}
