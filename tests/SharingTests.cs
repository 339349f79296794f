/*
 * Tests the share and leaderboard buttons on the title after a lost round, checking the lines
 * printed by those services. ShareResult reads the share result label only while its object is
 * active in the hierarchy, and otherwise gives null.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SharingTests : GameTest
{
	string ShareResult => G.mainMenu.GetComponent<LogoController>().scoreShareResultText.activeInHierarchy
		? ((GUIText)Element("Share Result Label")).text : null;

	[Fact]
	public void FacebookShareAfterRoundPostsScore()
	{
		LoseRound();
		Printed();
		Tap("FB Share Button");
		string printed = Printed();
		Assert.Contains("FB: feed post", printed);
		Assert.Contains("description: I just got " + Data.scoreFromLastGame + " points!", printed);
		Assert.Equal("SCORES SHARED", ShareResult);
		// Sharing a second time posts again.
		Tap("FB Share Button");
		Assert.Contains("description: I just got " + Data.scoreFromLastGame + " points!", Printed());
	}

	[Fact]
	public void TwitterShareAsksPinOnceThenTweets()
	{
		LoseRound();
		int score = Data.scoreFromLastGame;
		Printed();
		Tap("TW Share Button");
		Frames(0.1f);
		Assert.Equal(GameState.TwitterAuth, G.gameState);
		Assert.Equal(new[] { "TextField", "Button" }, Engine.GuiControls.Select(c => c.kind));
		// The authorization page's PIN is taken from the captured output.
		string pin = Regex.Match(Printed(), @"the authorization page shows the PIN (\d+)").Groups[1].Value;
		Assert.NotEmpty(pin);
		// Types a PIN that is sure to differ from the real one.
		Engine.Type("0000000" == pin ? "1111111" : "0000000");
		Engine.Frame(Dt);
		TapGui("Enter PIN");
		Frames(0.1f);
		Assert.Contains("Twitter: wrong PIN", Printed());
		Assert.Equal(GameState.TwitterAuth, G.gameState);
		Assert.NotEmpty(Engine.GuiControls);
		Engine.Type(pin);
		Engine.Frame(Dt);
		TapGui("Enter PIN");
		Frames(0.1f);
		Assert.Contains(":\nI just got " + score + " points!", Printed());
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.Empty(Engine.GuiControls);
		Assert.Equal("SCORES SHARED", ShareResult);

		// Load keeps the same prefs file, so the second share tweets straight away with no PIN
		// screen.
		Load();
		LoseRound();
		Tap("TW Share Button");
		Frames(0.1f);
		Assert.Empty(Engine.GuiControls);
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.Contains(":\nI just got " + Data.scoreFromLastGame + " points!", Printed());
		Assert.Equal("SCORES SHARED", ShareResult);
	}

	[Fact]
	public void LeadersButtonShowsReportedBest()
	{
		LoseRound();
		Printed();
		Tap("Leaders Button");
		Assert.Contains("1. Stand-in Player " + Data.ScoresRecord(), Printed());
	}
}
