/*
 * Mirrors a button's visibility on this object's renderer through the ShowButton and HideButton
 * broadcasts.
 */
using UnityEngine;

public class UIButtonChild : MonoBehaviour
{
	void ShowButton()
	{
		GetComponent<Renderer>().enabled = true;
	}
	
	void HideButton()
	{
		GetComponent<Renderer>().enabled = false;
	}
}
