// Stand-in for the Unity 3 legacy animation system (Animation, AnimationState, AnimationClip):
// nothing is posed, but states keep time and non-looping ones end after their clip's length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationClip() { }
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
	}

	[System.Serializable]
	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		[System.NonSerialized] public float time, weight;
		[System.NonSerialized] public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
		public float length { get { return clip.length; } }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where a mixing transform limits the state to
		/// animating that transform's part of the hierarchy.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();
		bool started;

		public AnimationState this[string name] { get { StateOf(clip); return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			var s = new AnimationState(clip, newName);
			states.Add(s);
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }

		AnimationState StateOf(AnimationClip c)
		{
			if (c == null) return null;
			var s = states.Find(x => x.clip == c) ?? states.Find(x => x.name == c.name);
			if (s == null) states.Add(s = new AnimationState(c, c.name));
			return s;
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Begin(StateOf(clip), mode); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode) { return Begin(this[name], mode); }
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored: the named state starts at full weight at once, unlike Unity,
		/// which fades it in and the other states out over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Blend(string name) { Blend(name, 1f); }
		/// <summary>
		/// fadeLength is ignored here, so the weight jumps to targetWeight at once, whereas Unity
		/// moves it there over fadeLength seconds.
		/// </summary>
		public void Blend(string name, float targetWeight, float fadeLength = 0.3f) { var s = this[name]; if (s != null) { if (!s.enabled) s.time = 0; s.enabled = true; s.weight = targetWeight; } }
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[name];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Begin(s, mode); else queued.Add(name);
			return s;
		}

		bool Begin(AnimationState s, PlayMode mode)
		{
			if (s == null) return false;
			foreach (var o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void Stop() { queued.Clear(); foreach (var s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }

		protected internal override void EngineTick(float dt)
		{
			if (!enabled) return;
			if (!started) { started = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
			foreach (var s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				var wm = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if ((wm == WrapMode.Default || wm == WrapMode.Once) && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
				{ s.enabled = false; s.time = 0; }
				else if (wm == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
			}
			if (queued.Count > 0 && !isPlaying) { var n = queued[0]; queued.RemoveAt(0); Begin(this[n], PlayMode.StopSameLayer); }
		}

	}
}
