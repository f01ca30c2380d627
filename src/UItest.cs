/*
 * Each frame, shows or hides two objects to match two toggles; an on MK3 toggle also forces the
 * MK2 toggle on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public partial class UItest : MonoBehaviour
{
	public virtual  void  Start (){
		
	}
	
	public virtual  void  Update (){
		if(toggleMK2.isOn) objMK2.SetActive(true);
		if(!toggleMK2.isOn) objMK2.SetActive(false);
		
		if(toggleMK3.isOn) 
		{
			// MK2's object turns on next frame, since its check already ran above.
			toggleMK2.isOn = true;
			objMK3.SetActive(true);
		}
		if(!toggleMK3.isOn) objMK3.SetActive(false);
	}
	
	public virtual  void  Main (){}
}
