/*
 * Extends UIButton so that each full click flips between textureAlt and textures[0]. Releases that
 * aren't full clicks change nothing.
 */
using UnityEngine;

public class UIToggleButton : UIButton
{
	public Texture2D textureAlt;
	private bool toggled;
	
	public override void InputDown()
	{
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{
		base.InputUp(finished);
		if(!finished) return;
		
		Toggle();
	}
	
	public void Toggle()
	{
		toggled = !toggled;
		if(toggled)
			GetComponent<Renderer>().material.mainTexture = textureAlt;
		else
			GetComponent<Renderer>().material.mainTexture = textures[0];
	}
}
