/*
 * Runs one effect placed in the world, with its own animations and particle systems. Initialize
 * must come first, then StartProcess plays everything. LateUpdate applies the effect once at a set
 * time, stops the effect when its duration runs out, and destroys the object once no particles
 * remain. Each LocalicedEffectParticleSystem wraps one emitter instance parented under the effect.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class LocalicedEffectParticleSystem
{
	public UnityEngine.GameObject prefab;

	private UnityEngine.GameObject systemObject;

	private UnityEngine.Transform system;

	/// <summary>
	/// True only if the prefab's emitter had emit on; unusable systems ignore start and stop and
	/// count as dead.
	/// </summary>
	private bool systemUsable;

	public virtual void Initialize(UnityEngine.GameObject father)
	{
		systemObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab, father.transform.position, father.transform.rotation);
		system = systemObject.transform;
		system.parent = father.transform;
		// Records the prefab's setting, then turns emission off until StartEmittingParticles is
		// called.
		systemUsable = ((UnityEngine.ParticleEmitter)system.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit;
		((UnityEngine.ParticleEmitter)system.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = false;
	}

	public virtual void StartEmittingParticles()
	{
		if (!systemUsable)
		{
			return;
		}
		((UnityEngine.ParticleEmitter)system.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = true;
	}

	public virtual void StopEmittingParticles()
	{
		if (!systemUsable)
		{
			return;
		}
		((UnityEngine.ParticleEmitter)system.GetComponent(typeof(UnityEngine.ParticleEmitter))).emit = false;
	}

	public virtual bool SystemStillsAlive()
	{
		// True only when the transform still exists, the system is usable and at least one
		// particle is live.
		return (system != null ? (!systemUsable ? 0 : (Extensions.get_length(((UnityEngine.ParticleEmitter)system.GetComponent(typeof(UnityEngine.ParticleEmitter))).particles) <= 0 ? 0 : 1)) : 0) != 0;
	}

	public virtual UnityEngine.GameObject GetObject()
	{
		return systemObject;
	}
}

[Serializable]
public class LocalicedEffect : UnityEngine.MonoBehaviour
{
	public float timeToApplyEffect;

	public LocalicedEffectAnimation[] animations;

	public LocalicedEffectParticleSystem[] particleSystems;

	private bool alive;

	private float timePrev;

	private float time;

	private Effect effect;

	private EntityManager manager;

	private Weapon weapon;

	public virtual void Start()
	{
	}

	public virtual void Initialize(Effect eff, EntityManager man, Weapon newWeapon)
	{
		effect = eff;
		manager = man;
		weapon = newWeapon;
		int i = 0;
		LocalicedEffectAnimation[] anims = animations;
		int animCount = anims.Length;
		for (; i < animCount; i++)
		{
			anims[i].Initialize(gameObject);
		}
		int j = 0;
		LocalicedEffectParticleSystem[] systems = particleSystems;
		int systemCount = systems.Length;
		for (; j < systemCount; j++)
		{
			systems[j].Initialize(gameObject);
		}
		// alive gates the timing branch of LateUpdate; time starts again from zero on each
		// Initialize.
		alive = true;
		timePrev = 0f;
		time = 0f;
	}

	public virtual void StartProcess()
	{
		int i = 0;
		LocalicedEffectAnimation[] anims = animations;
		int animCount = anims.Length;
		for (; i < animCount; i++)
		{
			anims[i].PlayAnimation();
		}
		int j = 0;
		LocalicedEffectParticleSystem[] systems = particleSystems;
		int systemCount = systems.Length;
		for (; j < systemCount; j++)
		{
			systems[j].StartEmittingParticles();
		}
	}

	/// <summary>
	/// Destroys the animation objects at once but only stops emission, so live particles can finish
	/// before LateUpdate removes the object.
	/// </summary>
	public virtual void StopProcess()
	{
		int i = 0;
		LocalicedEffectAnimation[] anims = animations;
		int animCount = anims.Length;
		for (; i < animCount; i++)
		{
			UnityEngine.Object.Destroy(anims[i].GetObject());
		}
		int j = 0;
		LocalicedEffectParticleSystem[] systems = particleSystems;
		int systemCount = systems.Length;
		for (; j < systemCount; j++)
		{
			systems[j].StopEmittingParticles();
		}
		alive = false;
	}

	public virtual void LateUpdate()
	{
		if (alive)
		{
			timePrev = time;
			time += UnityEngine.Time.deltaTime;
			// A crossing test, so ReceiveEffect fires once, on the frame time passes the
			// threshold: with 0.5, times 0.48 then 0.51 fire. A threshold of 0 or less never
			// fires, because timePrev starts at 0.
			if (timePrev < timeToApplyEffect && time >= timeToApplyEffect)
			{
				manager.ReceiveEffect(effect);
			}
			// When the duration is reached the effect stops and the particle check below runs in
			// the same frame; otherwise this frame ends here.
			if (time >= effect.localicedDuration)
			{
				StopProcess();
			}
			else
			{
				return;
			}
		}
		// This flag is true when at least one system still has particles.
		bool anySystemAlive = false;
		// Reached once alive is false. Systems without particles have their objects destroyed, and
		// when none is left alive the whole effect object is destroyed.
		LocalicedEffectParticleSystem[] systems = particleSystems;
		int count = systems.Length;
		for (int i = 0; i < count; i++)
		{
			if (systems[i].SystemStillsAlive())
			{
				if (!anySystemAlive)
				{
					anySystemAlive = true;
				}
			}
			else
			{
				UnityEngine.Object.Destroy(systems[i].GetObject());
			}
		}
		if (!anySystemAlive)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
