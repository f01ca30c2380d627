/*
 * World-space popup text. Spawn sets the text, returns the object to its first recorded local
 * position, shows it at originalColor and faces it to the camera. Update then moves it by moveVel
 * each frame. After fadeStart seconds it fades alpha linearly over fadeLength, then destroys the
 * object or hides it for reuse. A timer of -1 means not yet spawned.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
	public Color originalColor;
	Vector3 startPos = Vector3.one;

	public float fadeStart=1f;
	public float fadeLength=1f;

	public bool updateDirection = true;
	public Vector3 moveVel;
	
	public bool autoDestroy=true;

	public UIText textMesh;
	public Renderer gasCapRenderer;

	Vector3 screenPos;
	float timer;
	float fadeLengthRecip;

	Material textMeshMat;
	Renderer textMeshRenderer;
	Color textMeshColor;

	void Awake()
	{
		timer = -1;

		textMeshRenderer = textMesh.GetComponent<Renderer>();
		textMeshMat = textMeshRenderer.material;
		textMeshRenderer.enabled = false;

		textMeshColor = new Color(originalColor.r, originalColor.g, originalColor.b, originalColor.a);

		if(gasCapRenderer) gasCapRenderer.enabled = false;
	}

	// Use this for initialization
	public void Spawn (string text)
	{
		// Vector3.one marks the start position as not yet recorded, so every later Spawn restarts
		// from the position seen on the first one.
		if(startPos == Vector3.one)
			startPos = transform.localPosition;

		// initialize values
		textMesh.Text = text;
		transform.localPosition = startPos;
		textMeshRenderer.enabled = true;
		textMeshMat.color = originalColor;
		if(gasCapRenderer)
		{
			gasCapRenderer.enabled = true;
			gasCapRenderer.material.color = originalColor;
		}
		timer = 0;
		// For example, with fadeStart 1 and fadeLength 1, Update gives alpha 0.5 at timer 1.5 and
		// goes below zero just after timer 2.
		fadeLengthRecip = 1.0f/fadeLength;

		// Aims the object's forward along the camera's forward with the camera's up, keeping the
		// text parallel to the view plane.
		transform.LookAt(transform.position + Camera.main.transform.rotation * -Vector3.back, Camera.main.transform.rotation * Vector3.up);
	}
	
	// Update is called once per frame
	void Update ()
	{ 
		// if we are alive
		if(timer >= 0)
		{
			timer += Time.deltaTime;

			// animate pos
			transform.position += moveVel*Time.deltaTime;
		
			if(timer > fadeStart)
			{
				// animate alpha
				float alpha = 1-(timer-fadeStart)*fadeLengthRecip;
				textMeshColor.a = originalColor.a*alpha;
				textMeshMat.color = textMeshColor;
				if(gasCapRenderer) gasCapRenderer.material.color = textMeshMat.color;

				if(alpha < 0)
				{
					// When kept alive, the timer keeps running, but the renderers stay off until
					// the next Spawn turns them on.
					if(autoDestroy == true)
					{
						Destroy(this.gameObject);
					}
					else
					{
						textMeshRenderer.enabled = false;
						if(gasCapRenderer) gasCapRenderer.enabled = false;
					}
				}
			}
		}
	}
}
