/*
 * A trigger that clears isactive when an object on layer 9 enters it while it is active.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
	public bool isactive;
	
	void OnTriggerEnter(Collider col){
		int layer = col.gameObject.layer;
		
		if(!isactive) return;
		if(layer != 9) return;
		
		isactive = false;
	}
}
