/*
 * Keeps a scene-root "Blood" GameObject to parent blood splats, creating it when it is missing and
 * destroying its children at Start and after each level load.
 */
using UnityEngine;

public class BloodManager : SingletonScript<BloodManager>
{
	public BloodSplat bloodPrefab;
	
	Transform bloodParentTransform;
	public Transform BloodParentTransform {
		get { return bloodParentTransform; }
	}

	public bool bloodOn = true;
	
	public override void OnLevelWasLoaded()
	{
		ClearBlood();
	}
	
	void Start()
	{
		ClearBlood();
	}
	
	void MakeBloodParent()
	{
		GameObject bgo = new GameObject("Blood");
		bloodParentTransform = bgo.transform;
	}
	
	public void ClearBlood()
	{
		// Unity's null check is also true for a destroyed object, so this covers first use and a
		// parent lost with an unloaded scene.
		if (bloodParentTransform == null) {
			MakeBloodParent();
		}
		foreach (Transform t in bloodParentTransform) {
			Destroy(t.gameObject);
		}
	}
}
