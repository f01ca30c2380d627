/*
 * Makes a text label tappable for editing. A coroutine raycasts each new press through
 * RaycastCamera against the label's layer, and a hit on this object opens the touch-screen
 * keyboard. While the keyboard is open the label mirrors its text, cut to 15 characters, and when
 * it closes the final text is sent as messageName to target. Show and Hide start and stop input
 * and toggle the renderers and collider.
 */
using UnityEngine;
using System.Collections;

public class UIEditableText : MonoBehaviour
{
	public GameObject target;
	public string messageName;
	
	private bool inputtingText;
	private UIText textMesh;
	private bool editable = true;
	public bool Editable
	{
		get
		{
			return editable;
		}
		set
		{
			editable = value;
			if(editable)
				StartCoroutine("HandleInput");
			else
				StopAllCoroutines();
		}
	}
	private Camera raycastCamera;
	public Camera RaycastCamera
	{
		get
		{
			return raycastCamera;
		}
		set
		{
			raycastCamera = value;
		}
	}
	
	void Awake()
	{
		raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		textMesh = GetComponent<UIText>();
	}
	
	IEnumerator HandleInput()
	{
		// WaitForSeconds uses scaled time, so this delay stretches or stalls with timeScale.
		yield return new WaitForSeconds(0.3f);
		while(true)
		{
			// Wait for finger
			while(!Inputx.InputDown() || !editable)
				yield return null;
				
			// Did you hit this button?
			if(Inputx.InputDown())
			{
				Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
	            LayerMask layerMask = 1 << gameObject.layer;
				RaycastHit hitDetails;
				if(Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask))
				{
					if(hitDetails.transform.gameObject == gameObject) 
						InputUp(true);
				}
				
				yield return null;
			}
			
			// Wait for them to take their finger
			while(Inputx.InputDown())
				yield return null;
		}
	}
	
	public virtual void Show()
	{
		StartCoroutine("HandleInput");
		Utilityx.SetVisibility(transform, true);
		GetComponent<Collider>().enabled = true;
	}
	
	public virtual void Hide()
	{
		StopCoroutine("HandleInput");
		Utilityx.SetVisibility(transform, false);
		GetComponent<Collider>().enabled = false;
	}
	
	void InputUp(bool finished)
	{
		// The flag keeps a second keyboard from opening while one is active.
		if(!inputtingText)
  			StartCoroutine(InputTextHelper());
	}
	
	IEnumerator InputTextHelper()
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(textMesh.Text, TouchScreenKeyboardType.ASCIICapable);
		inputtingText = true;
		while(keyboard.active)
		{
			// Typing 20 characters shows only the first 15. That cut text is also what gets sent
			// when the keyboard closes.
			if(keyboard.text.Length <= 15)
				textMesh.Text = keyboard.text;
			else
				textMesh.Text = keyboard.text.Substring(0, 15);
			yield return new WaitForSeconds(0.05f);
		}
		
		if(target != null)
		  	target.SendMessage(messageName, textMesh.Text);
		  	
		inputtingText = false;	
	}
}
