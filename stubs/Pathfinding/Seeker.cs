// Stand-in for the A* Pathfinding Project's Seeker and Path: a grid of 1-unit nodes over the open, flat level,
// so a path runs straight from start to end, a point each unit. It is computed on the call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class GraphNode
	{
		public Vector3 position;
	}

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public List<GraphNode> path = new List<GraphNode>();

		public IEnumerator WaitForPath()
		{
			// Ends at once here because the path is built in StartPath; the library's path may
			// still be computing.
			yield break;
		}
	}

	public class Seeker : MonoBehaviour
	{
		public Path StartPath(Vector3 start, Vector3 end)
		{
			var p = new Path();
			var line = end - start;
			p.vectorPath.Add(start);
			for (int i = 1; i < line.magnitude; i++)
				p.vectorPath.Add(start + line.normalized * i);
			p.vectorPath.Add(end);
			foreach (var point in p.vectorPath)
				p.path.Add(new GraphNode { position = new Vector3(MathF.Round(point.x), MathF.Round(point.y), MathF.Round(point.z)) });
			return p;
		}
	}
}
