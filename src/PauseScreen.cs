/*
 * Shows or hides the pause screen and its buttons together, filling in the gas cap total on Show
 * and showing the challenge panel only while the mission is incomplete.
 */
using UnityEngine;

public class PauseScreen : SingletonScript<PauseScreen>
{
	public TextMesh gasCapCount;
	public Transform buttonsTransform;
	
	// Use this for initialization
	void Start () {
		Hide();
	}
	
	public void Show()
	{
		gasCapCount.text = CharacterManager.i.GasCaps.ToString("n0");
		Utilityx.SetVisibility(transform, true);
		UIButton.ShowRecursively(transform, true);
		
		if(!MissionManager.i.CompletedMission) ChallengesUI.i.ShowImmediately();
	}
	
	public void Hide()
	{
		Utilityx.SetVisibility(transform, false);
		UIButton.ShowRecursively(transform, false);
		
		ChallengesUI.i.HideImmediately();
	}
}
