/*
 * Listens to SpawnManager's static highway event while enabled, and on each spawn it shows only
 * the background transforms whose group id matches the new highway.
 */
using UnityEngine;

[System.Serializable]
public class HighwayBackground {
	public int id;
	public Transform[] transforms;
}
public class Backgrounds : SingletonScript<Backgrounds>
{
	public HighwayBackground[] highwayBackgrounds;

	void OnEnable()
	{
		SpawnManager.highwaySpawnedEvent += highwaySpawnedEvent;
	}

	void OnDisable()
	{
		SpawnManager.highwaySpawnedEvent -= highwaySpawnedEvent;
	}

	void highwaySpawnedEvent(Highway h)
	{
		int id = h.id;
		foreach (HighwayBackground hb in highwayBackgrounds) {
			foreach (Transform t in hb.transforms) {
				// Every group is visited, so the old background is hidden and the matching one
				// shown; an id no group has leaves them all hidden.
				t.gameObject.SetActive(id == hb.id);
			}
		}
	}
}
