/*
 * Maps short button names to Unity joystick key names and forwards button queries to Input; axis
 * queries pass straight through by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleController : SingletonScript<ConsoleController>
{
	/// <summary>
	/// Only "A" and "B" are filled in, during Awake; any other name logs and reads as not pressed.
	/// </summary>
	Dictionary<string, string> buttonDict;
	
	void Awake()
	{
		// http://wiki.unity3d.com/index.php?title=OSX-Joystick
		buttonDict = new Dictionary<string, string>();
		buttonDict["A"] = "joystick button 16";
		buttonDict["B"] = "joystick button 17";
	}
	
	public bool GetButton(string name)
	{
		if (buttonDict.ContainsKey(name))
			return Input.GetKey(buttonDict[name]);
		Debug.Log("Didn't find XBox Controller Button named: " + name);
		return false;
	}
	
	public bool GetButtonDown(string name)
	{
		if (buttonDict.ContainsKey(name))
			return Input.GetKeyDown(buttonDict[name]);
		Debug.Log("Didn't find XBox Controller Button named: " + name);
		return false;
	}
	
	public bool GetButtonUp(string name)
	{
		if (buttonDict.ContainsKey(name))
			return Input.GetKeyUp(buttonDict[name]);
		Debug.Log("Didn't find XBox Controller Button named: " + name);
		return false;
	}
	
	public float GetAxis(string name)
	{
		 // The name goes straight to Input.GetAxis, so it must be an axis defined in the Input
		 // Manager, or Unity throws.
		 return Input.GetAxis(name);
	}
}
