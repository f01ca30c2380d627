/*
 * Drives the motorcycle's Animator from a Motorcycle component found on this object or above it.
 * Each LateUpdate copies its braking and accelerating flags into bool parameters, and trick calls
 * set a named bool for one second while marking the Motorcycle as doing a trick. Start must run
 * first, since every other method uses the components it finds.
 */
using UnityEngine;
using System.Collections;

public class MotorcycleAnimator : MonoBehaviour {

	private float layerTimer;
	private Animator animator;

	private Motorcycle motorcycle;

	void Start () {
		motorcycle = Utilityx.GetComponentUpwardsFrom <Motorcycle>(gameObject);
		animator = GetComponent <Animator>();
		SetLeanRotation(0);
	}

	/// <summary>
	/// LateUpdate runs after every Update, so these parameters reflect flags set earlier in the
	/// same frame.
	/// </summary>
	void LateUpdate () {
		animator.SetBool("Braking", motorcycle.isBraking);
		animator.SetBool("Accelerating", motorcycle.isAccelerating);
	}

	public void Taunt(string trickName)
	{
		// Started by name so StopCoroutine("TrickHelper") can end it.
		StartCoroutine("TrickHelper", trickName);
	}
	
	public void TauntNoWheelie()
	{
		string[] labels = { "whellie", "drive-act-2", "drive-act-1" };
		// Range is max-exclusive, so index 1 or 2; never the first.
		Taunt(labels[Random.Range(1, 3)]);
	}

	/// <summary>
	/// Clears the same bool it set, so the animation state only holds for the one-second wait.
	/// </summary>
	IEnumerator TrickHelper (string trickName)
	{
		motorcycle.DoingTrick = true;
		animator.SetBool(trickName, true);
		yield return new WaitForSeconds(1f);
		motorcycle.DoingTrick = false;
		animator.SetBool(trickName, false);
	}
	
	public void TauntWheelie()
	{
		animator.SetBool("Wheelie", true);
	}
	
	public void SetLeanRotation (float turnVal)
	{
		// Maps -1..1 to the 0..1 Lean parameter: 0 gives 0.5.
		animator.SetFloat("Lean", (turnVal + 1) * 0.5f);
	}

	public void SetEnabled(bool enabled)
	{
		animator.enabled = enabled;
	}
}
