/*
 * Singleton on-screen message banner. Awake caches the text, gas cap and background materials and
 * hides everything until Show is called. Show resets the text position and colors, enables the
 * renderers and starts the timer. Update drifts the text by moveVel. After fadeStart seconds it
 * fades the text, gas cap and background together over fadeLength, and calls Hide once alpha drops
 * below zero.
 */
using UnityEngine;

public class FloatingTextUI : SingletonScript<FloatingTextUI>
{
	public UIText textMesh;
	
	public float fadeStart=1f;
	public float fadeLength=1f;
	
	public Renderer gasCapRenderer;
	public Renderer backgroundRenderer;
	
	public Color originalColor;
	
	public Vector3 moveVel;
	
	Vector3 screenPos;
	Vector3 startPos;

	float timer;
	float fadeLengthRecip;

	bool visible;
	
	Material textMeshMaterial;
	Material gasCapMaterial;
	Material backgroundMaterial;
	
	Renderer textMeshRenderer;
	
	Color textMeshCol;
	Color backgroundColor;
	
	void Awake()
	{
		startPos = textMesh.transform.localPosition;
		textMeshRenderer = textMesh.GetComponent<Renderer>();
		textMeshMaterial = textMeshRenderer.material;
		gasCapMaterial = gasCapRenderer.material;
		backgroundMaterial = backgroundRenderer.material;
		
		textMeshCol = new Color(originalColor.r, originalColor.g, originalColor.b, originalColor.a);
		backgroundColor = new Color(0, 0, 0, 1);
		
		timer = -1;
		Hide();
	}

	public void Show (string text)
	{
		// initialize values
		textMesh.Text = text;
		// The position is reset because Update keeps moving the text while it is visible.
		textMesh.transform.localPosition = startPos;
		textMeshRenderer.enabled = true;
		textMeshMaterial.color = originalColor;
		textMeshCol = originalColor;
		// The gas cap is shown only outside multiplayer, although the fade in Update still updates
		// its material color.
		if(!GameManager.i.MultiplayerGame) 
		{
			gasCapRenderer.enabled = true;
			gasCapMaterial.color = originalColor;
		}
		backgroundRenderer.enabled = true;
		backgroundMaterial.color = Color.black;
		
		// start animations
		timer = 0;
		fadeLengthRecip = 1.0f/fadeLength;
		visible = true;
	}
	
	public void Hide()
	{
		visible = false;

		textMeshRenderer.enabled = false;
		gasCapRenderer.enabled = false;
		backgroundRenderer.enabled = false;
	}

	// Update is called once per frame
	void Update ()
	{ 
		// if we are alive
		if(!visible)
			return;

		timer += Time.deltaTime;
		
		// animate pos
		textMesh.transform.position += moveVel*Time.deltaTime;
		
		// animate alpha
		if(timer > fadeStart)
		{
			float alpha = 1-(timer-fadeStart)*fadeLengthRecip;
			textMeshCol.a = originalColor.a*alpha;
			// The background uses raw alpha rather than scaling it by originalColor.a, so it fades
			// from fully opaque black.
			backgroundColor.a = alpha;
			textMeshMaterial.color = textMeshCol;
			backgroundMaterial.color = backgroundColor;
			gasCapMaterial.color = textMeshCol;
			
			if(alpha < 0)
				Hide();
		}
	}
}
