// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): nothing is heard, but a
// playing source keeps time and stops when its clip's length has passed, unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples, channels = 1, frequency = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause;
		[System.NonSerialized] public float time;
		bool playing, paused, awoken;
		List<float> oneShots = new List<float>();

		public bool isPlaying { get { return (playing && !paused) || oneShots.Count > 0; } }
		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { time = clip == null ? 0 : (float)value / clip.frequency; } }

		public void Play() { if (!paused) time = 0; playing = clip != null; paused = false; }
		/// <summary>
		/// The delay is ignored and playback starts at once, unlike Unity, which holds the start
		/// back by the given delay in samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = paused = false; time = 0; oneShots.Clear(); }
		public void Pause() { if (playing) paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add(clip.length); }

		protected internal override void OnEngineAdded() { awoken = true; }

		protected internal override void EngineTick(float dt)
		{
			if (!awoken) { awoken = true; if (playOnAwake && clip != null) Play(); }
			if (AudioListener.pause && !ignoreListenerPause) return;
			float step = dt * Mathf.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= step) <= 0) oneShots.RemoveAt(i);
			if (!playing || paused) return;
			time += step;
			if (clip == null || time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length; else { playing = false; time = 0; }
		}
	}
}
