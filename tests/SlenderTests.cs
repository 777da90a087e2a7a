/*
 * Plays the level and checks Slender. He closes in unseen, but not once the player turns to yaw
 * 180. His noise makes the player run before he kills. A wall in his way only delays the kill, and
 * pausing freezes him.
 */
using UnityEngine;
using Xunit;

public class SlenderTests
{
	static float Distance(Level level) => (level.Slender.transform.position - level.Player.CachedTransform.position).magnitude;

	[Fact]
	public void HeComesCloserUnseenAndNotWhileSeen()
	{
		var level = Play.Level();
		level.For(3);
		float before = Distance(level);
		level.For(3);
		// Over the second three seconds he has to close in by more than 2 units.
		Assert.True(Distance(level) < before - 2);

		level.Player.CachedTransform.rotation = Quaternion.Euler(0, 180, 0);
		before = Distance(level);
		level.For(3);
		Assert.Equal(before, Distance(level));
	}

	[Fact]
	public void HisNoiseMakesThePlayerRunThenHisReachEndsOnTheLoseScreen()
	{
		var level = Play.Level();
		level.Frame("");
		level.Until(() => level.Slender.NoiseSprite.alpha > 0.2f);
		Assert.Equal(level.Controller.RunSpeed, level.Controller.Speed);
		Assert.Equal("breath", level.Player.AS2.clip.name);

		level.Until(() => level.Over);

		Assert.Equal(MainMenuState.LoseScreen, MainMenuControl.Instance.State);
		Assert.Equal(CauseOfDeath.Slender, LoseScreenController.Instance.Cause);
		Assert.True(level.Slender.bKilling);
		Assert.False(level.Controller.enabled);
	}

	// A wall stands between them as his noise begins, then goes: he sees the player from then on.
	[Fact]
	public void HeKillsUnseenOnceNothingStandsBetweenThem()
	{
		var level = Play.Level();
		var wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0, 1, -10);
		// The stub's raycasts treat every collider as a sphere, so a radius 1 sphere at (0, 1,
		// -10) blocks any ray that passes within 1 unit of its center. Deactivating it after one
		// second clears the line.
		wall.AddComponent<SphereCollider>().radius = 1;
		level.For(1);
		wall.SetActive(false);

		level.Until(() => level.Over);

		Assert.Equal(MainMenuState.LoseScreen, MainMenuControl.Instance.State);
		Assert.Equal(CauseOfDeath.Slender, LoseScreenController.Instance.Cause);
	}

	[Fact]
	public void PausedHeDoesNothing()
	{
		var level = Play.Level();
		level.For(12);
		level.Main.Paused = true;
		var position = level.Slender.transform.position;
		float noise = level.Slender.NoiseSprite.alpha;
		level.For(5);

		// Neither his position nor the noise alpha may change during the five paused seconds.
		Assert.Equal(position, level.Slender.transform.position);
		Assert.Equal(noise, level.Slender.NoiseSprite.alpha);
		Assert.False(level.Slender.bKilling);
	}
}
