/*
 * Awards close-call credit when a tracked object leaves a layer-11 trigger. Scoring logs mission
 * events, counts consecutive semi truck passes toward an achievement, and disables the object's
 * colliders until Reset re-enables them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scorable : MonoBehaviour {

	bool scored;
	List<Collider> colliders;
	/// <summary>
	/// Static, so the streak is shared by every Scorable. Any non-semi score resets it to 0.
	/// </summary>
	static int semiTruckPassCount;

	public bool Scored { get { return scored; } }

	void Awake() {
		Collider[] childCols = gameObject.GetComponentsInChildren<Collider>();
		colliders = new List<Collider>(childCols);
	}

	public void Score() {
		scored = true;
		
		if (gameObject.layer == Globals.LayerConstruction) {
			SingletonScript<MissionManager>.i.LogEvent("CLOSE_CALLS_CONSTRUCTION", 1, true);
		}
		SingletonScript<MissionManager>.i.LogEvent("CLOSE_CALLS", 1, true);

		// From the eighth consecutive semi pass on, every further pass reports the achievement
		// again.
		if (name.Contains("Semi Truck")) {
			semiTruckPassCount++;
			SingletonScript<MissionManager>.i.LogEvent("CLOSE_CALLS_SEMI", 1, true);
			if (semiTruckPassCount >= 8) {
				AchievementManager.ReportAchievement("FLEET_FRIENDLY", 100.0f);
			}
		} else {
			semiTruckPassCount = 0;
		}

		if (gameObject.layer == 24) {
			SingletonScript<MotorcycleManager>.i.Player.MotorcycleAnimation.TauntNoWheelie();
		}

		// Disabling the colliders stops further trigger exits from scoring this object twice
		// before Reset.
		foreach (Collider c in colliders) {
			c.enabled = false;
		}

	}

	public void Reset() {
		scored = false;
		foreach (Collider c in colliders) {
			c.enabled = true;
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.gameObject.layer == 11) {
			Score();
		}
	}
}
