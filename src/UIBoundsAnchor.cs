/*
 * At play start, places the object at a percentage along the X or Y extent of another renderer's
 * world bounds, then removes the component. In edit mode it stays inert.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UIBoundsAnchor : MonoBehaviour
{
	public Renderer anchorRenderer;
	public AnchorAxis anchorAxis;
	public float percentage;
	
	void Awake ()
	{
		if(Application.isPlaying)
		{
			Anchor();
			Destroy(this);
		}
	}
	
	void Anchor ()
	{
		float targetPercent = percentage * 0.01f;
		Vector3 newPosition = Vector3.zero;
		
		Bounds anchorBounds = anchorRenderer.bounds;
		
		if(anchorAxis == AnchorAxis.X)
		{
			// Percentage 0 gives the bounds minimum and 100 gives the maximum. For example, min 2,
			// max 6 and 25 give x = 3. Mathf.Lerp clamps, so values outside 0 to 100 stop at the
			// edges.
			float newX = Mathf.Lerp(anchorBounds.min.x, anchorBounds.max.x, targetPercent);
			newPosition = new Vector3(newX, transform.position.y, transform.position.z);
		}
		else if(anchorAxis == AnchorAxis.Y)
		{
			float newY = Mathf.Lerp(anchorBounds.min.y, anchorBounds.max.y, targetPercent);
			newPosition = new Vector3(transform.position.x, newY, transform.position.z);
		}
		
		if(transform.position != newPosition)
			transform.position = newPosition;
	}
}
