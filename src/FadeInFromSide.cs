using UnityEngine;

public class FadeInFromSide : MonoBehaviour
{
	Vector3 startPos;

	public Vector3 startOffset = Vector3.right;
	public float length=2f;

	float timer=0;

	/// <summary>
	/// Starts fully transparent; the material instance is created here by accessing .material.
	/// </summary>
	void OnEnable()
	{
		startPos = transform.localPosition;
		GetComponent<Renderer>().material.color = new Color(1,1,1,0);
	}

	void OnDisable()
	{
		transform.localPosition = startPos;
	}

	void Update()
	{
		timer += Time.deltaTime;
		// Slides from startOffset beside the original local position to it while the alpha rises to 1.
		transform.localPosition = Vector3x.Berp(startPos + startOffset, startPos, timer/length);
		GetComponent<Renderer>().material.color = new Color(1,1,1, timer/length);

		// Removes only this component, leaving the object in its final place.
		if(timer > length)
			Destroy(this);
	}
}
