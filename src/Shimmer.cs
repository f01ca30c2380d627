/*
 * Plays a short shimmer by stepping the material's texture offset through frames 1 to 8, one every
 * 0.03 seconds, then back to frame 0. The shimmer repeats every interval seconds while the
 * renderer is enabled.
 */
using UnityEngine;
using System.Collections;

public class Shimmer : MonoBehaviour
{
	public float initialDelay = 0.5f;
	public float interval = 6.0f;
	
	private int frame;
	private float timer;
	
	private Renderer rend;
	
	void Awake()
	{
		rend = GetComponent<Renderer>();	
	}
	
	// Use this for initialization
	void Start () {
		
		frame = 0;
		UpdateTextureOffsets();
		
		// Starting at interval − initialDelay makes the first shimmer come after about
		// initialDelay. With the defaults, 5.5 must pass 6, so it comes after about 0.5 seconds.
		timer = interval - initialDelay;
	}
	
	// Update is called once per frame
	void Update () {
		
		// While the renderer is off, the timer does not advance.
		if(!rend.enabled){ return; }
		
		timer += Time.deltaTime;
		if(timer > interval)
		{
			StartCoroutine(ShimmerHelper());
			timer = 0.0f;
		}
	}
		
	public IEnumerator ShimmerHelper()
	{
		while(frame < 8)
		{
			frame++;
			UpdateTextureOffsets();
			yield return new WaitForSeconds(0.03f);
		}
		frame = 0;
		UpdateTextureOffsets();
	}
	
	private void UpdateTextureOffsets()
	{
		float offsetX = 0.0f;
		float offsetY = 0.0f;
		// Offsets step in thirds, left to right and then from the top row to the bottom row, from
		// (0, 0.666666) at frame 0 to (0.666666, 0) at frame 8.
		switch(frame)
		{
			case 0: offsetX = 0.0f;		offsetY = 0.666666f;	break;
			
			case 1: offsetX = 0.333333f;	offsetY = 0.666666f;	break;
		
			case 2: offsetX = 0.666666f;	offsetY = 0.666666f;	break;
		
			case 3: offsetX = 0.0f;		offsetY = 0.333333f;	break;
		
			case 4: offsetX = 0.333333f;	offsetY = 0.333333f;	break;
		
			case 5: offsetX = 0.666666f;	offsetY = 0.333333f;	break;
		
			case 6: offsetX = 0.0f;		offsetY = 0.0f;			break;
		
			case 7: offsetX = 0.333333f;	offsetY = 0.0f;			break;
		
			case 8: offsetX = 0.666666f;	offsetY = 0.0f;			break;
		}
		rend.material.mainTextureOffset = new Vector2(offsetX, offsetY);
	}
}
