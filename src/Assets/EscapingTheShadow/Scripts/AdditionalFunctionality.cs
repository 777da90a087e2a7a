/*
 * Provides two extension helpers: a squared-distance shortcut and a path length that sums straight
 * segments between path points.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public static class AdditionalFunctionality
{
	public static float SqrDistanceTo(this Vector3 from, Vector3 to)
	{
		return (to - from).sqrMagnitude;
	}

	/// <summary>
	/// Sums the Euclidean lengths of consecutive vectorPath segments; for points (0,0,0), (3,0,4),
	/// (3,0,10) the result is 5 + 6 = 11. If finalPoint is given, the gap from the last point to it
	/// is added. Paths with fewer than two points measure 0, even when finalPoint is set.
	/// </summary>
	public static float Length(this Path p, Transform finalPoint = null)
	{
		List<Vector3> vectorPath = p.vectorPath;
		float length = 0f;
		if (vectorPath.Count < 2) 
			return 0;
		for (int i = 0; i < vectorPath.Count - 1; i++)
		{
			length += Mathf.Sqrt(SqrDistanceTo(vectorPath[i], vectorPath[i + 1]));
		}
		if (finalPoint != null)
		{
			length += Mathf.Sqrt(SqrDistanceTo(vectorPath[vectorPath.Count - 1], finalPoint.position));
		}
		return length;
	}
}
