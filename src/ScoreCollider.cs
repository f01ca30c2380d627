/*
 * Measures how closely the player passes cars and construction objects, then reports that closest
 * distance to the GameManager when the object leaves the trigger. It removes itself when there is
 * no GameManager, or when it belongs to the opponent in a multiplayer game.
 */
using UnityEngine;

public class ScoreCollider : MonoBehaviour {
	Motorcycle player;
	/// <summary>
	/// One running minimum per layer, shared by every object of that layer overlapping at the time.
	/// 100 is the starting value that any nearer reading replaces.
	/// </summary>
	float minCarDistance;
	float minConstructionDistance;

	void Awake() {
		minCarDistance = 100.0f;
		minConstructionDistance = 100.0f;
	}

	void Start() {
		player = transform.parent.GetComponent<Motorcycle>();

		if (FindObjectOfType(typeof(GameManager)) == null) {
			Destroy(this);
		} else if (SingletonScript<GameManager>.i.MultiplayerGame && player == SingletonScript<MotorcycleManager>.i.Opponent) {
			Destroy(this);
		}
	}

	void OnTriggerStay(Collider col) {
		int colLayer = col.gameObject.layer;

		// Only the x separation counts. Readings of 3.2, 1.5 and 2.0 over three frames leave 1.5.
		float dist = Mathf.Abs(col.transform.position.x - transform.position.x);
		if (colLayer == Globals.LayerCar) {
			minCarDistance = Mathf.Min(minCarDistance, dist);
		} else if (colLayer == Globals.LayerConstruction) {
			minConstructionDistance = Mathf.Min(minConstructionDistance, dist);
		}
	}

	void OnTriggerExit(Collider col) {
		int colLayer = col.gameObject.layer;
		// A dead or missing player scores nothing, and the minimum is then left unreset.
		if (player == null || !player.IsAlive) {
			return;
		}

		if (colLayer == Globals.LayerCar || colLayer == Globals.LayerConstruction) {
			float minDistance = (colLayer == Globals.LayerCar) ? minCarDistance : minConstructionDistance;

			SingletonScript<GameManager>.i.Score(player, minDistance);
			// Only the layer that just exited is reset, so the other layer's minimum carries over.
			if (colLayer == Globals.LayerCar) {
				minCarDistance = 100.0f;
			} else if (colLayer == Globals.LayerConstruction) {
				minConstructionDistance = 100.0f;
			}
		}
	}

}
