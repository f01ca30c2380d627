/*
 * Groups a screen's renderers and buttons so they are shown or hidden together, and every screen
 * starts hidden from Awake. Show and Hide send ShowScreen or HideScreen to components on the same
 * object and track visibility. Subclasses can override the virtual hooks.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	private bool visible;
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	
	public virtual void OnEnable(){}
	public virtual void OnDisable(){}
	
	public virtual void Awake()
	{
		Hide();
	}
	
	public virtual void Show()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		
		foreach(var r in renderers)
			r.enabled = true;
		
		foreach(var b in buttons)
			b.Show();

		// Unlike BroadcastMessage, SendMessage reaches only this object and not its children.
		gameObject.SendMessage("ShowScreen", SendMessageOptions.DontRequireReceiver);
		visible = true;
	}
	
	public virtual void Hide()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		
		foreach(var r in renderers)
			r.enabled = false;
		
		foreach(var b in buttons)
			b.Hide();

		gameObject.SendMessage("HideScreen", SendMessageOptions.DontRequireReceiver);
		visible = false;
	}
    
    public static UIScreen Find(string name)
    {
        GameObject screenGo = GameObject.Find(name);
        if(screenGo != null)
        {
            // This returns null when the object has no UIScreen, but only the not-found case is
            // logged.
            UIScreen screen = screenGo.GetComponent<UIScreen>();
            return screen;
        }
        else
            Debug.Log("Couldn't find screen named: " + name);
        
        return null;
    }
}
