/*
 * Tests of play within a round: jumping out between rings by tapping, rings dropping back on the
 * beat, scores and pickups, the level change after 56 beats, falling into the hole, pause, resume
 * and restart, and the recording calls made around a round.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
	[Fact]
	public void TapJumpsOutRingsFallScoreGrowsPickupAdds100()
	{
		StartRound();
		// A round starts on ring 2, and each tap moves the orb out one ring.
		Assert.Equal(2, G.activeOrbit);
		Tap(Centre);
		Assert.Equal(3, G.activeOrbit);
		int frames = 0;
		// Waits up to 120 frames (2 s) for the orb to drop back from ring 3.
		for (; G.activeOrbit == 3 && frames < 120; frames++)
			Engine.Frame(Dt);
		Assert.Equal(2, G.activeOrbit);
		// After that drop, the orb stays on ring 2 for two beats. The check runs 2 frames before
		// that mark, then 1 frame after it, when it has dropped to ring 1.
		Frames(Beat * 2 - 2 * Dt);
		Assert.Equal(2, G.activeOrbit);
		Frames(3 * Dt);
		Assert.Equal(1, G.activeOrbit);
		Tap(Centre);
		Assert.True(G.playScores > 1.5f);
		Assert.Equal(((int)G.playScores).ToString(), G.scoresUIController.scoresLabel.text);
		// A scores pickup placed on the orb adds 100 to roundScores. The label shows the whole
		// part of playScores plus those 100.
		PlaceOnOrb(G.objectGenerator.scoresPrefab);
		Frames(0.1f);
		Assert.Equal(100, G.roundScores);
		Assert.Contains("+100", Labels);
		Assert.Equal(((int)G.playScores + 100).ToString(), G.scoresUIController.scoresLabel.text);
		Assert.Equal((int)G.playScores + 100, Data.scoreFromLastGame);
	}

	[Fact]
	public void LevelTwoBeginsWithSpeedUpAfter56BeatsAndChange()
	{
		StartRound();
		// Enough extra lives that no collision can end the round during the long run below.
		G.extraLifes = 1000;
		// Stops 0.2 s before the 56-beat mark, then runs 0.4 s past it, when the pre-level-up
		// sound plays and object generation stops. Level 2 begins eight beats later.
		Survive(Beat * 56 - 0.2f);
		Assert.Equal(1, G.level);
		Assert.True(G.objectGenerator.canGenerateObjects);
		Printed();
		Survive(0.4f);
		Assert.Contains("sound: before_level_up", Printed());
		Assert.False(G.objectGenerator.canGenerateObjects);
		Survive(Beat * 8 - 0.4f);
		Assert.Equal(1, G.level);
		Survive(0.4f);
		Assert.Equal(2, G.level);
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Contains("LEVEL 2", Labels);
		// The level 1 speed of 3.25 times 1.2 gives 3.9 for level 2.
		Assert.Equal(3.25f * 1.2f, G.playerAngleSpeed, 4);
		Assert.Equal(G.playerAngleSpeed, Orb.angleSpeed, 4);
		Survive(1.5f);
		Assert.Contains("SPEED UP", Labels);
		Assert.Contains("sound: voice_speed_up", Printed());
		Tap("Pause Button");
		Tap("Restart Button");
		// Restarting resets the level, trigger level, speed and generation type to their level 1
		// values.
		Assert.Equal(1, G.level);
		Assert.Equal(1, G.triggerLevel);
		Assert.Equal(3.25f, G.playerAngleSpeed);
		Assert.Equal(ObjectGenerator.ObjectGenerationType.Normal, G.objectGenerator.generationType);
		Frames(1);
		Assert.Contains("sound: voice_level_1", Printed());
	}

	[Fact]
	public void FallingIntoHoleEndsRoundAndSavesBest()
	{
		StartRound();
		// With no taps, the orb falls into the hole within four beats.
		Frames(Beat * 4 + 0.1f);
		Assert.Equal(GameState.Over, G.gameState);
		Assert.Contains("sound: player_hole_death", Printed());
		Frames(0.5f);
		// Half a second into the death animation, the orb is partly shrunk and partly faded, with
		// neither value at its start or end.
		Assert.InRange(G.player.transform.localScale.x, 0.05f, 0.9f);
		Assert.InRange(G.player.GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
		Frames(1f);
		Assert.Equal(GameState.Menu, G.gameState);
		int score = Data.scoreFromLastGame;
		Assert.True(score > 0);
		Assert.Equal(score, PlayerPrefs.GetInt("OSScoresRecord"));
		Assert.Contains("OSScoresRecord\t" + score, File.ReadAllLines(Prefs));
		Assert.Equal(score.ToString(), G.scoresUIController.hiscoresLabel.text);
	}

	[Fact]
	public void PauseResumeRestartQuit()
	{
		StartRound();
		Tap(Centre);
		Tap("Pause Button");
		Assert.Equal(GameState.Pause, G.gameState);
		Assert.Equal(0, Time.timeScale);
		float score = G.playScores;
		// While paused, timeScale is 0, so 3 s of frames neither drop the orb from ring 3 nor add
		// to the score.
		Frames(3);
		Assert.Equal(3, G.activeOrbit);
		Assert.Equal(score, G.playScores);
		Tap("Resume Button");
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Equal(1, Time.timeScale);
		Frames(1);
		Assert.True(G.playScores > score);
		Tap("Pause Button");
		Assert.NotEmpty(G.collidableObjects);
		Printed();
		Tap("Restart Button");
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Empty(G.collidableObjects);
		// Restart does not report the score to the leaderboard; the Quit button at the end does.
		Assert.DoesNotContain("reported to leaderboard", Printed());
		Assert.Equal(0, G.roundScores);
		// Frames run after the restart tap, so playScores has already grown slightly above 0.
		Assert.InRange(G.playScores, 0, 0.05f);
		Assert.Equal(2, G.activeOrbit);
		Tap("Pause Button");
		Printed();
		Tap("Quit Button");
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.Contains("reported to leaderboard", Printed());
	}

	[Fact]
	public void RecordingFollowsRound()
	{
		Tap("Settings Button");
		Tap("Recording Button");
		Assert.True(Data.RecordingEnabled());
		Assert.Equal(1, PlayerPrefs.GetInt("OSRecordingEnabled"));
		Back();
		Frames(1.1f);
		Printed();
		StartRound();
		// Lines is used so the check needs an exact line, because "Everyplay: recording paused"
		// also contains this text.
		Assert.Contains("Everyplay: recording", Lines());
		Tap("Pause Button");
		Assert.Contains("Everyplay: recording paused", Printed());
		Tap("Resume Button");
		Assert.Contains("Everyplay: recording", Lines());
		Frames(4);
		Assert.Equal(GameState.Menu, G.gameState);
		Assert.Contains("Everyplay: stopped, saved recording", Printed());
		Frames(1.1f);
		Tap("Watch Replay Button");
		Assert.Contains("Everyplay: playing recording", Printed());
	}
}
