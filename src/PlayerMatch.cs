/// <summary>
/// Pairs a skill level with one match's win, tie or loss.
/// </summary>
public struct PlayerMatch
{
	public int skillLevel;
	public MultiplayerGameResult gameResult;
}
