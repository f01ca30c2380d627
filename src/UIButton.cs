/*
 * Implements a tappable button with a coroutine that raycasts the pointer through the UICamera
 * against the button's own layer. A press that starts on this object and stays on it calls
 * InputDown. Sliding off or releasing calls InputUp, and a release while still pressed sends
 * messageName to target and plays the crumb. The textures and colors arrays hold the up, down and
 * disabled looks at indices 0, 1 and 2. Show starts input, Hide stops it, and AcceptsInput
 * restarts or stops it while the button is visible.
 */
using UnityEngine;
using System.Collections;

public class UIButton : MonoBehaviour
{
	public Texture2D[] textures;
	public Color[] colors;
	public GameObject target;
	public string messageName;
	public AudioCrumb buttonCrumb;
    
	/// <summary>
	/// This is true between InputDown and InputUp, and it decides whether a release counts as a
	/// full click.
	/// </summary>
	private bool clicking;
	
	new private Renderer renderer;
	private bool visible;
	private bool acceptsInput = true;
	public bool AcceptsInput
	{
		get
		{
			return acceptsInput;
		}
		set
		{
			acceptsInput = value;
			// While the button is hidden no input coroutine runs, so only the flag changes; Show
			// later reads it to decide whether to start input.
			if(visible)
			{
				if(value)
				{
					// Stopping first keeps two HandleInput loops from running when true is set
					// twice. StopAllCoroutines also ends any other coroutine on this component.
					StopAllCoroutines();
					StartCoroutine("HandleInput");
				}
				else if(!value)
					StopAllCoroutines();
			}
		}
	}
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	
	void Awake()
	{
		// Buttons start hidden with their colliders off, so nothing responds until Show is called.
		Utilityx.SetVisibility(transform, false);
		Utilityx.SetCollider(transform, false);
		acceptsInput = true;
		visible = false;
		renderer = GetComponent<Renderer>();
	}
	
	IEnumerator HandleInput()
	{
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		GameObject startedOnButton = null;

        // Wait a small moment, touch input is buggy on iOS if you don't.
        yield return new WaitForSeconds(0.2f * Time.timeScale);
		
		while(true)
		{
			// Wait for finger
			while(!Inputx.InputDown())
				yield return null;
			
			// Did you hit this button?
			do
			{
				Ray touchRay = uiCamera.ScreenPointToRay(Inputx.InputPosition());
				// The mask holds only this object's layer. Buttons that share a layer can still
				// hit each other, which is why the hit object is compared below.
				LayerMask layerMask = 1 << gameObject.layer;
				RaycastHit hitDetails;
				if(Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask))
				{
					// The object under the pointer on the first frame of a press owns the whole
					// press. Pressing elsewhere and sliding onto this button never activates it.
					if(Inputx.InputDownStart())
						startedOnButton = hitDetails.transform.gameObject;
					
					if(startedOnButton != null)
					{
						if(hitDetails.transform.gameObject == gameObject && startedOnButton == gameObject) 
							InputDown();
						else if(clicking)
						{
							InputUp(false);
						}
					}
				}
				else if(clicking)
				{
					InputUp(false);
				}
				yield return null;
			}while(Inputx.InputDown() && startedOnButton == gameObject);
			
			// If clicking is still set here, the last check saw the pointer on this button, so the
			// release counts as a full click.
			if(clicking)
				InputUp(true);
					
			startedOnButton = null;
		}
	}
	
	public virtual void InputDown()
	{
		// Index 1 is the pressed look; arrays shorter than two leave the look unchanged.
		if(textures.Length >= 2 && renderer)
			renderer.material.mainTexture = textures[1];
		if(colors.Length >= 2)
			Utilityx.SetColor(transform, colors[1]);
		clicking = true;
	}
	
	public virtual void InputUp(bool finished)
	{
		// Handle revert
		if(textures.Length >= 1 && renderer)
			renderer.material.mainTexture = textures[0];
		if(colors.Length >= 1)
			Utilityx.SetColor(transform, colors[0]);
		clicking = false;
		
		// Handle full click
		if(finished)
		{
			// target and messageName must be set before any full click, and the button itself is
			// the message argument.
			target.SendMessage(messageName, this);
			buttonCrumb.Play();
		}
		
		// This message goes to this object and its children on every release, whether or not it
		// completed a click.
		gameObject.BroadcastMessage("ClickedButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void SetAcceptsInput(bool accept)
    {
        if(textures.Length >= 3 && renderer)
		{
            if(!accept)
                renderer.material.mainTexture = textures[2];
            else
                renderer.material.mainTexture = textures[0];
		}
		if(colors.Length >= 3 && renderer)
		{
			if(!accept)
				Utilityx.SetColor(transform, colors[2]);
			else
				Utilityx.SetColor(transform, colors[0]);
		}
		
		AcceptsInput = accept;
	}
	
	public virtual void Show()
	{
		// Input starts only on the transition from hidden, so repeated Show calls don't stack
		// HandleInput loops.
		if(!visible && acceptsInput)
			StartCoroutine("HandleInput");
			
		Utilityx.SetVisibility(transform, true);
		Utilityx.SetCollider(transform, true);
		visible = true;
		// UIButtonChild and UIButtonSlider components react to this broadcast.
		gameObject.BroadcastMessage("ShowButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Hide(bool immediately = true)
	{
		StopAllCoroutines();
		Utilityx.SetVisibility(transform, false);
        Utilityx.SetCollider(transform, false);
        visible = false;
		gameObject.BroadcastMessage("HideButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public static void Show(string name)
	{
		// GameObject.Find returns only active objects, so an inactive button is logged as not
		// found.
		GameObject button = GameObject.Find(name);
		if(button != null)
		{
			UIButton uiButton = button.GetComponent<UIButton>();
			if(uiButton)
				uiButton.Show();
			else
				Debug.Log("Couldn't find button component on: " + name);
		}
		else
			Debug.Log("Couldn't find button named: " + name);
    }
    
    public static void Hide(string name)
	{
		GameObject button = GameObject.Find(name);
		if(button != null)
		{
			UIButton uiButton = button.GetComponent<UIButton>();
			if(uiButton)
				uiButton.Hide();
			else
				Debug.Log("Couldn't find button component on: " + name);
		}
		else
			Debug.Log("Couldn't find button named: " + name);
	}
    
    public static UIButton Find(string name)
	{
		GameObject button = GameObject.Find(name);
		if(button != null)
			return button.GetComponent<UIButton>();
        else
            return null;
	}
	
	public static void ShowRecursively(Transform trans, bool enabled)
	{
		UIButton button = trans.GetComponent<UIButton>();
		if(button)
		{
			if(enabled)
				button.Show();
			else
				button.Hide();
		}
		
		// Recurses into every descendant, so nested buttons are shown or hidden as well.
		foreach(Transform child in trans) ShowRecursively(child, enabled);
	}
}
