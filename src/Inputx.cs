using UnityEngine;

/// <summary>
/// One input for touch and mouse: the first finger, else the left mouse button.
/// </summary>
public class Inputx
{
	public static bool InputDown()
	{
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}

	/// <summary>
	/// True only on the frame the finger or button goes down.
	/// </summary>
	public static bool InputDownStart()
	{
		return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0);
	}

	public static Vector3 InputPosition()
	{
		if(Input.touchCount > 0)
			return Input.GetTouch(0).position;
		return Input.mousePosition;
	}
}
