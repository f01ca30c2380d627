/*
 * Scene singleton back button. Each frame it shows itself while GameManager asks for a back
 * button, the game is unpaused and the state is not EndGame, and hides otherwise.
 */
using UnityEngine;

public class GameBackButton : UIButton
{
	private static GameBackButton s_Instance = null;
	public static GameBackButton i
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = (GameBackButton) FindObjectOfType(typeof(GameBackButton));
				
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one GameBackButton in the scene.");
			}
			return s_Instance;
		}
	}
	
	void OnDisable()
	{
		s_Instance = null;
	}
	
	void OnEnable()
	{
		s_Instance = this;
	}

	void Update()
	{
		bool shouldBeShown = GameManager.i.ShouldShowBackButton && GameManager.i.Paused == false && GameManager.i.GameState != GameState.EndGame;

		// Show and Hide are called only when visibility needs to change, not every frame.
		if(shouldBeShown && !Visible)
		{
			Show();
		}
		else if(!shouldBeShown && Visible)
		{
			Hide(true);
		}
	}
}
