/*
 * Drives a speedometer from the player's visible speed. On each physics step the shown value eases
 * toward that speed, the text and needle follow it, and the text turns red above 85% of the
 * maximum speed. Show and Hide slide the gauge along x from its Awake position.
 */
using UnityEngine;
using System.Collections;

public class Speedometer : MonoBehaviour {
	public GameObject background;
	public Transform needleTransform;
	public TextMesh speedText;
	
	private float speed = 55.0f;
	private float displaySpeed = 55.0f;
	
	private bool redText;
	private Material speedTextMat;
	private Vector3 homePosition;
	
	void Awake(){
		speedTextMat = speedText.GetComponent<Renderer>().material;		
		homePosition = transform.position;
	}

	void FixedUpdate () {
		Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
		
		// With no player the last speed is kept, and the display keeps easing toward it.
		if(player){
			speed = player.VisibleSpeed();
			
			// The colour test uses the raw Speed, not VisibleSpeed, and redText limits colour
			// writes to the step where the state changes.
			if(player.Speed > Motorcycle.MaxSpeed * 0.85f){
				if(!redText){
					speedTextMat.color = new Color(1, 0.1f, 0.1f, 1);
					redText = true;
				}				
			}else if(redText){
				speedTextMat.color = new Color(1, 1, 1, 1);	
				redText = false;
			}
		}
		
		// The display moves 80 per second; for example, with a 0.02 s step it goes from 55 toward
		// 100 by 1.6 per step.
		displaySpeed = Mathf.MoveTowards(displaySpeed, speed, Time.deltaTime * 80.0f);
		
		// The cast truncates, so 99.9 shows "99", and the text is assigned only when it differs.
		if(((int)displaySpeed).ToString() != speedText.text) speedText.text = ((int)displaySpeed).ToString();
		
		// Speeds 22 to 170 map, clamped, to needle angles -120 to 140; for example, 96 gives
		// fraction 0.5 and 10 degrees, which is applied negated.
		float speedFraction = Mathf.InverseLerp(22, 170, displaySpeed);
		float rotation = Mathf.Lerp(-120, 140, speedFraction);

		// At fraction 0 both bounds passed to Mathfx.PingPong are 0; at fraction 1 they are -3 and
		// 3, with time scaled by 15.
		needleTransform.localRotation = Quaternion.Euler(0, 0, -rotation + Mathfx.PingPong(Mathf.Lerp(0, -3, speedFraction), Mathf.Lerp(0, 3, speedFraction), Time.timeSinceLevelLoad * Mathf.Lerp(0, 15, speedFraction)));
	}
	
	/// <summary>
	/// Slides along x from inOffset to outOffset over one second, relative to the position at
	/// Awake, and ends exactly on outOffset.
	/// </summary>
	IEnumerator Animate( float inOffset, float outOffset ){
		float timer = 0;
		float length = 1;
		Vector3 startPos = homePosition;
		
		while( timer < length ){
			transform.position = new Vector3( Mathfx.Berp( startPos.x + inOffset, startPos.x + outOffset, timer / length), startPos.y, startPos.z);  
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = new Vector3( startPos.x + outOffset, startPos.y, startPos.z);
	}
	
	public void Show(){
		StartCoroutine ( Animate(2.0f, 0) );
		
		background.SetActive(true);
		needleTransform.gameObject.SetActive(true);
		speedText.gameObject.SetActive(true);
	}
	
	public void Hide( bool hideImmediately ){
		if(!hideImmediately){
			// The animated hide keeps the parts active and only moves the gauge 2 units along x.
			StartCoroutine ( Animate(0, 2.0f) );
		}else{
			background.SetActive(false);
			needleTransform.gameObject.SetActive(false);
			speedText.gameObject.SetActive(false);
		}
	}
}
