// Stand-in for the game engine's audio: nothing sounds; what would sound is printed (clip names),
// so that muting can be seen.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool muted;

		public bool mute
		{
			get { return muted; }
			set
			{
				if (muted != value)
					Console.WriteLine("audio: " + (value ? "muted" : "unmuted"));
				muted = value;
			}
		}

		public void Play() { Console.WriteLine("audio: play " + (clip == null ? "nothing" : clip.name) + (muted ? " (muted)" : "")); }
		public void Stop() { Console.WriteLine("audio: stop"); }
		public void Pause() { Console.WriteLine("audio: pause"); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound: " + (clip == null ? "nothing" : clip.name)); }
	}
}
