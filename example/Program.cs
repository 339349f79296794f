// The console host: builds the scene, then runs frames at 60 a second and turns the commands read
// from standard input into taps, the back key and typed text, and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Every command advances time only in steps of this one frame.
	/// </summary>
	const float Dt = 1f / 60;
	const string Usage = "commands: tap NAME | tap X Y | back | type TEXT | wait SECONDS | screen";

	static int Main(string[] args)
	{
		// The invariant culture makes parsed wait and tap numbers and printed positions use a dot
		// whatever the system locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string prefs = "game.prefs";
		// Any other argument, or a flag with no value after it, prints the usage and exits with 2;
		// a seed that is not an integer makes int.Parse throw.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
			else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else
			{
				Console.Error.WriteLine("usage: Example [--seed N] [--prefs FILE]");
				return 2;
			}
		}
		PlayerPrefs.Load(prefs);
		GameScene.Build();
		// One frame runs before the first command is read.
		Engine.Frame(Dt);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without an echo.
			if (line.Length == 0 || line[0] == '#') continue;
			Console.WriteLine("> " + line);
			int sp = line.IndexOf(' ');
			// Splits at the first space: "tap Resume Button" gives cmd "tap" and arg "Resume
			// Button".
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (cmd)
			{
				case "tap":
					var at = Where(arg);
					if (at == null) Console.WriteLine("nothing on screen called " + arg);
					else Tap(at.Value);
					break;
				case "back":
					Engine.KeyDown(KeyCode.Escape);
					Engine.Frame(Dt);
					break;
				case "type":
					Engine.Type(arg);
					Engine.Frame(Dt);
					break;
				// Rounded to whole frames, so 0.5 s runs 30; an unparsable number falls to default
				// and prints the usage.
				case "wait" when float.TryParse(arg, out float seconds):
					for (int n = (int)Math.Round(seconds * 60); n > 0 && !Engine.QuitRequested; n--) Engine.Frame(Dt);
					break;
				case "screen":
					Screenshot();
					break;
				default:
					Console.WriteLine(Usage);
					break;
			}
		}
		return 0;
	}

	/// <summary>
	/// Began and Ended go in separate frames, so each tap lasts two frames, always on finger 0.
	/// </summary>
	static void Tap(Vector2 at)
	{
		Engine.Touch(0, at, TouchPhase.Began);
		Engine.Frame(Dt);
		Engine.Touch(0, at, TouchPhase.Ended);
		Engine.Frame(Dt);
	}

	// A pixel position "X Y", the middle of a visible element of that name, or of a GUI control with that text.
	static Vector2? Where(string arg)
	{
		var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y)) return new Vector2(x, y);
		var element = Visible<GUITexture>().Cast<GUIElement>().Concat(Visible<GUIText>()).FirstOrDefault(e => e.gameObject.name == arg);
		if (element != null) return element.GetScreenRect().center;
		foreach (var c in Engine.GuiControls)
			if (c.text == arg) return new Vector2(c.rect.center.x, Screen.height - c.rect.center.y);
		return null;
	}

	static IEnumerable<T> Visible<T>() where T : GUIElement
		=> UnityEngine.Object.FindObjectsOfType<T>().Where(e => e.enabled && e.gameObject.activeInHierarchy);

	static string Px(Rect r) => $"({r.center.x:0}, {r.center.y:0})";

	static void Screenshot()
	{
		foreach (var t in Visible<GUIText>())
			Console.WriteLine($"  text {t.gameObject.name}: \"{t.text.Replace("\n", "\\n")}\" at {Px(t.GetScreenRect())}");
		foreach (var b in Visible<GUITexture>())
		{
			var handler = b.GetComponent<TouchButtonHandler>();
			if (handler == null) continue;
			// A toggle reads on when its current texture is its onTexture.
			string state = handler is SpriteTouchButtonHandler toggle ? (b.texture == toggle.onTexture ? " on" : " off") : "";
			Console.WriteLine($"  button {b.gameObject.name}{state} at {Px(b.GetScreenRect())}");
		}
		foreach (var c in Engine.GuiControls)
			Console.WriteLine($"  gui {c.kind}: \"{c.text}\" at ({c.rect.center.x:0}, {Screen.height - c.rect.center.y:0})");
		foreach (var fo in UnityEngine.Object.FindObjectsOfType<FlyingObject>())
		{
			var p = fo.transform.position;
			Console.WriteLine($"  object {fo.type} {fo.alive} at ({p.x:0.00}, {p.y:0.00}) orbit {fo.orbitId}");
		}
	}
}
