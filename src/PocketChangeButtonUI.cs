/*
 * Scene-wide button that starts hidden, with Start turning off every renderer under it. Show
 * enables input and replays a half-second grow from tiny to the starting scale, and Hide always
 * hides immediately and turns the renderers off again. The input overrides only forward to the
 * base button.
 */
using UnityEngine;
using System.Collections;

//Portal Button UI
public class PocketChangeButtonUI : UIButton {

	private static PocketChangeButtonUI s_Instance = null;
	public static PocketChangeButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(PocketChangeButtonUI)) as PocketChangeButtonUI;
				if (s_Instance == null) Debug.Log("Error: There needs to be exactly one PocketChangeButtonUI in the scene.");
			}
			return s_Instance;
		}
	}
	void OnDisable()
	{
		s_Instance = null;		
	}
	void OnEnable()
	{
		s_Instance = this;		
	}
	
	private Vector3 startUpScale;
	void Start () {
		// GetComponentsInChildren includes this object's own renderer, so the button itself is
		// hidden too.
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in rends)
		{
			rend.enabled = false;
		}
		
		startUpScale = transform.localScale;
	}
	
	void PocketChangeButtonPressed()
	{
	}
	
	public override void Show () {
		
		SetAcceptsInput(true);
		
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show ();
		StartCoroutine("BerpIn");
	}
	
	//Public Methods
	public override void Hide (bool immediately) 
	{
		// The immediately argument is ignored, so hiding is always immediate.
		base.Hide(true);
		
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in rends)
		{
			rend.enabled = false;
		}
	}
		
	public override void InputDown()
	{
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{	
		base.InputUp(finished);
	}
	
	public override void SetAcceptsInput(bool accept)
	{
		base.SetAcceptsInput (accept);
	}
	
	
	//Private Methods
	IEnumerator BerpIn()
	{
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		while(timer < length)
		{
			// timer / length runs from 0 toward 1, and the scale is set to startUpScale after the
			// loop because the last step stops short of 1.
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startUpScale;
	}	
}
