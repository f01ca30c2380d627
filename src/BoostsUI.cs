/*
 * Mirrors the boost manager's boost count and tank fill on a HUD meter. Awake caches the starting
 * count, scale, position and bar material, then hides the meter. Update polls the manager each
 * frame and rewrites the text or the bar's alpha-texture offset only when a value has changed.
 * Show and Hide slide the meter along x from its Awake position, and ScaleUp and ScaleDown enlarge
 * and shrink it. A fill event from the manager makes the tank jitter briefly, and the scaledUp
 * flag is shared by the scale and jitter coroutines so that a later ScaleUp overrides a running
 * shrink or jitter timeout.
 */
using UnityEngine;
using System.Collections;

public class BoostsUI : SingletonScript<BoostsUI> {
	public UIText boostText;
	public GameObject boostBar;
	public GameObject straps;
	public GameObject background;
	public GameObject tank;
	
	float size;
	int boosts;
	bool visible;
	Vector3 startScale;
	Vector3 homePosition;
	Jitter tankJitter;
	
	private Material boostBarMat;
	
	private bool scaledUp;
	
	void OnEnable()
	{
		BoostManager.fillBoostEvent+=fillBoostEvent;
	}
	
	// Unsubscribe when this object is disabled.
	void OnDisable()
	{
		BoostManager.fillBoostEvent-=fillBoostEvent;
	}

	// Use this for initialization
	void Awake () {
		boosts = SingletonScript<BoostManager>.i.Boosts;
		
		startScale = transform.localScale;
		homePosition = transform.position;
		tankJitter = tank.GetComponent<Jitter>();
		
		size = SingletonScript<BoostManager>.i.CurrentBoostTankAmount;
		
		boostBarMat = boostBar.GetComponent<Renderer>().material;
		// The tank amount maps linearly onto the alpha-texture offset: 0 gives 0.42, 1 gives
		// -0.28, and 0.5 gives 0.07; Mathf.Lerp clamps amounts outside 0..1.
		boostBarMat.SetTextureOffset("_AlphaTex", new Vector2( Mathf.Lerp(0.42f, -0.28f, size), 0 ));
		
		// Hidden at once, without the slide, so the meter starts invisible until Show is called.
		Hide(true);
	}
	
	// Update is called once per frame
	void Update () {
		if( boosts != SingletonScript<BoostManager>.i.Boosts ){
			boosts = SingletonScript<BoostManager>.i.Boosts;
			boostText.Text = SingletonScript<BoostManager>.i.Boosts.ToString("n0");
		}
		
		if( size != SingletonScript<BoostManager>.i.CurrentBoostTankAmount ){
			size = SingletonScript<BoostManager>.i.CurrentBoostTankAmount;
			
			boostBarMat.SetTextureOffset("_AlphaTex", new Vector2( Mathf.Lerp(0.42f, -0.28f, size), 0 ));
		}
	}

	
	IEnumerator Animate( float inOffset, float outOffset ){
		float timer = 0;
		float length = 1;
		Vector3 startPos = homePosition;
		
		while( timer < length ){
			// timer / length runs from 0 to just under 1; with Show's offsets (2, 0) the meter
			// starts 2 units right of its Awake position and is moved back to it through
			// Mathfx.Berp.
			transform.position = new Vector3( Mathfx.Berp( startPos.x + inOffset, startPos.x + outOffset, timer / length), startPos.y, startPos.z);  
			timer += Time.deltaTime;
			yield return null;
		}
		// The loop ends before the progress reaches 1, so the last position is set exactly here.
		transform.position = new Vector3( startPos.x + outOffset, startPos.y, startPos.z);
	}
	
	public void Show(){
		StartCoroutine ( Animate(2.0f, 0) );
		
		Utilityx.SetVisibility(transform, true);
		
		visible = true;
		
		boostText.Text = boosts.ToString("n0");
	}
	
	public void Hide( bool hideImmediately ){
		if(!hideImmediately){
			StartCoroutine ( Animate(0, 2.0f) );	
		}else{
			// Only the immediate path turns visibility off; the animated path moves the meter 2
			// units along x and leaves it visible.
			Utilityx.SetVisibility(transform, false);
		}
		
		visible = false;
	}
	
	public void ScaleUp(){
		transform.localScale = new Vector3(startScale.x * 1.2f, startScale.y * 1.2f, startScale.z);	
		scaledUp = true;
		tankJitter.enabled = true;
	}
		
	public void ScaleDown(){
		StartCoroutine("ScaleDownHelper");
	}
	
	IEnumerator ScaleDownHelper(){
		float timer = 0;
		float length =  0.2f;
		// Clearing scaledUp first lets a ScaleUp during the 0.2 s shrink set it again, which ends
		// this loop on the next frame and keeps the enlarged scale.
		scaledUp = false;
		tankJitter.enabled = false;
		
		while( timer < length ){
			if(scaledUp)
				yield break;
			float scale = Mathfx.Berp( 1.2f, 1.0f, timer / length );
			transform.localScale = new Vector3( startScale.x * scale, startScale.y * scale, startScale.z );
			timer += Time.deltaTime;
			yield return null;
		}
		
		if(!scaledUp){
			transform.localScale = startScale;
			tankJitter.enabled = false;
		}
	}
	
	public void QuickJitter(){
		StartCoroutine("QuickJitterHelper");
	}
	
	IEnumerator QuickJitterHelper(){
		// Turns the jitter off after 0.4 seconds, unless ScaleUp still holds the meter enlarged.
		tankJitter.enabled = true;
		yield return new WaitForSeconds(0.4f);
		tankJitter.enabled = scaledUp;
	}
	
	void fillBoostEvent( float tankFull ){
		// The tank amount passed in is ignored; each fill event only starts QuickJitter.
		QuickJitter();
	}
}
