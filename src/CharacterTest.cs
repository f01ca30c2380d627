/*
 * Seats the rider on the bike at start, then each frame Space flips a wheelie flag sent to both
 * rider and bike animators.
 */
using System;
using UnityEngine;
[Serializable]
public partial class CharacterTest : MonoBehaviour
{
	public virtual  void  Start (){
		rider.transform.position = seatPos.position;
		rider.transform.rotation = seatPos.rotation;
		rider.transform.parent = seatPos;
		// Set after parenting, so this offset is relative to the seat.
		rider.transform.localPosition = new Vector3(0,-3.1f,1.28f);
	}
	
	public virtual  void  Update (){
		if(Input.GetKeyDown (KeyCode.Space)) whellie = !whellie;
		riderAnimator.SetBool("Whellie",whellie);
		bikeAnimator.SetBool("Whellie",whellie);
	}
	
	public virtual  void  Main (){}
}
