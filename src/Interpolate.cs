using UnityEngine;
using System.Collections.Generic;

public class Interpolate
{
	/// <summary>
	/// Points of a Catmull-Rom spline through the nodes' positions: the first node, then slices
	/// points per span ending exactly on each next node. With loop it closes back to the first.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Transform[] nodes, int slices, bool loop)
	{
		int n = nodes.Length;
		if(n == 0)
			yield break;
		yield return nodes[0].position;

		int spans = loop ? n : n - 1;
		for(int i = 0; i < spans; i++)
		{
			Vector3 p0 = Node(nodes, i - 1, loop), p1 = Node(nodes, i, loop);
			Vector3 p2 = Node(nodes, i + 1, loop), p3 = Node(nodes, i + 2, loop);
			for(int s = 1; s <= slices; s++)
			{
				float t = (float)s / slices;
				yield return s == slices ? p2 : 0.5f * ((2f * p1) + (p2 - p0) * t
					+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
			}
		}
	}

	// Past the ends, the end node repeats, unless the path loops.
	static Vector3 Node(Transform[] nodes, int i, bool loop)
	{
		int n = nodes.Length;
		i = loop ? Mathfx.Repeat(i, n) : Mathf.Clamp(i, 0, n - 1);
		return nodes[i].position;
	}
}
