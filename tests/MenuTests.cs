/*
 * Tests of the title, settings, credits and back-key flows, each starting from the scene GameTest
 * loads. They check state changes and which named elements are shown, the prefs values and the
 * file written by the settings toggles, the printed sound, audio and ad lines, and that ring sizes
 * follow the Android orbit step scale.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SceneLoadsToTitleWithTwelveRingsSizedForScreen()
	{
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.True(G.enableInput);
		Assert.True(Shown("Tap To Play") && Shown("Settings Button") && Shown("Leaders Button"));
		Assert.Equal(1.55f, TextureQualityController.ANDROID_ORBIT_STEP_SCALE);
		// 0.16 * 1.55 = 0.248, so ring i has radius 0.248 * (i + 1), and the twelfth ring is at
		// 2.976.
		float step = 0.16f * 1.55f;
		Assert.Equal(step, GameController.ORBIT_STEP, 5);
		Assert.Equal(12, G.orbits.Length);
		Assert.Equal(12, G.lines.Length);
		Assert.Equal(1.5f, G.mainMenu.transform.localScale.x);
		for (int i = 0; i < 12; i++)
		{
			Assert.Equal(step * (i + 1), G.orbits[i], 4);
			// Each line starts at its ring's radius. The outer six lines (i from 6) are also
			// shifted by 12.
			Assert.Equal(G.orbits[i] + (i < 6 ? 0 : 12), G.lines[i].positions[0].x, 4);
		}
	}

	[Fact]
	public void FirstTapShowsTipsAndNextStartsRound()
	{
		Tap(Centre);
		Assert.Equal(GameState.HowToPlay, G.gameState);
		Assert.True(Shown("Tip 1") && Shown("Tip 2"));
		Assert.False(Shown("Settings Button"));
		Tap(Centre);
		Assert.Equal(GameState.Game, G.gameState);
		Assert.False(Shown("Tip 1"));
		Assert.True(Shown("Pause Button"));
		// With no taps, the round ends by itself and returns to the title within 4 seconds.
		Frames(4);
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.False(Shown("Tip 1") || Shown("Tip 2"));
		Assert.True(Shown("Tap To Play"));
	}

	[Fact]
	public void SettingsTogglesFlipSaveAndMute()
	{
		Tap("Settings Button");
		Assert.Equal(GameState.Settings, G.gameState);
		var music = Element("Music Button").GetComponent<SpriteTouchButtonHandler>();
		Tap("Music Button");
		Assert.True(Data.MusicMute());
		Assert.Equal(1, PlayerPrefs.GetInt("OSMusicMute"));
		Assert.True(G.audio.mute);
		Assert.Same(music.offTexture, music.guiTexture.texture);
		// Clears the captured output so the next check sees only what the sound button printed.
		Printed();
		Tap("Sound Button");
		Assert.Contains("sound: button_click", Printed());
		Assert.True(Data.SoundMute());
		Assert.Equal(1, PlayerPrefs.GetInt("OSSoundMute"));
		Tap("Music Button");
		Assert.False(G.audio.mute);
		Assert.Equal(0, PlayerPrefs.GetInt("OSMusicMute"));
		// The prefs file stores one tab-separated key and value per line.
		Assert.Contains("OSSoundMute\t1", File.ReadAllText(Prefs));
		Tap(Centre);
		Assert.Equal(GameState.Menu, G.gameState);
		Frames(1.1f);
		StartRound();
		Frames(3);
		string printed = Printed();
		Assert.Contains("audio: play game_music", printed);
		// Sound is still muted, so no sound line appears; music was unmuted again, so the game
		// music plays.
		Assert.DoesNotContain("sound:", printed);
	}

	[Fact]
	public void CreditsShowVersionAndCloseReturnsToSettings()
	{
		Tap("Settings Button");
		Tap("Credits Button");
		Assert.Equal(GameState.Credits, G.gameState);
		Frames(0.1f);
		Assert.Equal("Version 1.0.2", ((GUIText)Element("Version Label")).text);
		Tap("Close Button");
		Assert.Equal(GameState.Settings, G.gameState);
		Assert.True(Shown("Music Button"));
		Assert.False(Shown("Close Button"));
	}

	[Fact]
	public void BackKeyInEachState()
	{
		Tap("Settings Button");
		Back();
		Assert.Equal(GameState.Menu, G.gameState);
		Frames(1.1f);
		Tap("Settings Button");
		Tap("Credits Button");
		Back();
		Assert.Equal(GameState.Settings, G.gameState);
		Back();
		Frames(1.1f);
		StartRound();
		Back();
		Assert.Equal(GameState.Pause, G.gameState);
		Assert.Equal(0, Time.timeScale);
		Back();
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Equal(1, Time.timeScale);
		// Four seconds without taps ends the round, so the title's share button is on screen
		// again.
		Frames(4);
		Tap("TW Share Button");
		Frames(0.1f);
		Assert.Equal(GameState.TwitterAuth, G.gameState);
		Back();
		Frames(0.1f);
		Assert.Equal(GameState.Menu, G.gameState);
		// Leaving the PIN screen removes its GUI controls. A second back press on the title asks
		// the engine to quit.
		Assert.Empty(Engine.GuiControls);
		Assert.False(Engine.QuitRequested);
		Back();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void AdBannerShownInMenuHiddenInRound()
	{
		Assert.Contains("Ads: banner shown", Printed());
		StartRound();
		Assert.Contains("Ads: banner hidden", Printed());
		// 3.5 s without taps is enough for the round to end, and the title shows the banner again.
		Frames(3.5f);
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.Contains("Ads: banner shown", Printed());
	}
}
