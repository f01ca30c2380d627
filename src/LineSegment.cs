using UnityEngine;

/// <summary>
/// A closed interval from p1 to p2; Length and the intersection checks assume p1 is not greater
/// than p2.
/// </summary>
public class LineSegment {
	// Data:
	public float p1, p2;
	
	public LineSegment(float a, float b){
		p1 = a;
		p2 = b;
	}
	
	public float Midpoint(){
		return (p1+p2)*0.5f;
	}
	
	public float Length(){
		return p2 - p1;
	}
	
	// Cut function, checks if the segment intersects the point
	// if it does it cuts the segment and returns two, otherwise it returns nulls
	public void Cut(float a, out LineSegment leftSeg, out LineSegment rightSeg){
		if(Intersects(a)){
			leftSeg = new LineSegment(p1,a);
			rightSeg = new LineSegment(a,p2);
		} else {
			leftSeg = null;
			rightSeg = null;
		}
	}

	// intersect functions
	public bool Intersects(LineSegment lineSegment){
		// Shared endpoints count as an intersection, so [0,1] and [1,2] combine into [0,2].
		return p2 >= lineSegment.p1 && lineSegment.p2 >= p1;
	}

	public bool Intersects(float x){
		return x >= p1 && x <= p2;
	}

// combines the given line segments, returns null if they can't be combined
	public LineSegment Combine( LineSegment ls ){
		if(!Intersects(ls)){ return null; }
		return new LineSegment((p1<ls.p1)?p1:ls.p1,(p2>ls.p2)?p2:ls.p2);
	}
}
