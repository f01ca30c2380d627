/*
 * Scales and toggles the renderers of this object's direct children. DoubleSize and OriginalSize
 * match each child to its scale saved in Awake by iteration position, so the children must stay
 * the same after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class RearLights : MonoBehaviour {

    List<Vector3> rearLightStartScale;

    List<Renderer> renderers;

    void Awake () {
        rearLightStartScale = new List<Vector3>();
        renderers = new List<Renderer>();
        foreach (Transform child in transform) {
            rearLightStartScale.Add(child.transform.localScale);
            renderers.Add(child.GetComponent<Renderer>());
        }
    }
    
    public void DoubleSize() {
        int index = 0;
        foreach (Transform child in transform) {
            child.localScale = 2 * rearLightStartScale[index];
            index++;
        }
    }
    
    public void OriginalSize() {
        int index = 0;
        foreach (Transform child in transform) {
            child.localScale = rearLightStartScale[index];
            index++;
        }
    }
	
	public void Show() {
		foreach(Renderer r in renderers) {
			r.enabled = true;
		}
	}
	
	public void Hide() {
		foreach(Renderer r in renderers) {
			r.enabled = false;
		}
	}
}
