// Stand-in for the game engine's legacy animation: clips have a length and events; playing a clip
// advances it in scaled time and calls each event's method on every script of the object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip playing;
		float elapsed;

		public bool isPlaying { get { return playing != null; } }

		/// <summary>
		/// The newName argument is ignored in this stub, so Play finds the clip only by the clip's
		/// own name; Unity registers the clip under newName.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName) { clips.Add(clip); }

		public bool Play() { return Play(clip == null ? null : clip.name); }

		public bool Play(string name)
		{
			playing = clips.FirstOrDefault(c => c.name == name) ?? (clip != null && clip.name == name ? clip : null);
			elapsed = 0;
			if (playing != null)
				Fire(-1, 0);
			return playing != null;
		}

		public void Stop() { playing = null; }

		internal override void SetLive(bool value)
		{
			if (value == live)
				return;
			base.SetLive(value);
			if (!value)
				Stop();
			else if (playAutomatically && clip != null)
				Play();
		}

		internal void Advance(float dt)
		{
			if (playing == null || dt <= 0)
				return;
			float from = elapsed;
			elapsed += dt;
			AnimationClip current = playing;
			if (elapsed >= current.length)
				playing = null;
			Fire(from, System.Math.Min(elapsed, current.length), current);
		}

		void Fire(float after, float upTo, AnimationClip current = null)
		{
			foreach (AnimationEvent e in (current ?? playing).events.Where(e => e.time > after && e.time <= upTo).ToList())
				Engine.SendEvent(gameObject, e.functionName);
		}
	}
}
