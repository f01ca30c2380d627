/*
 * Builds the motorcycles for a game from the selected character and, in multiplayer, an opponent,
 * and keeps them in one list until Clear destroys them. SetupPlayers instantiates the player
 * prefab, adds input and picks the control scheme by game type. It applies the saved body and bike
 * textures to the bike, the rider and the ragdoll. For ArcadeMultiplayer it adds an opponent with
 * its own textures and a NetworkedMotorcycle, placed across the start point from the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotorcycleManager : SingletonScript<MotorcycleManager>
{
	Motorcycle player;
	public Motorcycle Player {
		get { return player; }
	}

	Motorcycle opponent;
	public Motorcycle Opponent {
		get { return opponent; }
	}

	NetworkedMotorcycle networkOpponent;
	public NetworkedMotorcycle NetworkOpponent {
		get { return networkOpponent; }
	}
	
	List<Motorcycle> motorcycles;
	public List<Motorcycle> Motorcycles {
		get { return motorcycles; }
	}

	public AudioClip boostStartClip;
	public AudioClip boostClip;
	public AudioClip boostEndClip;

	public AudioCrumb[] carHitCrumbs;
	public AudioCrumb[] constructionHitCrumbs;

	public FloatingText floatingTextPrefab;
	public UIText floatingNamePrefab;

	void Awake()
	{
		motorcycles = new List<Motorcycle>();
	}

// ====================================================================================================================
	public void SetupPlayers(GameType gameType, Vector3 initialPlayerPos, Quaternion initialPlayerRot)
	{
		// setup player
		player = (Motorcycle) Instantiate(SingletonScript<CharacterManager>.i.PlayerMotorcyclePrefab(), initialPlayerPos, initialPlayerRot);

		// add user input
		var mcInput = player.gameObject.AddComponent<MotorcycleInput>();
		mcInput.motorcycle = player;
		// Arcade, Fugitive and Levels use boost-only control; every other type, ArcadeMultiplayer
		// included, uses accelerate and brake.
		if (gameType == GameType.Arcade || gameType == GameType.Fugitive || gameType == GameType.Levels) {
			player.ControlScheme = MotorcycleControlScheme.BoostOnly;
		} else {
			player.ControlScheme = MotorcycleControlScheme.AccelerateAndBrake;
		}
		
		// The player is added before any opponent, so the opponent follows it in the list.
		motorcycles.Add(player);

		player.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
		player.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));

		player.SpawnRagdoll();
		// The ragdoll body gets the same outfit texture as the rider.
		player.RiderRagdoll.bodyRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID, SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacterID));
		
		if (gameType == GameType.ArcadeMultiplayer) {
			
			opponent = (Motorcycle) Instantiate(SingletonScript<CharacterManager>.i.OpponentMotorcyclePrefab(), initialPlayerPos, initialPlayerRot);
			// The opponent gets a NetworkedMotorcycle instead of MotorcycleInput, and its score
			// collider is turned off.
			opponent.PlayerControlled = false;

			networkOpponent = opponent.gameObject.AddComponent<NetworkedMotorcycle>();
			opponent.ScoreCollider.GetComponent<Collider>().enabled = false;
			
			motorcycles.Add(opponent);
			opponent.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBikeTex);
			opponent.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBodyTex);
			opponent.SpawnRagdoll();
			opponent.RiderRagdoll.bodyRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(SingletonScript<MultiplayerManager>.i.OpponentCharacterID, SingletonScript<MultiplayerManager>.i.OpponentBodyTex);

			Utilityx.SetLayer(opponent.BikeRenderer.transform, 23);
			Utilityx.SetLayer(opponent.BikerRenderer.transform, 23);
			
			// Server and client mirror each other: the server's own bike goes 2.2 units left and
			// its opponent right, and the client does the reverse, so each bike sits on the same
			// side on both devices. E.g. a start at x 0 puts the server's player at -2.2 and its
			// opponent at 2.2.
			if (SingletonScript<MultiplayerManager>.i.isServer) {
				// we are the server
				// player
				Vector3 position = player.transform.position;
				player.transform.position = position - (Vector3.right * 2.2f);
				
				// opponent
				opponent.transform.position = position + (Vector3.right * 2.2f);
			} else {
				// client
				// player
				Vector3 position = player.transform.position;
				player.transform.position = position + (Vector3.right * 2.2f);
				
				// opponent
				opponent.transform.position = position - (Vector3.right * 2.2f);
			}
			
			// Both bikes start at the same multiplayer speed.
			player.SetSpeed(SingletonScript<GameManager>.i.multiplayerMotorcycleStartSpeed);
			opponent.SetSpeed(SingletonScript<GameManager>.i.multiplayerMotorcycleStartSpeed);
			
			// In the editor a fixed placeholder name is shown instead of the name from
			// MultiplayerManager.
			if (Application.isEditor) {
					opponent.FloatingName.Text = "Babbling_Idoit";
			} else {
				opponent.FloatingName.Text = SingletonScript<MultiplayerManager>.i.opponentName;
			}
			
			opponent.ShowName();
		}
	}
	
	/// <summary>
	/// Destroys each listed bike and then empties the list; the player and opponent fields keep
	/// their old references.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < motorcycles.Count; i++) {
			// Motorcycle.OnDestroy takes the GameObject with the component.
			Destroy(motorcycles[i]);
		}
		motorcycles.Clear();
	}
}
