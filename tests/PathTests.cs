/*
 * Checks a path's length: 3.5 along the straight path from the origin to (3.5, 0, 0), then 2 more
 * to the final transform at (3.5, 0, 2), giving 5.5.
 */
using Pathfinding;
using UnityEngine;
using Xunit;

public class PathTests
{
	[Fact]
	public void LengthRunsAlongThePathAndOnToTheFinalPoint()
	{
		Path path = null;
		Transform final = null;
		EngineLoop.Load(() =>
		{
			path = new GameObject("Slender").AddComponent<Seeker>().StartPath(Vector3.zero, new Vector3(3.5f, 0, 0));
			final = new GameObject("Player").transform;
			final.position = new Vector3(3.5f, 0, 2);
		});

		Assert.Equal(3.5f, path.Length(), 4);
		Assert.Equal(5.5f, path.Length(final), 4);
	}
}
