/*
 * Shows its object only while its highwayNum is HighwayManager's current highway, following
 * changes through the static highwayChangedEvent, and destroys itself at quality level 0 or with
 * no HighwayManager present.
 */
using UnityEngine;

public class HighwayParticleEffect : MonoBehaviour {
	public int highwayNum;
	
	void OnEnable(){
		HighwayManager.highwayChangedEvent += highwayChangedEvent;
	}
	
	void OnDisable(){
		HighwayManager.highwayChangedEvent -= highwayChangedEvent;
	}
	
	void Start (){
		if(QualitySettings.GetQualityLevel() == 0 || FindObjectOfType(typeof(HighwayManager)) == null){
			Destroy(gameObject);
		} else {
	 		Utilityx.SetVisibility(transform, highwayNum == HighwayManager.i.CurrentHighway );
		}
	}
	
	void highwayChangedEvent (int newHighway){
		Utilityx.SetVisibility(transform, highwayNum == newHighway );
	}
}
