/*
 * Drives one bike-and-rider model on the end-of-game screen. Awake sets up the animation clips and
 * plays a stop sound. SetProfile applies body and bike textures from CharacterManager, and
 * TauntWithVO plays a voice line for characterID. idle-loop loops on layer 0, while drive-stop,
 * idle-lose and idle-cheer play on layer 1 and blend over it.
 */
using UnityEngine;
using System.Collections;

public class EndGameMotorcycle : SingletonScript<EndGameMotorcycle>
{
	public Renderer bikeRenderer;
	public Renderer bikerRenderer;

	public AudioClip bikeStopClip;

	public int characterID=1000;

	Vector3 startPos;

	public Animation animationTarget;

	void Awake()
	{
		// init animations
		animationTarget["idle-loop"].wrapMode = WrapMode.Loop;
		animationTarget["idle-loop"].blendMode = AnimationBlendMode.Blend;
		animationTarget["idle-loop"].layer = 0;
		
		animationTarget["drive-stop"].blendMode = AnimationBlendMode.Blend;
		animationTarget["drive-stop"].layer = 1;
		animationTarget["idle-lose"].blendMode = AnimationBlendMode.Blend;
		animationTarget["idle-lose"].layer = 1;
		animationTarget["idle-cheer"].blendMode = AnimationBlendMode.Blend;
		animationTarget["idle-cheer"].layer = 1;

		// play bike screech clip
		AudioManager.i.PlayClip(bikeStopClip, 1, Random.Range(0.9f, 1f));
	}

	/// <summary>
	/// The characterID parameter is separate from the field of the same name; this method only sets
	/// textures and leaves the field unchanged.
	/// </summary>
	public void SetProfile(int characterID, int bodyIndex, int bikeIndex)
	{
		bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(characterID, bodyIndex);
		bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(characterID, bikeIndex);
	}

	public void TauntWithVO()
	{
		StartCoroutine(VOHelper());
	}

	IEnumerator VOHelper()
	{
		CharacterVO charVO = VOManager.i.VOForCharacter(characterID);

		// If no voice data is found, waits one frame and looks it up once more; if it is still
		// null, nothing plays.
		if(charVO == null)
		{
			yield return null;
			charVO = VOManager.i.VOForCharacter(characterID);
		}
		
		if(charVO != null)
			VOManager.i.Play(VOManager.Type.MenuCustomize, charVO);
		
		yield return null;
	}
}
