/// <summary>
/// What SpawnManager spawns; sent as an int in the spawn packets, so the order is shared by both
/// players.
/// </summary>
public enum SpawnType
{
	Car,
	Hazard,
	RoadBlock
}
