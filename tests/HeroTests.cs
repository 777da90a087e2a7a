/*
 * Plays the level through three of the hero's outcomes: losing as insane with the death clip,
 * speaking a clip from his language's group and then breathing, and winning with the last key.
 */
using UnityEngine;
using Xunit;

public class HeroTests
{
	[Fact]
	public void PastZeroHpTheHeroGoesInsane()
	{
		var level = Play.Level();
		level.Player.Hp = 1;
		// With Hp at 1, the level runs until it is over, for at most Play.Until's default of 60
		// seconds of game time.
		level.Until(() => level.Over);

		Assert.Equal(MainMenuState.LoseScreen, MainMenuControl.Instance.State);
		Assert.Equal(CauseOfDeath.Insane, LoseScreenController.Instance.Cause);
		Assert.Equal("Death", level.Player.AS.clip.name);
	}

	[Theory]
	[InlineData(SystemLanguage.English, "GGEng")]
	[InlineData(SystemLanguage.Russian, "GGRus")]
	public void HeSpeaksALineInHisLanguageThenBreathes(SystemLanguage language, string group)
	{
		var level = Play.Level();
		TranslationManager.Instance.language = language;
		level.For(2.2f);
		// Placeholder clips take the name that was asked for, so the clip's name begins with the
		// language's group.
		Assert.StartsWith(group, level.Player.AS2.clip.name);
		Assert.True(level.Player.AS2.isPlaying);

		level.For(2.5f);
		Assert.Equal("backgroundBreath", level.Player.AS2.clip.name);
		Assert.True(level.Player.AS2.loop && level.Player.AS2.isPlaying);
	}

	[Fact]
	public void TheLastKeyWinsAndEndsOnTheWinScreenWithTheItemSaved()
	{
		var level = Play.Level();
		level.Frame("");
		foreach (var tap in new[] { MovementTests.TapItem, MovementTests.TapKey })
		{
			level.Frame(tap);
			level.Frame("");
		}
		level.Until(() => MainMenuControl.Instance.State != MainMenuState.None);
		Assert.Equal(MainMenuState.WinComics, MainMenuControl.Instance.State);

		level.Until(() => level.Over);

		Assert.Equal(MainMenuState.WinScreen, MainMenuControl.Instance.State);
		Assert.Same(level.Item, WinScreenController.Instance.Item);
		Assert.Equal(1, PlayerPrefs.GetInt(level.Item.name));
	}
}
