/*
 * Drives one score display: a background, a ring of text that spins constantly and pulses on each
 * new score, and a number that shrinks as it gains digits. Show and Hide slide the whole object
 * along x with a 0.9 second animation. The slide is measured from wherever the object is when the
 * animation starts.
 */
using UnityEngine;
using System.Collections;

public class ScoreUI : MonoBehaviour
{
	public GameObject background;
	public Transform spinningText;	
	public TextMesh scoreText;
	
	public Color singleplayerColor;
	public Color multiplayerMainColor;
	public Color multiplayerAltColor;
	public Texture2D[] multiplayerTexs;
	
	private float startScale;
	private Vector3 textScale;
	
	Renderer backgroundRend;
	Renderer spinningTextRend;
	
	void Awake()
	{
		backgroundRend = background.GetComponent<Renderer>();
		spinningTextRend = spinningText.GetComponent<Renderer>();	
	}
	
	/// <summary>
	/// textScale is read only after three frames, and SetScore scales relative to it, so a call
	/// before then works from a zero base.
	/// </summary>
	IEnumerator Start () {
		
		startScale = spinningText.localScale.x;
		yield return null;
		yield return null;
		yield return null;
		textScale = scoreText.transform.localScale;
	}
	
	public void SetColor(Color col)
	{
		backgroundRend.material.SetColor("_Color", col);
	}
	
	void Update () {
		
		// The ring turns 10 degrees per second about z, counted from the level's start time, so
		// every instance shows the same angle.
		spinningText.rotation = Quaternion.Euler(0.0f, 180.0f, Time.timeSinceLevelLoad * 10.0f);
	}
	
	public void SetScore(int score)
	{
		// Scores of 1000 and up draw at half size, and 10 to 999 draw at three quarters on x and
		// y. Scores under 10 keep whatever scale was last set.
		if(score >= 1000)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.5f, textScale.y * 0.5f, textScale.z * 0.5f);
		}
		else if(score >= 100)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.75f);
		}
		else if(score >= 10)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.85f);
		}
		
		scoreText.text = score.ToString();
		StartCoroutine(BerpHelper());
	}	
	
	public void SetMPTexture(int index)
	{
		// index must be within the bounds of multiplayerTexs.
		spinningTextRend.material.mainTexture = multiplayerTexs[index];
	}
	
	public void Reset()
	{
		scoreText.text = "0";	
	}
	
	IEnumerator BerpHelper()
	{
		float timer = 0.0f;
		float length = 0.5f;
		while(timer < length)
		{
			// The pulse runs from 1.5 to 1 times the ring's original scale over half a second.
			float scale = Mathfx.Berp(1.5f, 1.0f, timer / length);
			spinningText.localScale = Vector3.one * scale * startScale;
			timer += Time.deltaTime;
			yield return null;
		}
		spinningText.localScale = Vector3.one * startScale;
	}
	
	IEnumerator Animate(float inOffset, float outOffset)
	{
		float timer = 0.0f;
		float length = 0.9f;
		Vector3 startPos = transform.position;
		while(timer < length)
		{
			transform.position = new Vector3(Mathfx.Berp(startPos.x + inOffset, startPos.x + outOffset, timer / length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = new Vector3(startPos.x + outOffset, startPos.y, startPos.z);
	}
	
	public void Show(float offset)
	{
		StartCoroutine(Animate(offset, 0.0f));
		background.SetActive(true);
		spinningText.gameObject.SetActive(true);
		scoreText.gameObject.SetActive(true);
	}
	
	public void ShowRing()
	{
		spinningText.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Sliding out leaves the objects active; only the immediate path deactivates them.
	/// </summary>
	public void Hide(bool hideImmediately, float offset)
	{
		if(!hideImmediately)
		{
			StartCoroutine(Animate(0.0f, offset));
		}
		else
		{
			background.SetActive(false);		
			spinningText.gameObject.SetActive(false);
			scoreText.gameObject.SetActive(false);
		}
	}
	
	public void HideRing()
	{
		spinningText.gameObject.SetActive(false);
	}
}
