/*
 * Wraps a toggle button with a scene-wide lookup and a grow-in animation. Each Show stops any
 * running scale animation, shows the base button, and scales it from a tiny size back up to the
 * scale it had in Start. Hide passes straight through to the base button.
 */
using UnityEngine;
using System.Collections;

public class MuteButtonUI : UIToggleButton {
	
	private static MuteButtonUI s_Instance = null;
	/// <summary>
	/// Returns the enabled instance; when none is registered it searches the scene, and logs and
	/// returns null if it finds nothing.
	/// </summary>
	public static MuteButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MuteButtonUI)) as MuteButtonUI;
				if (s_Instance == null) Debug.Log("Error: There needs to be exactly one MuteButtonUI in the scene.");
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
		startUpScale = transform.localScale;
	}
	
	public override void Show () {
	
		// The string form of StopCoroutine only stops coroutines that were started by name, which
		// is how BerpIn is started below.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show ();
		StartCoroutine("BerpIn");
	}
	
	//Public Methods
	public override void Hide (bool immediately = true) 
	{
		base.Hide(immediately);
	}
	
	//Private Methods
	IEnumerator BerpIn()
	{
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		while(timer < length)
		{
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startUpScale;
	}
	
	IEnumerator BerpOut()
	{
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		while(timer < length)
		{
			transform.localScale = Vector3.Lerp(startUpScale, targetScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = startUpScale;
		base.Hide(true);
	}
	
}
