/*
 * Describes one road piece, with a type, an end marker where the next piece attaches, a spawner
 * and lane paths. Show turns the piece on, rebuilds random roadside signs and randomly toggles its
 * overpass parts. Hide turns it and its spawner off, and Awake calls Hide so every piece starts
 * inactive in the pool.
 */
using UnityEngine;
using System.Linq;

public enum HighwaySegmentType {
	Regular,
	ShortcutStart,
	ShortcutEnd
}

public class HighwaySegment : MonoBehaviour {
	public HighwaySegmentType type;
	public Transform end;
	public Spawner spawner;
	public GameObject overpassSign;
	public GameObject overpassLane;
	public Transform signsTransform;
	public GameObject[] roadsideSignPrefabs;
	public float signsYOffset;
	public RoadPath leftLanePath;
	public RoadPath rightLanePath;
	
	private bool visible = false;
	public bool Visible{get{return visible;}}

	private Highway highway;
	public Highway Highway{ get{return highway;} set{highway = value;} }

	void Awake(){
		if(QualitySettings.GetQualityLevel() == 0){
			// At the lowest quality level, road meshes get a cheaper unlit shader; reading
			// .material gives each renderer its own material instance.
			Transform[] allTransforms = (from c in this.transform.GetComponentsInChildren<Transform>() where c.gameObject.tag == "Road" select c).ToArray();
			
			foreach(Transform road in allTransforms){
				Material mat = road.GetComponent<Renderer>().material;					
				mat.shader = Shader.Find("BAG/Unlit Detail");
			}
		}
		Hide();
	}

	public void Show(){
		visible = true;
		spawner.isactive = true;
		gameObject.SetActive(true);
		
		// Old signs are destroyed first, so each Show lays out a new set.
		if(signsTransform){
			foreach(Transform child in signsTransform){
				Destroy(child.gameObject);
			}
			
			// The first sign falls 0–150 units past the segment origin on z, and each later one
			// 300–500 further, until passing the end marker's z.
			float lastZ = transform.position.z + Random.Range(0f, 150f);
			int lastSignIndex = -1;
			while( lastZ < end.position.z ){
				int signIndex = Random.Range(0,roadsideSignPrefabs.Length);
				// Rerolls so the same prefab never appears twice in a row.
				while(lastSignIndex == signIndex){
					signIndex = Random.Range(0,roadsideSignPrefabs.Length);
				}
				GameObject sign = (GameObject)Instantiate( roadsideSignPrefabs[signIndex] );
				sign.transform.position = new Vector3(sign.transform.position.x, sign.transform.position.y + signsYOffset, lastZ);
				sign.transform.parent = signsTransform;
				lastZ += Random.Range(300f,500f);
			}
		}
		
		if(overpassSign){
			// The overpass sign shows one time in two and the overpass lane one time in three.
			Utilityx.SetVisibility( overpassSign.transform, Random.Range(0,2) == 0 );
		}
		
		if(overpassLane){
			Utilityx.SetVisibility( overpassLane.transform, Random.Range(0,3) == 0 );
		}
	}

	public void Hide(){
		visible = false;
		spawner.isactive = false;
		gameObject.SetActive(false);
	}
	
	public static float Width(){
		return 28f;
	}

	void OnDestroy(){
		Destroy(gameObject);
	}
	
}
