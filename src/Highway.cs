/*
 * Builds a pool of highway segments and lays them end to end as a road that advances. Awake makes
 * four copies of each active child of segmentsTransform. Show hides the whole pool and places one
 * starting segment at a fixed local pose. Each SpawnSegment then attaches a hidden pooled segment
 * at the end of the newest visible one, keeping at most three visible. Show must run before
 * SpawnSegment, because SpawnSegment reads the last entry of the visible list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

public class Highway : MonoBehaviour {
	public int id;
	public string displayName;
	public int cost = 1000;
	public Transform segmentsTransform;
	public Color fogColor;
	private Vector3 initialHighwayPos;
	private Quaternion initialHighwayRot;
	
	/// <summary>
	/// Every pooled copy, visible or not; its size is four times the number of active source
	/// children.
	/// </summary>
	private List<HighwaySegment> segmentsList = new List<HighwaySegment>();
	/// <summary>
	/// Segments currently shown, in spawn order; index 0 is the oldest and the last entry is the
	/// newest.
	/// </summary>
	private List<HighwaySegment> visibleSegmentsList = new List<HighwaySegment>();
	/// <summary>
	/// One name per active source child, so its count is the number of distinct segment kinds, not
	/// pool copies.
	/// </summary>
	private List<string> segmentNamesList = new List<string>();
	private List<Renderer> roadRenderers = new List<Renderer>();
	public List<Renderer> RoadRenderers{get{return roadRenderers;}}
	
	void Awake(){	
		initialHighwayPos = new Vector3( 0, -5.1f, 31.24525f );
		initialHighwayRot = Quaternion.Euler( 0, -180, 0 );
		
		//Spawns a pool of all highway segments
		foreach(Transform segment in segmentsTransform){
			if(segment.gameObject.active == false){ continue; }
			HighwaySegment seg = segment.GetComponent<HighwaySegment>();
			HighwaySegment seg2 = (HighwaySegment)Object.Instantiate( seg );
			HighwaySegment seg3 = (HighwaySegment)Object.Instantiate( seg );
			HighwaySegment seg4 = (HighwaySegment)Object.Instantiate( seg );
			seg.Highway = this;
			seg2.Highway = this;
			seg3.Highway = this;
			seg4.Highway = this;
			// Copies are renamed through RemoveClone; AvailableSegmentForName later matches pool
			// entries by name.
			seg.transform.name = seg.transform.name.RemoveClone();
			seg2.transform.name = seg2.transform.name.RemoveClone();
			seg3.transform.name = seg3.transform.name.RemoveClone();
			seg4.transform.name = seg4.transform.name.RemoveClone();
			
			segmentsList.Add(seg);
			segmentsList.Add(seg2);
			segmentsList.Add(seg3);
			segmentsList.Add(seg4);
			segmentNamesList.Add(segment.name);
		}
		
		// Reparenting happens in a separate loop, after the loop over segmentsTransform's
		// children, so that loop never sees the clones as new children.
		foreach(HighwaySegment segment in segmentsList){
			segment.transform.parent = segmentsTransform;
		}
		
		Transform[] allTransforms = (from c in transform.GetComponentsInChildren<Transform>() where c.gameObject.tag == "Road" select c).ToArray();
		
		foreach(Transform road in allTransforms){
			roadRenderers.Add(road.GetComponent<Renderer>());
		}
	}
	
	/// <summary>
	/// Starts a fresh road: the fog colour is applied only when fog is already on, the whole pool
	/// is hidden, and one segment is chosen by name or at random among Regular ones.
	/// </summary>
	public void Show(string forceSegmentNamed = ""){
		if( RenderSettings.fog ){
			RenderSettings.fogColor = fogColor;
		}
		foreach(HighwaySegment segment in segmentsList){
			segment.Hide();
		}
		
		HighwaySegment retSeg = null;
		if(forceSegmentNamed != string.Empty){
			retSeg = AvailableSegmentForName(forceSegmentNamed);
			retSeg.Show();
		} else {
			List<HighwaySegment> availSegs = new List<HighwaySegment>(segmentsList);
			availSegs.Remove(retSeg);
			availSegs.RemoveAll((HighwaySegment a) => a.type != HighwaySegmentType.Regular);
			retSeg = availSegs[Random.Range(0,availSegs.Count)];
			retSeg.Show();
		}
		
		retSeg.transform.localPosition = initialHighwayPos;
		retSeg.transform.localRotation = initialHighwayRot;
		
		Debug.Log("current seg " + retSeg.transform.name);
		
		// The visible list restarts with just this segment, which SpawnSegment then builds onto.
		visibleSegmentsList.Clear();
		visibleSegmentsList.Add( retSeg );
	}
	
	/// <summary>
	/// Picks at random among the hidden pool copies with this exact name; with four copies per kind
	/// there are up to four candidates, and it logs and returns null when none is hidden.
	/// </summary>
	HighwaySegment AvailableSegmentForName( string name ){
		List<HighwaySegment> availSegs = new List<HighwaySegment>();
		foreach(HighwaySegment seg in segmentsList){
			if(seg.name == name){ availSegs.Add( seg ); }
		}
		availSegs.RemoveAll((HighwaySegment a) => a.Visible);
		
		if(availSegs.Count >= 1){
			return availSegs[Random.Range(0,availSegs.Count)];
		} else {
			Debug.Log("didn't find segment named: " + name);
		}
		return null;
	}
	
	public HighwaySegment SpawnSegment( string forceSegmentNamed = "" ){
		//Remove all old highway segments except for the last 3 seen
		while(visibleSegmentsList.Count >= 3){
			HighwaySegment seg = visibleSegmentsList[0];
			seg.Hide();
			visibleSegmentsList.RemoveAt(0);
		}
		
		//Select a new valid random segment
		HighwaySegment toSpawn = null;
		
		if(forceSegmentNamed != string.Empty){
			toSpawn = AvailableSegmentForName(forceSegmentNamed);
		} else {
			List<HighwaySegment> availSegs = new List<HighwaySegment>(segmentsList);
			availSegs.RemoveAll((HighwaySegment a) => a.Visible);
			availSegs.RemoveAll((HighwaySegment a) => a.type != HighwaySegmentType.Regular);
			// Random.Range(0, 2) on ints returns 0 or 1, so a hidden Regular segment is chosen
			// half the time. Otherwise, or when none is hidden, the pick is from all hidden
			// segments of any type, shortcut kinds included.
			if(availSegs.Count > 0 && Random.Range(0, 2) == 1){
				toSpawn = availSegs[Random.Range(0,availSegs.Count)];
			} else {
				List<HighwaySegment> cuttableAvailSegs = new List<HighwaySegment>(segmentsList);
				cuttableAvailSegs.RemoveAll((HighwaySegment a) => a.Visible);
				toSpawn = cuttableAvailSegs[Random.Range(0,cuttableAvailSegs.Count)];
			}
		}
		
		//Positions it at the last valid spawned end
		HighwaySegment lastSeg = visibleSegmentsList[visibleSegmentsList.Count-1];
		toSpawn.transform.position = lastSeg.end.position;
		toSpawn.transform.rotation = lastSeg.end.rotation;
		
		toSpawn.Show();
		
		visibleSegmentsList.Add( toSpawn );
		return toSpawn;
	}
	
	public void RemoveColliders(){
		foreach(HighwaySegment seg in segmentsList){
			// Collider objects under the "Colliders" child are destroyed first, then any other
			// collider objects in the segment; passing true includes inactive objects.
			Collider[] allColliders = seg.transform.Find("Colliders").GetComponentsInChildren<Collider>(true);
			foreach(Collider collider in allColliders){
				Destroy(collider.gameObject);
			}
			Collider[] coll = seg.GetComponentsInChildren<Collider>(true);
			foreach(Collider c in coll){
				Destroy(c.gameObject);
			}
		}
	}
	
	public void RemoveSigns(){
		foreach(HighwaySegment seg in segmentsList){
			Sign[] signs = seg.gameObject.GetComponentsInChildren<Sign>(true);
			foreach(Sign sign in signs){
				Destroy(sign.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Returns the end marker of the newest visible segment, where the next one will attach.
	/// </summary>
	public Transform EndTransform(){
		if(visibleSegmentsList.Count == 0){ 
			Debug.Log("can't get end, no visible segments");
			return null; 
		}
		return visibleSegmentsList[visibleSegmentsList.Count-1].end;
	}
	
	public float RoadHeight(){
		// Uses the height of the first pooled copy.
		return segmentsList[0].transform.position.y;
	}
	
	public HighwaySegment CurrentSegment(){
		if(visibleSegmentsList.Count == 0){
			Debug.Log("can't get segment, no visible segments");
			return null; 
		}
		return visibleSegmentsList[visibleSegmentsList.Count-1];
	}
	
	public string SegmentNameForInt(int i){
		// The modulo wraps any index onto the name list: with 5 names, i = 7 gives index 2.
		return segmentNamesList[i%segmentNamesList.Count];
	}
	public int SegmentCount{get{return segmentNamesList.Count;}}
	
	void OnDestroy(){
		Destroy(gameObject);
	}
}
