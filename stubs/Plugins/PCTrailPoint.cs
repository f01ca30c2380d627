// Stand-in for PigeonCoopToolkit's PCTrailPoint, the base of the game's SmokeTrailPoint: a trail
// point's position and its per-frame update, which the base uses only to age the point.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class PCTrailPoint
	{
		public Vector3 Position;
		float timeActive;

		public virtual void Update(float deltaTime) { timeActive += deltaTime; }
	}
}
