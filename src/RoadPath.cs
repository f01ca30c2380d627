/*
 * Builds a road path from this object's child transforms, ordered by name, and samples a
 * Catmull-Rom curve through them with 32 subdivisions. ClosestPointOnPath does a brute-force
 * nearest search over those samples.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// With this attribute OnEnable also runs in the editor, so the node list is rebuilt there too.
/// </summary>
[ExecuteInEditMode]
public class RoadPath : MonoBehaviour {
	Transform[] path;
	int subdivisions = 32;

	void OnEnable() {
		RebuildPathList();
	}

	public int NodeCount() {
		return path.Length;
	}
	public Transform PathStart() {
		return path[0];
	}
	public Transform PathMiddle() {
		// Integer division picks the middle node: 5 nodes gives index 2, and 4 nodes also gives
		// index 2.
		return path[path.Length / 2];
	}
	public IEnumerable<Vector3> PathFromStart() {
		return Interpolate.NewCatmullRom(path, subdivisions, false);
	}
	public Transform PathEnd() {
		return path[path.Length - 1];
	}
	/// <summary>
	/// The result is the nearest sampled curve point, not a projection onto the curve, and the
	/// curve is resampled on every call.
	/// </summary>
	public Vector3 ClosestPointOnPath(Vector3 position) {
		IEnumerable<Vector3> curves = PathFromStart();
		List<Vector3> pointsList = curves.ToList();

		Vector3 firstPoint = pointsList[0];
		Vector3 closestPoint = position;

		float closestDist = Mathf.Infinity;

		for (int i = 0; i < pointsList.Count; i++) {

			Vector3 curPoint = pointsList[i];

			float distance = Vector3.Distance(curPoint, position);

			if (distance < closestDist) {
				closestPoint = curPoint;
				closestDist = distance;
			}
		}
		return closestPoint;
	}
	public bool AtPathEnd(Vector3 pos) {
		IEnumerable<Vector3> curves = PathStartingAtPoint(pos);
		List<Vector3> pointsList = curves.ToList();
		return pointsList[pointsList.Count - 1] == pos;
	}
	public Quaternion OrientationAtPoint(Vector3 pos) {
		return Quaternion.identity;
	}
	public IEnumerable<Vector3> PathStartingAtPoint(Vector3 position) {
		return null;
	}

	void RebuildPathList() {
		var list = new List<Transform>();
		foreach(Transform t in transform)
			list.Add(t);
		// Children are ordered by string comparison of their names, so "Node10" comes before
		// "Node2". Child names decide the path order.
		list.Sort ((x,y)=>x.name.CompareTo(y.name));
		path = list.ToArray();
	}

	public Vector3 RandomPointOnPath() {
		return Vector3.zero;
	}
}
