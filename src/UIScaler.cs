/*
 * Scales the object once by 1 - (1.5 - camera aspect), so an aspect of 1.33 gives 0.83.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
	void Awake()
	{
		float goal = 1.5f;
		float current = Camera.main.aspect;
		float diff = goal - current;
		transform.localScale = transform.localScale * (1 - diff);
		Destroy(this);
	}
}
