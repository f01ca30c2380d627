/*
 * Moves an object once, at play start, to the left, right, top or bottom edge of the camera tagged
 * UICamera, then removes the component. In locked mode the edge is measured in world units from
 * the orthographic size and aspect, and offset is a world-unit inset. Otherwise offset is a
 * percentage of the screen size, converted through ScreenToWorldPoint. Only the axis of the chosen
 * side changes; the other two coordinates stay as they were.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UIAnchor : MonoBehaviour
{
	public AnchorSide anchorSide;
	public bool locked = false;
	public float offset = 0;
	
	void Awake ()
	{
		// In edit mode the component stays in place and does nothing here. Awake runs even on a
		// disabled component, so the enabled test leaves disabled anchors untouched.
		if(Application.isPlaying && enabled)
		{
			if(locked)
				Anchor();
			else
				RelativeAnchor();
			
			Destroy(this);
		}
	}
	
	void Anchor ()
	{
		Camera uiCam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		Vector3 anchorPosition = Vector3.zero;;
		
		if(anchorSide == AnchorSide.ScreenLeft)
		{
			// The half-width of an orthographic view is orthographicSize times aspect, measured
			// from a camera centred on the world origin. With size 5 and aspect 1.5 the left edge
			// is x = -7.5, so offset 1 puts the object at -6.5.
			anchorPosition = new Vector3(uiCam.orthographicSize * uiCam.aspect * -1 + offset, transform.position.y, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenRight)
		{
			anchorPosition = new Vector3(uiCam.orthographicSize * uiCam.aspect * 1 + offset * -1, transform.position.y, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenTop)
		{
			anchorPosition = new Vector3(transform.position.x, uiCam.orthographicSize * 1 + offset * -1, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenBottom)
		{
			anchorPosition = new Vector3(transform.position.x, uiCam.orthographicSize * -1 + offset, transform.position.z);
		}
		    
		// The position is written only when some axis differs by more than 0.001.
		if(Mathf.Abs(transform.position.x - anchorPosition.x) > 0.001f || Mathf.Abs(transform.position.y - anchorPosition.y) > 0.001f || Mathf.Abs(transform.position.z - anchorPosition.z) > 0.001f)
		    transform.position = anchorPosition;
	}
	
	void RelativeAnchor()
	{
		Camera uiCam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		// Offset 10 means ten percent of the screen in from the chosen edge. For example, on a
		// 1000-pixel-wide screen ScreenRight converts pixel x 900 to world space.
		float offsetPercent = offset * 0.01f;
		Vector3 anchorPosition = Vector3.zero;
		
		if(anchorSide == AnchorSide.ScreenLeft)
		{
			anchorPosition = new Vector3(uiCam.ScreenToWorldPoint(new Vector3(offsetPercent * Screen.width, 0, 0)).x, transform.position.y, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenRight)
		{
			Vector3 screenPosition = uiCam.ScreenToWorldPoint(new Vector3(Screen.width - offsetPercent * Screen.width,0,0));
			anchorPosition = new Vector3(screenPosition.x, transform.position.y, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenTop)
		{
			Vector3 screenPosition = uiCam.ScreenToWorldPoint(new Vector3(0, Screen.height - offsetPercent * Screen.height, 0));
			anchorPosition = new Vector3(transform.position.x, screenPosition.y, transform.position.z);
		}
		else if(anchorSide == AnchorSide.ScreenBottom)
		{
			Vector3 screenPosition = uiCam.ScreenToWorldPoint(new Vector3(0, offsetPercent * Screen.height, 0));
			anchorPosition = new Vector3(transform.position.x, screenPosition.y, transform.position.z);
		}
		
		if(transform.position != anchorPosition)
			transform.position = anchorPosition;
	}
}
