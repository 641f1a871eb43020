// Stand-in for the Unity engine: audio. Nothing is heard; what played is kept for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name = "clip", float length = 1f)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public float maxDistance = 500f;
		[NonSerialized] public List<AudioClip> Played = new List<AudioClip>();
		[NonSerialized] public List<float> PlayedVolumes = new List<float>();

		public void Play() { PlayOneShot(clip, volume); }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			Played.Add(clip);
			PlayedVolumes.Add(volumeScale);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		[NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			// Any name is accepted and gives true. Unity returns false for a parameter the mixer
			// does not expose.
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
