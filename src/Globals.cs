/// <summary>
/// Physics layer numbers shared by the scripts. Car (10) and construction cones (15) are the
/// layers Motorcycle, ScoreCollider and Scorable name; buildings are the tunnel layer (13). The
/// ground has a user layer of its own that no script names by number.
/// </summary>
public class Globals
{
	public const int LayerGround = 8;
	public const int LayerCar = 10;
	public const int LayerBuilding = 13;
	public const int LayerConstruction = 15;
}
