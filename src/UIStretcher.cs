/*
 * Scales X once by 1 - 0.6 * (1.5 - camera aspect), so an aspect of 1.33 gives about 0.9. Other
 * axis values change nothing.
 */
using UnityEngine;

public class UIStretcher : MonoBehaviour
{
	public StretchAxis stretchAxis;
	
	void Awake ()
	{
		Stretch();
		Destroy(this);
	}
	
	void Stretch()
	{
		float goal = 1.5f;
		float current = Camera.main.aspect;
		float diff = goal - current;
		diff *= 0.6f;
		
		if(stretchAxis == StretchAxis.X)
			transform.localScale = new Vector3(transform.localScale.x * (1 - diff), transform.localScale.y, transform.localScale.z);
	}
}
