using UnityEngine;
using System.Collections;

public class SlideIn : MonoBehaviour
{
	public float length = 1;
	public Vector3 startOffset;

	Vector3 startPosition;

	void OnEnable()
	{
		startPosition = transform.localPosition;
		// A SlideIn being replaced is only destroyed at the end of the frame, so its rest position
		// is taken over rather than the spot it has slid to.
		foreach (SlideIn other in GetComponents<SlideIn>())
		{
			if (other != this)
				startPosition = other.startPosition;
		}
	}

	void OnDisable()
	{
		transform.localPosition = startPosition;
	}

	IEnumerator Start()
	{
		float timer = 0;
		// Starts startOffset away from the rest position and settles back onto it.
		while (timer < length)
		{
			transform.localPosition = Vector3x.Berp(startPosition + startOffset, startPosition, timer / length);

			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		// Destroying runs OnDisable, which leaves the object at its rest position.
		Destroy(this);
	}

	public static SlideIn SlideInTransform(Transform trans, float length, Vector3 startOffset)
	{
		if (!trans.gameObject.activeInHierarchy)
			return null;

		SlideIn slideIn = trans.gameObject.ReplaceComponent<SlideIn>();
		slideIn.length = length;
		slideIn.startOffset = startOffset;
		return slideIn;
	}

	/// <summary>
	/// Each active child lasts offset seconds longer than the one before.
	/// </summary>
	public static void SlideInChildren(Transform trans, float length, Vector3 startOffset, float offset)
	{
		int i = 0;
		foreach (Transform child in trans)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;

			SlideIn slideIn = child.gameObject.ReplaceComponent<SlideIn>();
			slideIn.length = length + (i * offset);
			slideIn.startOffset = startOffset;
			i++;
		}
	}
}
