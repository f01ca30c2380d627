/*
 * Shows a text marker only while its renderer is on, and each frame slides it sideways by how far
 * the opponent's ghost is ahead of or behind the player.
 */
using UnityEngine;

public class OpponentDistanceUI : SingletonScript<OpponentDistanceUI>
{
	public TextMesh textMesh;
	private Renderer rend;
	
	private void Awake()
	{
		rend = GetComponent<Renderer>();
		Hide();
	}
	
	public void Update()
	{
		if(!rend.enabled) return;
		
		Motorcycle player = MotorcycleManager.i.Player;
		Motorcycle opponent = MotorcycleManager.i.Opponent;
		
		Vector3 opponentPos = opponent.GhostPosition();
		// The x offset is 0.8 times the gap, clamped to ±1.5. A gap of 3 gives 2.4, which clamps
		// to 1.5; a gap of −1 gives −0.8.
		textMesh.transform.position = new Vector3(
			Mathf.Clamp((opponentPos.x - player.transform.position.x) * 0.8f, -1.5f, 1.5f), 
			textMesh.transform.position.y, 
			textMesh.transform.position.z
		);
	}
	
	public void Show() { rend.enabled = true; }
	public void Hide() { rend.enabled = false; }
}
