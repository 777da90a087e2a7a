/*
 * Drives the player with touch lines such as 1:224,152. It checks walking by a left drag, turning
 * and tilting by a right drag, and picking items by taps, where a tap from too far back picks
 * nothing.
 */
using UnityEngine;
using Xunit;

public class MovementTests
{
	// The items stand on a table 1.5 ahead of the player's start; at the start, they are at these pixels.
	internal const string TapHeal = "1:224,152", TapKey = "1:640,152", TapItem = "1:1056,152";

	[Fact]
	public void LeftDragWalksForwardWithStepsAndLiftingStops()
	{
		var level = Play.Level();
		level.For(5.5f);
		var start = level.Player.CachedTransform.position;

		// Held 108 pixels above where it went down for one second, the player moves 1.8 to 2.2
		// units along z and none along x.
		level.Frame("1:200,400");
		level.For(1, "1:200,508");
		var walked = level.Player.CachedTransform.position - start;
		Assert.InRange(walked.z, 1.8f, 2.2f);
		Assert.Equal(0, walked.x, 3);
		Assert.StartsWith("Step", level.Player.AS.clip.name);

		level.Frame("");
		var stopped = level.Player.CachedTransform.position;
		level.For(1);
		Assert.Equal(stopped.z, level.Player.CachedTransform.position.z);
	}

	[Fact]
	public void RightDragTurnsAndTiltsWithinTheViewAngle()
	{
		var level = Play.Level();
		for (int i = 0; i <= 10; i++)
			level.Frame("2:" + (900 + 10 * i) + "," + (300 + 40 * i));

		// Over eleven frames the touch moves 100 pixels right and 400 up. The yaw ends at 27
		// degrees and the camera's pitch at 300, which is -60 in the 0 to 360 range of
		// eulerAngles.
		Assert.Equal(27, level.Player.CachedTransform.rotation.eulerAngles.y, 2);
		Assert.Equal(300, level.Controller.PlayerCam.localRotation.eulerAngles.x, 2);
	}

	[Fact]
	public void TapsPickTheHealTheKeyAndTheItem()
	{
		var level = Play.Level();
		level.Frame("");
		level.Player.Hp = 50;
		foreach (var tap in new[] { TapHeal, TapKey, TapItem })
		{
			level.Frame(tap);
			level.Frame("");
		}

		Assert.Equal(100, level.Player.Hp);
		Assert.Equal(1, level.Player.Keys);
		Assert.Same(level.Item, level.Player.GetCollectItem);
		Assert.False(level.Heal.gameObject.activeSelf || level.Key.gameObject.activeSelf || level.Item.gameObject.activeSelf);
	}

	[Fact]
	public void AnItemOutOfReachStays()
	{
		var level = Play.Level();
		level.Frame("");
		level.Player.CachedTransform.position = new Vector3(0, 1.5f, 4);
		level.Frame("1:640,235");
		level.Frame("");

		Assert.Equal(0, level.Player.Keys);
		Assert.True(level.Key.gameObject.activeSelf);
	}
}
