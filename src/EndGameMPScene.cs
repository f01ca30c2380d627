using UnityEngine;
using System.Collections;

/// <summary>
/// Two-rider end screen: left is the local player, right the online opponent.
/// </summary>
public class EndGameMPScene : UIScreen
{
	public Transform startTransform1;
	public Transform startTransform2;

	public Transform endTransform1;
	public Transform endTransform2;

	public Transform cameraTransform;

	public AudioClip[] skidClips;

	EndGameMotorcycle leftMotorcycle;
	EndGameMotorcycle rightMotorcycle;

	private static EndGameMPScene s_Instance = null;
	public static EndGameMPScene i
	{
		get
		{
			// Falls back to a scene search when nothing is enabled; OnEnable and OnDisable keep
			// the cached reference current.
			if(s_Instance == null)
			{
				s_Instance = (EndGameMPScene) FindObjectOfType(typeof(EndGameMPScene));
				
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one EndGameMPScene in the scene.");
			}
			return s_Instance;
		}
	}
	
	public override void OnDisable()
	{
		s_Instance = null;
	}

	public override void OnEnable()
	{
		s_Instance = this;
	}
	
	/// <summary>
	/// Starts hidden; Hide copes with no bikes having been spawned yet.
	/// </summary>
	void Awake()
	{
		Hide();
	}

	public void Show()
	{
		base.Show();
		MusicManager.i.PlayTitleMusic();

		// spawn the prefabs that the racers will drive around on
		int myCharID = CharacterManager.i.SelectedCharacterID;
		int opCharID = MultiplayerManager.i.OpponentCharacterID;

		leftMotorcycle = Instantiate(CharacterManager.i.EndGameMotoPrefab(myCharID), endTransform1.position, endTransform1.rotation) as EndGameMotorcycle;
		rightMotorcycle = Instantiate(CharacterManager.i.EndGameMotoPrefab(opCharID), endTransform2.position, endTransform2.rotation) as EndGameMotorcycle;

		// set the characters' colors
		leftMotorcycle.SetProfile(myCharID, CharacterManager.i.GetBodyIndex(myCharID), CharacterManager.i.GetBikeIndex(myCharID));
		// The opponent's body and bike texture indices come from the multiplayer data, not local
		// saves.
		rightMotorcycle.SetProfile(opCharID, MultiplayerManager.i.OpponentBodyTex, MultiplayerManager.i.OpponentBikeTex);

		// check to see if the game was a tie - if so, we want to have both characters react accordingly
		bool tieGame = GameManager.i.CloseCallsScore == GameManager.i.OpponentScore;

		// trigger some VO 
		if(!tieGame)
		{
			if(GameManager.i.CloseCallsScore > GameManager.i.OpponentScore)
				VOManager.i.Play(VOManager.Type.CloseCall, VOManager.i.VOForCharacter(CharacterManager.i.SelectedCharacterID));
			else
				VOManager.i.Play(VOManager.Type.CloseCall, VOManager.i.VOForCharacter(MultiplayerManager.i.OpponentCharacterID)); 
		}

		// Small random delays keep the two bikes from stopping in exact unison.
		StartCoroutine(AnimateHelper(leftMotorcycle, Random.Range(0f, 0.2f)));
		StartCoroutine(AnimateHelper(rightMotorcycle, Random.Range(0f, 0.2f)));

		GameCamera.i.SetTransform(cameraTransform);
		GameCamera.i.CameraSway.Stop();

		StartCoroutine(AnimateBothHelper());
	}

	public void Hide()
	{
		// Bikes spawned by Show are destroyed here, so calling Show again does not stack them.
		if(leftMotorcycle != null) Destroy(leftMotorcycle.gameObject);
		if(rightMotorcycle != null) Destroy(rightMotorcycle.gameObject);

		base.Hide();
	}

	IEnumerator AnimateHelper(EndGameMotorcycle moto, float delay)
	{
		// do some initial animations
		yield return new WaitForSeconds(delay);
		
		// skidClips must not be empty, or Random.Range returns 0 and indexing fails.
		AudioManager.i.PlayClip(skidClips[Random.Range(0, skidClips.Length)], 1f, Random.Range(0.9f, 1f));

		moto.animationTarget.Play("idle-loop");
		// drive-stop runs on layer 1 over the looping idle on layer 0, as set up in
		// EndGameMotorcycle.
		moto.animationTarget.Play("drive-stop");
		
		yield return null;
	}

	IEnumerator AnimateBothHelper()
	{
		// second part of the animation
		yield return new WaitForSeconds(2.78f); // time for the skid clips to finish
		// The scores are read again after the wait, so they must still hold the final result.
		yield return new WaitForSeconds(Random.Range(0.05f,0.2f));

		// check to see if the game was a tie - if so, we want to have both characters react accordingly
		bool tieGame = GameManager.i.CloseCallsScore == GameManager.i.OpponentScore;

		// determine who won or if there was a tie
		if(!tieGame)
		{
			if(GameManager.i.CloseCallsScore > GameManager.i.OpponentScore)
			{
				leftMotorcycle.animationTarget.Play("idle-cheer");
				rightMotorcycle.animationTarget.Play("idle-lose");
				leftMotorcycle.TauntWithVO();
			}
			else
			{
				leftMotorcycle.animationTarget.Play("idle-lose");
				rightMotorcycle.animationTarget.Play("idle-cheer");
				rightMotorcycle.TauntWithVO();
			}
		}
		else
		{
			leftMotorcycle.animationTarget.Play("idle-cheer");
			leftMotorcycle.TauntWithVO();
			rightMotorcycle.animationTarget.Play("idle-cheer");
			rightMotorcycle.TauntWithVO();
		}
	}

	[ContextMenu("Show")]
	void TestShow()
	{
		Show();
	}
}
