/*
 * Holds a serialized list of HighwaySegment references, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighwaySegmentPool : MonoBehaviour {
	public List<HighwaySegment> highwaySegments = new List<HighwaySegment>();
}
