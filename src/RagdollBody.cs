/*
 * Times how long this body part moves faster than 1 unit/s and, after 2 s, randomly starts slow
 * motion during fast upward motion. On ground contact it passes any new air-time record to the
 * parent Ragdoll, reports EAGLE when the record exceeds 3 s, and restarts the count.
 */
using UnityEngine;

public class RagdollBody : MonoBehaviour {
	
    public Ragdoll parent;

    float timeInAir = 0;

    void Update () {
        if (timeInAir > 2) {
            if (GetComponent<Rigidbody>().velocity.y > 10 && Random.Range(0,3) == 0) {
                SingletonScript<GameManager>.i.SlowMo(Random.Range(0.0f,0.1f));
            }
        }
        if (GetComponent<Rigidbody>().velocity.magnitude > 1) {
            timeInAir += Time.deltaTime;
        }
    }
    
    void OnCollisionEnter ( Collision collision ) {
        int layer = collision.gameObject.layer;
        if (layer == Globals.LayerGround) {
            if (timeInAir > parent.TimeInAir) {
                parent.TimeInAir = timeInAir;
                if (timeInAir > 3) {
                    AchievementManager.ReportAchievement("EAGLE", 100);
                }
            }
            timeInAir = 0;
        }
    }
}
