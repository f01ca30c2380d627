using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    /// <summary>
    /// Smoke trail point example
    /// Uses the PCTrailPoint class to add in Randon vec x,y,z; to each point
   /// </summary>
   public class SmokeTrailPoint : PCTrailPoint
   {
       public Vector3 RandomVec;
       
       public override void Update(float deltaTime)
       {
           // Base update runs first; RandomVec then drifts the point in units per second,
           // independent of frame rate.
           base.Update(deltaTime);
           
           //Move the point each frame by the random x,y,z
           Position += (RandomVec) * (deltaTime); 
       }
   }
}
