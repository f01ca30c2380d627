/*
 * Fields of CharacterTest; Workshop sets all but whellie, which stays false.
 */
using UnityEngine;
public partial class CharacterTest
{
	public GameObject rider;
	public Transform seatPos;
	public bool whellie;
	public Animator riderAnimator;
	public Animator bikeAnimator;
}
