/*
 * Runs an AI rival motorcycle that stays about 10 units ahead of the player at the player's speed.
 * It steers toward the middle of the widest free gap between cars ahead. Each frame DriveHelper
 * sets the target from the player and GetTargetXPos, then sets only the accelerate and brake flags
 * for the Motorcycle. GetTargetXPos gets the nearby cars from GetObstaclesList, sorted with the
 * farthest first. Obstacle holds a car's name and a copy of its collider bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Obstacle
{
    public string name;
    public Bounds bounds;
}

public class Bot : MonoBehaviour
{
    private BoxCollider crashCollider;
    private Motorcycle motorcycle;
    private Vector3 targetPos;
    private float targetSpeed;

    private float turnValue;

    void Awake()
    {
        motorcycle = GetComponent<Motorcycle>();
        crashCollider = motorcycle.transform.Find("Crash Collider").GetComponent<BoxCollider>();
    }

    void Start()
    {
        foreach (Motorcycle m in MotorcycleManager.i.Motorcycles)
        {
            if( m == motorcycle )
                continue;
            // Bots never collide with other bikes' crash colliders, though they still do with
            // cars.
            Physics.IgnoreCollision(crashCollider, m.transform.Find("Crash Collider").GetComponent<BoxCollider>(), true);
        }

        StartCoroutine(DriveHelper());
    }

    private IEnumerator DriveHelper()
    {
        while (true)
        {
            // The loop idles until the game is active again.
            while (!GameManager.i.GameActive)
            {
                yield return null;
            }
            float turnSpeed = 10;

            // Without a live player, targetPos keeps its last value.
            if (MotorcycleManager.i.Player != null && MotorcycleManager.i.Player.IsAlive)
            {
                float xpos = GetTargetXPos();
                targetPos = new Vector3(xpos, transform.position.y, MotorcycleManager.i.Player.transform.position.z + 10);
                targetSpeed = MotorcycleManager.i.Player.Speed;

            }

            // Closing the distance comes first, matching speed second. Example: with the bot at z
            // 100 and the target at 105, the gap of 5 is not over 5, so speed is matched next, and
            // a speed gap of 8 or less leaves both flags off.
            if( Mathf.Abs(transform.position.z - targetPos.z) > 5 )
            {
                if ( transform.position.z < targetPos.z)
                {
                    motorcycle.isAccelerating = true;
                    motorcycle.isBraking = false;
                }
                else
                {
                    motorcycle.isBraking = true;
                    motorcycle.isAccelerating = false;
                }
            }
            else if( Mathf.Abs(motorcycle.Speed - targetSpeed) > 8 )
            {
                if (motorcycle.Speed < targetSpeed)
                {
                    motorcycle.isAccelerating = true;
                    motorcycle.isBraking = false;
                }
                else
                {
                     motorcycle.isBraking = true;
                     motorcycle.isAccelerating = false;
                }
            }
            else
            {
                motorcycle.isBraking = false;
                motorcycle.isAccelerating = false;
            }

            yield return null;
        }
    }


    private float GetTargetXPos()
    {

        RoadPath lpath = SpawnManager.i.Highway.CurrentSegment().leftLanePath;
        RoadPath rpath = SpawnManager.i.Highway.CurrentSegment().rightLanePath;
        Vector3 lp = lpath.ClosestPointOnPath(transform.position);
        Vector3 rp = rpath.ClosestPointOnPath(transform.position);
        // The nearer of the two lane paths is the fallback target when no cars are close.
        Vector3 currentLane = (transform.position - lp).sqrMagnitude < (transform.position - rp).sqrMagnitude ? lp : rp; 

        List<Obstacle> obsList = GetObstaclesList();

        List<LineSegment> source = new List<LineSegment>();
        List<LineSegment> sink = new List<LineSegment>();

        if( obsList.Count == 0 )
        {
            return currentLane.x;
        }

        // Create a list of the obstacle boundries.
        foreach ( Obstacle o in obsList )
        {
            sink.Add( new LineSegment(o.bounds.min.x, o.bounds.max.x ) );
        }

        // Fill the source with all non overlapping boundries.
        float cur = -HighwaySegment.Width() * 0.5f;
        // Each pass makes a free interval from cur up to the nearest obstacle edge that starts
        // after cur, or up to the road edge, then jumps cur past that obstacle. Example: width 10
        // and one car at [-1,1] give (-5,-1) and then (1,5), and the loop ends at 5.
        while( cur < HighwaySegment.Width() * 0.49f )
        {
            LineSegment newSeg = new LineSegment(cur, HighwaySegment.Width() * 0.5f);
            int snap = -1;
            for ( int x = 0; x < sink.Count; x++ )
            {
                // Because p2 keeps shrinking, the loop ends on the obstacle whose left edge is
                // closest after cur.
                if ( sink[x].p1 > cur && sink[x].p1 < newSeg.p2 )
                {
                    newSeg.p2 = sink[x].p1;
                    snap = x;
                }
            }
            source.Add(newSeg);
            cur = newSeg.p2;
            if ( snap != -1 )
            {
                cur = sink[snap].p2;
            }
        }
        // Select the biggest region.
        LineSegment bestSeg = source[0];
        foreach ( LineSegment seg in source )
        {
            // Only a strictly longer segment replaces bestSeg, so on a tie the earlier, more
            // leftward gap wins.
            if( seg.Length() > bestSeg.Length() )
            {
                bestSeg = seg;
            }
        }
        // Display the Valid Regions
        foreach (LineSegment seg in source )
        {
            // Lines are Green - Best Way through is Blue
            Debug.DrawLine ( new Vector3(seg.p1, -2.5f, transform.position.z + 8.0f),
                    new Vector3(seg.p2, -2.5f, transform.position.z + 8.0f),
                    seg == bestSeg ? Color.blue : Color.green  ); 
        }

        return bestSeg.Midpoint();
    }

    private List<Obstacle> GetObstaclesList()
    {
        // Cars are kept only within 50 units; squared distances are compared, so 2500 is the
        // limit.
        float farCheckOffset = 50.0f;

        Bounds cbounds = crashCollider.bounds;

        List<Obstacle> obs = new List<Obstacle>();

        foreach ( Car c in SpawnManager.i.CarsList)
        {

            // A capsule collider is preferred, with the box collider as fallback; cars with
            // neither are skipped.
            Collider col = c.transform.GetComponentInChildren<CapsuleCollider>();
            if (col == null)
            {
                col = c.transform.GetComponentInChildren<BoxCollider>();
            }

            float distSqrd = (c.transform.position - motorcycle.transform.position).sqrMagnitude;
            if (col != null && c.IsAlive() &&
                distSqrd < farCheckOffset * farCheckOffset)
            {
                // Keep obstacles that are not entirely behind the bike.
                if ( col.bounds.max.z > cbounds.min.z )
                {
                    Obstacle o = new Obstacle();
                    o.name = c.name;
                    o.bounds = col.bounds;
                    obs.Add(o);
                }
            }
        }

        // Sort by Z Distance
        obs.Sort(
            delegate(Obstacle x, Obstacle y)
            {
                return x.bounds.min.z.CompareTo(y.bounds.min.z);
            });
        // After the ascending sort by near z edge, the reverse puts the farthest car first.
        obs.Reverse();
        return obs;
    }

    public Motorcycle GetMotorcycle()
    {
        return motorcycle;
    }
}
