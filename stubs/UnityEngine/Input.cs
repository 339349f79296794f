// Stand-in for the game engine's input, preferences, log and application services. The host feeds
// touches and keys through Engine; PlayerPrefs are kept in memory and saved to the host's file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		/// <summary>Pixels from the bottom-left of the screen.</summary>
		public Vector2 position;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public static class Input
	{
		internal static readonly List<KeyCode> keys = new List<KeyCode>();
		public static bool multiTouchEnabled = true;
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		/// <summary>The host names the file: it is read now, if it exists, and written by Save.</summary>
		public static void Load(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('\t')))
				{
					string[] pair = line.Split('\t', 2);
					values[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair[1]);
				}
			}
		}

		internal static void Clear()
		{
			values.Clear();
			file = null;
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.QuitRequested = true;
		}
	}
}
