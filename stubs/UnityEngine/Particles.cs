// Stand-in for Unity's particles (legacy ParticleEmitter/Animator/Renderer and ParticleSystem):
// nothing is drawn, but emitters count their live particles and systems keep time.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, startEnergy, size;
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true, emit = true;
		public float minEmission = 10f, maxEmission = 10f, minEnergy = 3f, maxEnergy = 3f, minSize = 0.1f, maxSize = 0.1f;
		public Vector3 worldVelocity;
		List<Particle> live = new List<Particle>();
		float pending;

		public int particleCount { get { return live.Count; } }
		public Particle[] particles { get { return live.ToArray(); } set { live = new List<Particle>(value); } }
		public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				live.Add(new Particle { position = transform.position, velocity = worldVelocity, size = Random.Range(minSize, maxSize), energy = e, startEnergy = e });
			}
		}

		protected internal override void EngineTick(float dt)
		{
			if (!enabled) return;
			for (int i = live.Count - 1; i >= 0; i--)
			{
				var p = live[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy <= 0) live.RemoveAt(i); else live[i] = p;
			}
			if (!emit) return;
			pending += Random.Range(minEmission, maxEmission) * dt;
			int n = (int)pending;
			pending -= n;
			Emit(n);
		}
	}

	public class ParticleAnimator : Component
	{
		/// <summary>
		/// Only stored: this stub never applies it, while Unity's ParticleAnimator accelerates
		/// particles by it.
		/// </summary>
		public Vector3 force;
	}

	public class ParticleRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f, playbackSpeed = 1f, emissionRate = 10f;
		[System.NonSerialized] public float time;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		bool playing, started;
		float count;

		public bool isPlaying { get { return playing || (!started && playOnAwake); } }
		public int particleCount { get { return (int)count; } }
		public void Play() { if (!playing) time = 0; playing = started = true; }
		public void Stop() { playing = false; started = true; }
		public void Clear() { count = 0; }

		protected internal override void EngineTick(float dt)
		{
			if (!started) { started = true; if (playOnAwake) playing = true; }
			// Unlike Unity, no particles are kept: the count decays by count*dt/startLifetime, so
			// 10 with a lifetime of 5 and dt 0.1 gives 9.8.
			if (count > 0) count = Mathf.Max(0, count - count * dt / Mathf.Max(startLifetime, 0.0001f));
			if (!playing) return;
			dt *= playbackSpeed;
			time += dt;
			if (enableEmission && time <= duration) count += emissionRate * dt;
			if (time >= duration)
			{
				if (loop) time -= duration;
				else if (time >= duration + startLifetime) { playing = false; time = 0; }
			}
		}
	}
}
