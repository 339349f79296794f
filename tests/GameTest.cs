/*
 * Each test gets a fresh game scene built on its own temporary prefs file, with console output
 * captured so tests can check what the game printed. Anything written to the error stream fails
 * the test when it is disposed. The helpers step the engine at 60 frames a second, send taps
 * through touch phases, find enabled GUI elements by name and reach private members through
 * reflection. The constructor calls Load before any test body runs, and tests may call it again to
 * rebuild the scene on the same prefs file. Tests run one at a time because the console, the
 * engine and the static fields are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected const float Dt = 1f / 60;
	protected static readonly float Beat = GameController.ONE_BEAT_TIME;
	/// <summary>
	/// Middle of the default 720 by 1280 screen.
	/// </summary>
	protected static readonly Vector2 Centre = new Vector2(360, 640);
	/// <summary>
	/// Creates an empty temporary file on construction; Dispose deletes it, and Load in every test
	/// reads from it.
	/// </summary>
	protected readonly string Prefs = Path.GetTempFileName();
	protected GameController G;
	readonly StringWriter output = new StringWriter(), errors = new StringWriter();
	readonly TextWriter stdout = Console.Out, stderr = Console.Error;

	protected GameTest()
	{
		Console.SetOut(output);
		Console.SetError(errors);
		Load();
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		Console.SetError(stderr);
		File.Delete(Prefs);
		// Runs after the console is restored, so a failure here is reported normally; any text the
		// game wrote to Console.Error fails the test.
		Assert.Equal("", errors.ToString());
	}

	/// <summary>A fresh scene on the test's prefs file, run past the logo so input is on.</summary>
	protected void Load(int seed = 1)
	{
		Engine.Reset();
		// Singletons are cleared so the rebuilt scene does not reuse managers from the previous
		// scene or test.
		SetStatic(typeof(DataManager), "sharedInstance", null);
		SetStatic(typeof(FacebookHelper), "sharedInstance", null);
		SetStatic(typeof(GooglePlayGames.PlayGamesPlatform), "instance", null);
		// Seeding makes the game's random choices repeat from run to run; the seed defaults to 1.
		UnityEngine.Random.InitState(seed);
		PlayerPrefs.Load(Prefs);
		G = GameScene.Build();
		// 1.1 seconds is 66 frames, which is enough to get past the logo so input is enabled.
		Frames(1.1f);
	}

	protected static void SetStatic(Type type, string field, object value)
		=> type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

	protected static object Call(object target, string method, params object[] args)
		=> target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);

	protected static DataManager Data => DataManager.SharedDataManager();

	/// <summary>What was printed since the last call.</summary>
	protected string Printed()
	{
		string s = output.ToString();
		output.GetStringBuilder().Clear();
		return s;
	}

	protected string[] Lines() => Printed().Split('\n');

	protected static void Frames(float seconds)
	{
		// Rounds to whole frames: 0.1 s gives 6 frames and Beat * 2 - 2 * Dt is rounded to the
		// nearest frame.
		for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
			Engine.Frame(Dt);
	}

	/// <summary>
	/// Every tap takes two frames, one for Began and one for Ended, so it adds 2 * Dt of game time.
	/// </summary>
	protected static void Tap(Vector2 at)
	{
		Engine.Touch(0, at, TouchPhase.Began);
		Engine.Frame(Dt);
		Engine.Touch(0, at, TouchPhase.Ended);
		Engine.Frame(Dt);
	}

	protected static void Tap(string name) => Tap(Element(name).GetScreenRect().center);

	protected static void TapGui(string text)
	{
		Rect r = Engine.GuiControls.First(c => c.text == text).rect;
		// GUI rects measure y from the top and touches measure it from the bottom, so y is flipped
		// against Screen.height.
		Tap(new Vector2(r.center.x, Screen.height - r.center.y));
	}

	protected static void Back()
	{
		Engine.KeyDown(KeyCode.Escape);
		Engine.Frame(Dt);
	}

	protected static GUIElement Element(string name)
		=> UnityEngine.Object.FindObjectsOfType<GUIElement>().FirstOrDefault(e => e.enabled && e.gameObject.name == name)
			?? throw new Xunit.Sdk.XunitException("nothing on screen called " + name);

	protected static bool Shown(string name)
		=> UnityEngine.Object.FindObjectsOfType<GUIElement>().Any(e => e.enabled && e.gameObject.name == name);

	/// <summary>From the title (first runs): the tips, then the round.</summary>
	protected void StartRound()
	{
		Tap(Centre);
		Tap(Centre);
		Assert.Equal(GameState.Game, G.gameState);
	}

	/// <summary>A round left to fall into the hole, back to the menu.</summary>
	protected void LoseRound()
	{
		StartRound();
		// Gives up after 600 frames (10 s) so a round that never ends fails the assert instead of
		// hanging.
		for (int n = 0; n < 600 && G.gameState != GameState.Menu; n++)
			Engine.Frame(Dt);
		Assert.Equal(GameState.Menu, G.gameState);
		Frames(1.1f);
	}

	/// <summary>Plays on, tapping whenever the orb is low.</summary>
	protected void Survive(float seconds)
	{
		for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
		{
			// Taps only while the orb is below ring 3, in play. A tap uses two frames, so n is
			// lowered once more to keep the total near the requested seconds.
			if (G.gameState == GameState.Game && G.activeOrbit < 3)
			{
				Tap(Centre);
				n--;
			}
			else
				Engine.Frame(Dt);
		}
	}

	protected OrbPlayer Orb => G.player.GetComponent<OrbPlayer>();

	/// <summary>A flying object from that prefab put where the orb is.</summary>
	protected FlyingObject PlaceOnOrb(GameObject prefab)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		var fo = go.GetComponent<FlyingObject>();
		// The object starts at the orb's angle on the orb's ring, moving at the negated player
		// angle speed.
		fo.SetInitialData(Orb.angleNow, -G.playerAngleSpeed, 0, Orb.orbitId, Orb.orbit);
		G.AddGameObjects(new List<GameObject> { go });
		return fo;
	}

	protected string[] Labels => G.pickupLabels.Select(l => l.GetComponent<GUIText>().text).ToArray();
}
