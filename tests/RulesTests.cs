/*
 * Tests of the touch dispatcher's ordering rules, the power-ups, the deadly ring, record tracking,
 * the stage table and the HSV and HSL colour conversions. Probe is a touch delegate that logs
 * every call into a shared list, so the order of calls across delegates can be checked. Private
 * game methods that start power-ups are called by reflection through GameTest.Call.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	class Probe : TouchTargetedDelegate
	{
		readonly string name;
		readonly bool accepts;
		readonly List<string> log;
		public Probe(string name, bool accepts, List<string> log) { this.name = name; this.accepts = accepts; this.log = log; }
		/// <summary>
		/// The return value claims the finger. In the log below, only probes that returned true get
		/// later phases for that finger.
		/// </summary>
		public bool TouchBegan(Vector2 p, int f) { log.Add(name + " began " + f); return accepts; }
		public void TouchMoved(Vector2 p, int f) => log.Add(name + " moved " + f);
		public void TouchEnded(Vector2 p, int f) => log.Add(name + " ended " + f);
		public void TouchCanceled(Vector2 p, int f) => log.Add(name + " canceled " + f);
	}

	[Fact]
	public void DispatcherOrdersByPrioritySwallowsAndHoldsFingers()
	{
		var log = new List<string>();
		var dispatcher = Object.FindObjectOfType<TouchDispatcher>();
		// Probes are added out of priority order. The expected log shows calls go by ascending
		// priority, and equal priorities go in the order added: late5 before next5.
		dispatcher.addTargetedDelegate(new Probe("late5", true, log), 5, false);
		dispatcher.addTargetedDelegate(new Probe("swallow7", true, log), 7, true);
		dispatcher.addTargetedDelegate(new Probe("declineSwallow6", false, log), 6, true);
		dispatcher.addTargetedDelegate(new Probe("first0", true, log), 0, false);
		dispatcher.addTargetedDelegate(new Probe("next5", true, log), 5, false);
		var at = new Vector2(10, 10);
		Engine.Touch(0, at, TouchPhase.Began);
		Engine.Frame(Dt);
		Engine.Touch(0, at, TouchPhase.Moved);
		// Finger 1 was never begun, so its Ended reaches no probe.
		Engine.Touch(1, at, TouchPhase.Ended);
		Engine.Frame(Dt);
		Engine.Touch(0, at, TouchPhase.Canceled);
		Engine.Frame(Dt);
		Engine.Touch(0, at, TouchPhase.Ended);
		Engine.Frame(Dt);
		// declineSwallow6 returned false, so it gets no moved or canceled calls. swallow7 is last,
		// so its swallowing hides nothing. The Ended after Canceled logs nothing, because
		// cancelling released finger 0.
		Assert.Equal(new[] {
			"first0 began 0", "late5 began 0", "next5 began 0", "declineSwallow6 began 0", "swallow7 began 0",
			"first0 moved 0", "late5 moved 0", "next5 moved 0", "swallow7 moved 0",
			"first0 canceled 0", "late5 canceled 0", "next5 canceled 0", "swallow7 canceled 0" }, log);
		Assert.Equal(GameState.Menu, G.gameState);
		Vector2 settings = Element("Settings Button").GetScreenRect().center;
		Engine.Touch(0, settings, TouchPhase.Began);
		Engine.Frame(Dt);
		// The touch begins on the button but ends at the centre, which does not open settings.
		Engine.Touch(0, Centre, TouchPhase.Ended);
		Engine.Frame(Dt);
		Assert.Equal(GameState.Menu, G.gameState);
		Tap(settings);
		Assert.Equal(GameState.Settings, G.gameState);
		// Only first0 logs from the 14th entry on. Something ahead of late5 in the dispatch order
		// swallows touches that begin on the button.
		Assert.Equal(new[] { "first0 began 0", "first0 ended 0", "first0 began 0", "first0 ended 0" }, log.GetRange(13, log.Count - 13));
	}

	[Fact]
	public void PowerupsShieldAbsorbsOneEnemyDoubleScoresHyperJumpHarmless()
	{
		StartRound();
		Tap(Centre);
		// The multiplier doubles the next pickup's 100 points, giving 200.
		Call(G, "BeginScoresMulti");
		Assert.True(G.scoresUIController.multiplierLabel.enabled);
		PlaceOnOrb(G.objectGenerator.scoresPrefab);
		Frames(0.1f);
		Assert.Equal(200, G.roundScores);
		// The shield counts as one extra life. The enemy collision uses it up and the round goes
		// on.
		Call(G, "BeginShield");
		Assert.Equal(1, G.extraLifes);
		Assert.True(Orb.shieldIcon.activeSelf);
		var enemy = PlaceOnOrb(G.objectGenerator.enemyPrefab);
		Frames(0.1f);
		Assert.Equal(FlyingObject.AliveState.DeadByCollision, enemy.alive);
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Equal(0, G.extraLifes);
		Assert.False(Orb.shieldIcon.activeSelf);
		// With no lives left, the hyper-jump enemy still dies on contact without ending the round.
		Call(G, "BeginHyperJump");
		enemy = PlaceOnOrb(G.objectGenerator.enemyPrefab);
		Frames(0.05f);
		Assert.Equal(FlyingObject.AliveState.DeadByCollision, enemy.alive);
		Assert.Equal(GameState.Game, G.gameState);
		Frames(2);
		Assert.Equal(GameState.Game, G.gameState);
		Tap(Centre);
		Tap(Centre);
		Frames(3.1f);
		// The range allows for a ring drop during the 3.1 s wait.
		Assert.InRange(G.activeOrbit, 4, 5);
		Call(G, "BeginHyperJump");
		Tap("Pause Button");
		Tap("Restart Button");
		// Restarting during a hyper jump puts both multipliers back to 1.
		Assert.Equal(1, G.deltaMulti);
		Assert.Equal(1, G.scoresMulti);
	}

	[Fact]
	public void DeadlyRingEndsRoundUnlessShieldSavesOnce()
	{
		StartRound();
		Call(G, "BeginShield");
		for (int i = 0; i < 4; i++)
			Tap(Centre);
		// The shield is used up during these four taps while the round goes on; the next tap,
		// without it, ends the round.
		Assert.Equal(GameState.Game, G.gameState);
		Assert.Equal(5, G.activeOrbit);
		Assert.Equal(0, G.extraLifes);
		Assert.False(Orb.shieldIcon.activeSelf);
		Tap(Centre);
		Assert.Equal(GameState.Over, G.gameState);
		Frames(1);
		Assert.Equal(GameState.Menu, G.gameState);
	}

	[Fact]
	public void FirstScoreIsNotBeatenSecondRoundBeatsIt()
	{
		StartRound();
		Printed();
		Frames(1.5f);
		Assert.True(Data.scoreFromLastGame > 0);
		// A first score beats no earlier record, yet it is stored as a new record without the
		// voice line.
		Assert.False(Data.RecordBeaten());
		Assert.False(G.scoresUIController.newRecordLabel.enabled);
		Frames(2.5f);
		Assert.True(Data.IsNewRecord());
		Assert.DoesNotContain("voice_new_record", Printed());
		Frames(1.1f);
		int record = Data.ScoresRecord();
		StartRound();
		Tap(Centre);
		Assert.False(Data.RecordBeaten());
		Frames(record + 1);
		Assert.True(Data.RecordBeaten());
		Assert.True(G.scoresUIController.newRecordLabel.enabled);
		Frames(0.5f);
		// Splitting on the sound text gives 2 pieces, so it was printed exactly once.
		Assert.Equal(2, Printed().Split("sound: voice_new_record").Length);
	}

	[Fact]
	public void StageChoiceFollowsLevelTable()
	{
		var gen = G.objectGenerator;
		// Repeated 50 times so that any random choice at these trigger levels would show up; the
		// results stay fixed.
		for (int i = 0; i < 50; i++)
		{
			G.triggerLevel = 1;
			gen.ChangeAttackStage();
			Assert.Equal(ObjectGenerator.ObjectGenerationType.Normal, gen.generationType);
			G.triggerLevel = 5;
			gen.ChangeAttackStage();
			Assert.Equal(ObjectGenerator.ObjectGenerationType.Figures345, gen.generationType);
		}
		// A line generated at angle 0 with 0.3 gives four enemies, each with the radius of the
		// ring it is on.
		var line = (List<GameObject>)Call(gen, "GenerateEnemyLine", 0f, 0.3f);
		Assert.Equal(4, line.Count);
		foreach (var fo in line.ConvertAll(go => go.GetComponent<FlyingObject>()))
			Assert.Equal(G.orbits[fo.orbitId], fo.orbit);
	}

	[Fact]
	public void ColourConversions()
	{
		// Hue is in degrees and saturation and value run from 0 to 1. The comparison is exact, so
		// results must come out as exact floats. A hue of 360 wraps back to red.
		void Rgb(float h, float s, float v, float r, float g, float b)
		{
			Color c = ColorUtils.ColorRGBFromHSV(new ColorUtils.ColorHSV(h, s, v));
			Assert.Equal(new[] { r, g, b, 1 }, new[] { c.r, c.g, c.b, c.a });
		}
		Rgb(0, 1, 1, 1, 0, 0);
		Rgb(120, 1, 1, 0, 1, 0);
		Rgb(240, 1, 1, 0, 0, 1);
		Rgb(360, 1, 1, 1, 0, 0);
		Rgb(30, 1, 1, 1, 0.5f, 0);
		Rgb(150, 1, 1, 0, 1, 0.5f);
		Rgb(270, 1, 1, 0.5f, 0, 1);
		Rgb(60, 1, 0.5f, 0.5f, 0.5f, 0);
		Rgb(200, 0, 0.5f, 0.5f, 0.5f, 0.5f);
		// Hue comes back as a fraction of a turn. For (0.25, 0, 0.5), max is 0.5 and min is 0, so
		// l = 0.25, s = 0.5 / 0.5 = 1, and h = 270 / 360 = 0.75.
		void Hsl(Color c, float h, float s, float l)
		{
			ColorUtils.ColorHSL hsl = ColorUtils.ColorRGBToHSL(c);
			Assert.Equal(h, hsl.h, 4);
			Assert.Equal(s, hsl.s, 4);
			Assert.Equal(l, hsl.l, 4);
		}
		Hsl(new Color(1, 0, 0, 1), 0, 1, 0.5f);
		Hsl(new Color(0, 1, 0, 1), 1 / 3f, 1, 0.5f);
		Hsl(new Color(0, 0, 1, 1), 2 / 3f, 1, 0.5f);
		Hsl(new Color(0.5f, 0.5f, 0.5f, 1), 0, 0, 0.5f);
		Hsl(new Color(1, 0.5f, 0.5f, 1), 0, 1, 0.75f);
		Hsl(new Color(0.25f, 0, 0.5f, 1), 0.75f, 1, 0.25f);
	}
}
