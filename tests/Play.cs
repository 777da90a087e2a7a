using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The example's level, run as the example runs it: a line of touches a frame.
static class Play
{
	// A closed port on this machine: the ad config fails at once, as offline.
	public const string NoAds = "http://127.0.0.1:9/";

	public static Level Level(string adConfig = NoAds) => global::Level.Load(adConfig);

	public static void For(this Level level, float seconds, string touches = "")
	{
		float end = Time.time + seconds;
		// Frames are what move Time.time on, so zero seconds runs no frame.
		while (Time.time < end)
			level.Frame(touches);
	}

	public static void Until(this Level level, Func<bool> done, float seconds = 60)
	{
		float end = Time.time + seconds;
		// The condition is checked before each frame, and a timeout returns quietly: the caller's
		// asserts catch it.
		while (!done() && Time.time < end)
			level.Frame("");
	}
}
