/*
 * Plays a tutorial animation on the first run of a session in single-player. The renderer stays
 * hidden for a frame and afterSeconds more, then the named animation plays, and the object
 * destroys itself when the animation ends. Multiplayer, an empty animation name or a later run
 * destroys it instead.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	public float afterSeconds;
	public string playAnimation = "";
	public Material iPhoneMaterial;
	public Material webMaterial;
	public Material desktopMaterial;
	public Renderer baseRenderer;

	// Use this for initialization
	IEnumerator Start () {
		if (webMaterial != null) {
			baseRenderer.material = iPhoneMaterial;
		}

		baseRenderer.enabled = false;
		
		yield return null;
		
		if(SingletonScript<GameManager>.i.MultiplayerGame || playAnimation == "" || !SingletonScript<GameManager>.i.FirstRunOfSession){
			Destroy(gameObject);
		}
		
		yield return new WaitForSeconds( afterSeconds );
		
		baseRenderer.enabled = true;

		GetComponent<Animation>().Play(playAnimation);
		
		while(GetComponent<Animation>().isPlaying){
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
