/*
 * Checks two effects over single frames: the comics panel copies its Alpha into its UIPanel and
 * starts its sound only once Alpha reaches 1, and the HUD sprite's green channel pulses between 0
 * and 1.
 */
using System;
using UnityEngine;
using Xunit;

public class EffectTests
{
	[Fact]
	public void TheComicsPanelFollowsAlphaAndSoundsOnceWhenFull()
	{
		var level = Play.Level();
		var sound = level.Comics.GetComponent<AudioSource>();
		level.Comics.Alpha = 0.99f;
		level.Frame("");
		Assert.Equal(0.99f, level.Comics.GetComponent<UIPanel>().alpha);
		Assert.False(sound.isPlaying);

		level.Comics.Alpha = 1;
		level.Frame("");
		Assert.True(sound.isPlaying);
		// Three seconds outlast the two-second placeholder clips, so the sound has ended and has
		// not been started again.
		level.For(3);
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void TheHudSpritePulsesBetweenItsColorAndTheTint()
	{
		var level = Play.Level();
		var sprite = level.Hud.GetComponent<UISprite>();
		level.Frame("");
		Assert.Equal(0.5f, sprite.color.g, 3);

		float least = 1, most = 0;
		for (int i = 0; i < 200; i++)
		{
			level.Frame("");
			least = Math.Min(least, sprite.color.g);
			most = Math.Max(most, sprite.color.g);
		}
		Assert.Equal(0, least, 2);
		Assert.Equal(1, most, 2);
	}
}
