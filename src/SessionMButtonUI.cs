/*
 * Scene-wide button that hides itself immediately in Start and stays hidden. Show does nothing,
 * Hide always hides at once, and the input overrides only forward to the base button. The count
 * text is cleared in Awake.
 */
using UnityEngine;
using System.Collections;

//Portal Button UI
public class SessionMButtonUI : UIButton {

	public TextMesh achievemntCountText;
	public Renderer notificationRenderer;
	
	private static SessionMButtonUI s_Instance = null;
	/// <summary>
	/// Returns the enabled instance, falling back to a scene search that logs when none exists.
	/// </summary>
	public static SessionMButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(SessionMButtonUI)) as SessionMButtonUI;
				if (s_Instance == null) Debug.Log("Error: There needs to be exactly one SessionMButtonUI in the scene.");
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
	
	void Awake()
	{
		achievemntCountText.text = string.Empty;
	}
	
	private Vector3 startUpScale;
	void Start () {
		
		Hide(true);
		startUpScale = transform.localScale;
	}
	
	public override void Show () 
	{
	}
	
	//Public Methods
	public override void Hide (bool immediately) 
	{
		base.Hide(true);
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
	
	public void SetUnclaimedAchievementCount()
	{
	}
	
	public void PortalButtonPressed()
	{

	}
	

	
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
}
