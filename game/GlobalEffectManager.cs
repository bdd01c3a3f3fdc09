/*
 * Plays pooled particle bursts and sounds for level-ups and damage, and spawns one-off death and
 * common effects. Each CharacterLevelUpPS group instantiates its prefabs under an owner, records
 * which emitters start switched on, turns continuous emission off, and later bursts those emitters
 * at a reference point on a character. GlobalEffectManager keeps the same kind of pools for good
 * and bad damage and exposes itself through a static Get once Start has run. Starting builds the
 * pools once, and Initialize switches their emission off again, both at start and after each level
 * load.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CharacterLevelUpPS
{
	/// <summary>
	/// Chooses which character reference point DropParticles uses.
	/// </summary>
	public CharacterLevelUpPosType posType;

	public GameObject[] particleSystemPrefabs;

	/// <summary>
	/// Instances of particleSystemPrefabs in the same order, parented to the owner given to
	/// Initialize.
	/// </summary>
	private Transform[] levelUpVisualPS;

	/// <summary>
	/// Holds each instance's emit flag as set in its prefab; only instances whose flag was on get
	/// burst by DropParticles.
	/// </summary>
	private bool[] levelUpVisualPSUsables;

	/// <summary>
	/// Must run before Reset or DropParticles, because it allocates the arrays that both of them
	/// read.
	/// </summary>
	public virtual void Initialize(GameObject owner)
	{
		GameObject instance = null;
		levelUpVisualPS = new Transform[Extensions.get_length(particleSystemPrefabs)];
		levelUpVisualPSUsables = new bool[Extensions.get_length(particleSystemPrefabs)];
		for (int i = 0; i < Extensions.get_length(levelUpVisualPS); i++)
		{
			instance = (GameObject)UnityEngine.Object.Instantiate(particleSystemPrefabs[i], owner.transform.position, owner.transform.rotation);
			instance.transform.parent = owner.transform;
			levelUpVisualPS[i] = instance.transform;
			// Read before Reset clears emit, so this records the prefab's own setting.
			levelUpVisualPSUsables[i] = ((ParticleEmitter)levelUpVisualPS[i].GetComponent(typeof(ParticleEmitter))).emit;
		}
		// Stops continuous emission, so the systems fire only through explicit Emit calls.
		Reset();
	}

	public virtual void Reset()
	{
		for (int i = 0; i < Extensions.get_length(levelUpVisualPS); i++)
		{
			((ParticleEmitter)levelUpVisualPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;
		}
	}

	public virtual void DropParticles(GameObject owner)
	{
		// Stays at the origin if posType matches none of the cases.
		Vector3 position = default(Vector3);
		switch (posType)
		{
		case CharacterLevelUpPosType.TOP:
			position = ((EntityMain)owner.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.TOP).position;
			break;
		case CharacterLevelUpPosType.CENTER:
			position = ((EntityMain)owner.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.CENTER).position;
			break;
		case CharacterLevelUpPosType.BOTTOM:
			position = ((EntityMain)owner.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.BOTTOM).position;
			break;
		}
		for (int i = 0; i < Extensions.get_length(levelUpVisualPS); i++)
		{
			if (levelUpVisualPSUsables[i])
			{
				// Moves the emitter to the reference point before bursting. The count comes from
				// the emitter's own range plus 1, so after truncation maxEmission can be reached:
				// min 5 and max 10 draw from 5.0 to 11.0 and mostly give 5 to 10.
				levelUpVisualPS[i].transform.position = position;
				((ParticleEmitter)levelUpVisualPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)levelUpVisualPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)levelUpVisualPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
			}
		}
	}
}

[Serializable]
public class GlobalEffectManager : MonoBehaviour
{
	/// <summary>
	/// Each group is initialized on this manager's object, so its instances are children of it.
	/// </summary>
	public CharacterLevelUpPS[] levelUpVisualPSGroups;

	public SoundLibrary levelUpSound;

	public GameObject[] damageBadVisualPSPrefabs;

	public SoundLibrary damageBadSound;

	public GameObject[] damageGoodVisualPSPrefabs;

	public SoundLibrary damageGoodSound;

	public GameObject[] deathExplosionEffects;

	public GameObject[] commonEffectsPrefabs;

	/// <summary>
	/// Pooled instances of the bad-damage prefabs, in step with damageBadVisualPSUsables.
	/// </summary>
	private Transform[] damageBadVisualPS;

	private bool[] damageBadVisualPSUsables;

	private Transform[] damageGoodVisualPS;

	private bool[] damageGoodVisualPSUsables;

	/// <summary>
	/// Checked by Start and OnLevelWasLoaded so the pools are built only once.
	/// </summary>
	private bool hasBeenStarted;

	private bool hasBeenInitialized;

	/// <summary>
	/// Set in Start; until then Get returns null.
	/// </summary>
	[NonSerialized]
	private static GlobalEffectManager self;

	public virtual void DropDeathExplosionEffect(Vector3 position, DeathEffects enemyDeathType)
	{
		// The death type's enum value indexes deathExplosionEffects directly. The effect appears
		// 0.32 units above position and is not parented.
		UnityEngine.Object.Instantiate(deathExplosionEffects[0 + (int)enemyDeathType], position + new Vector3(0f, 0.32f, 0f), Quaternion.identity);
	}

	public static GlobalEffectManager Get()
	{
		return self;
	}

	/// <summary>
	/// Builds the pools unless OnLevelWasLoaded already did, resets their emission, then registers
	/// this object as the shared instance.
	/// </summary>
	public virtual void Start()
	{
		if (!hasBeenStarted)
		{
			Starting();
		}
		if (!hasBeenInitialized)
		{
			Initialize();
		}
		self = this;
	}

	/// <summary>
	/// Each call instantiates a full new set of instances and replaces the arrays, which is why
	/// callers check hasBeenStarted first.
	/// </summary>
	public virtual void Starting()
	{
		int i = 0;
		CharacterLevelUpPS[] groups = levelUpVisualPSGroups;
		int count = groups.Length;
		for (; i < count; i++)
		{
			groups[i].Initialize(base.gameObject);
		}
		GameObject instance = null;
		damageBadVisualPS = new Transform[Extensions.get_length(damageBadVisualPSPrefabs)];
		damageBadVisualPSUsables = new bool[Extensions.get_length(damageBadVisualPSPrefabs)];
		int j = 0;
		while (j < Extensions.get_length(damageBadVisualPS))
		{
			instance = (GameObject)UnityEngine.Object.Instantiate(damageBadVisualPSPrefabs[j], transform.position, transform.rotation);
			instance.transform.parent = transform;
			damageBadVisualPS[j] = instance.transform;
			// Same rule as the level-up groups: only emitters whose prefab had emit on will burst
			// later.
			damageBadVisualPSUsables[j] = ((ParticleEmitter)damageBadVisualPS[j].GetComponent(typeof(ParticleEmitter))).emit;
			j++;
		}
		damageGoodVisualPS = new Transform[Extensions.get_length(damageGoodVisualPSPrefabs)];
		damageGoodVisualPSUsables = new bool[Extensions.get_length(damageGoodVisualPSPrefabs)];
		j = 0;
		while (j < Extensions.get_length(damageGoodVisualPS))
		{
			instance = (GameObject)UnityEngine.Object.Instantiate(damageGoodVisualPSPrefabs[j], transform.position, transform.rotation);
			instance.transform.parent = transform;
			damageGoodVisualPS[j] = instance.transform;
			damageGoodVisualPSUsables[j] = ((ParticleEmitter)damageGoodVisualPS[j].GetComponent(typeof(ParticleEmitter))).emit;
			j++;
		}
		if (!hasBeenStarted)
		{
			hasBeenStarted = true;
		}
	}

	/// <summary>
	/// Unity calls this after a scene loads. It builds the pools if needed and always clears their
	/// emission again.
	/// </summary>
	public virtual void OnLevelWasLoaded()
	{
		if (!hasBeenStarted)
		{
			Starting();
		}
		Initialize();
	}

	/// <summary>
	/// Reads the damage arrays, so Starting must have run. It only clears emit flags and can be
	/// repeated.
	/// </summary>
	public virtual void Initialize()
	{
		int i = 0;
		CharacterLevelUpPS[] groups = levelUpVisualPSGroups;
		int count = groups.Length;
		for (; i < count; i++)
		{
			groups[i].Reset();
		}
		int j = default(int);
		j = 0;
		while (j < Extensions.get_length(damageBadVisualPS))
		{
			((ParticleEmitter)damageBadVisualPS[j].GetComponent(typeof(ParticleEmitter))).emit = false;
			j = j + 1;
		}
		j = 0;
		while (j < Extensions.get_length(damageGoodVisualPS))
		{
			((ParticleEmitter)damageGoodVisualPS[j].GetComponent(typeof(ParticleEmitter))).emit = false;
			j = j + 1;
		}
		if (!hasBeenInitialized)
		{
			hasBeenInitialized = true;
		}
	}

	/// <summary>
	/// Bursts every level-up group at its reference point on the entity, then plays the level-up
	/// sound through the entity's EntityMain.
	/// </summary>
	public virtual void DropLevelUpFeedback(GameObject entity)
	{
		int i = 0;
		CharacterLevelUpPS[] groups = levelUpVisualPSGroups;
		int count = groups.Length;
		for (; i < count; i++)
		{
			groups[i].DropParticles(entity);
		}
		((EntityMain)entity.GetComponent(typeof(EntityMain))).PlaySoundAtObject(entity, levelUpSound);
	}

	/// <summary>
	/// goodType picks the good pool and sound, otherwise the bad ones. Both paths burst at the same
	/// computed position and play their sound on the entity.
	/// </summary>
	public virtual void DropDamageVisual(bool goodType, GameObject entity, Effect effect)
	{
		Vector3 position = default(Vector3);
		// OWN_PLACE effects show at the owner's effects start point, and all others at the
		// effect's current position.
		if (effect.style == EffectStyle.OWN_PLACE)
		{
			position = ((EntityMain)effect.GetOwner().GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.EFFECTS_START_LOCATION).position;
		}
		else
		{
			position = effect.GetCurrentPos();
		}
		int i;
		if (goodType)
		{
			i = 0;
			for (; i < Extensions.get_length(damageGoodVisualPS); i++)
			{
				if (damageGoodVisualPSUsables[i])
				{
					damageGoodVisualPS[i].transform.position = position;
					((ParticleEmitter)damageGoodVisualPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)damageGoodVisualPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)damageGoodVisualPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
				}
			}
			((EntityMain)entity.GetComponent(typeof(EntityMain))).PlaySoundAtObject(entity, damageGoodSound);
			// Returns here so that the bad pool is not triggered as well.
			return;
		}
		i = 0;
		for (; i < Extensions.get_length(damageBadVisualPS); i++)
		{
			if (damageBadVisualPSUsables[i])
			{
				damageBadVisualPS[i].transform.position = position;
				((ParticleEmitter)damageBadVisualPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)damageBadVisualPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)damageBadVisualPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
			}
		}
		((EntityMain)entity.GetComponent(typeof(EntityMain))).PlaySoundAtObject(entity, damageBadSound);
	}

	/// <summary>
	/// effectType indexes commonEffectsPrefabs. Only the reference's x and z are added, so offset
	/// (0,1,0) with reference (4,7,2) gives (4,1,2).
	/// </summary>
	public virtual GameObject DropCommonEffect(CommonEffectsEnum effectType, Quaternion rotation, Vector3 offset, Vector3 reference, bool autoDestroy)
	{
		Vector3 position = offset;
		if (reference != null)
		{
			position += new Vector3(reference.x, 0f, reference.z);
		}
		GameObject effectObject = (GameObject)UnityEngine.Object.Instantiate(commonEffectsPrefabs[0 + (int)effectType], position, rotation);
		if (autoDestroy)
		{
			effectObject.AddComponent(typeof(ParticleSystemDestroy));
		}
		return effectObject;
	}

	/// <summary>
	/// Same as the full overload with autoDestroy set to true.
	/// </summary>
	public virtual GameObject DropCommonEffect(CommonEffectsEnum effectType, Quaternion rotation, Vector3 offset, Vector3 reference)
	{
		return DropCommonEffect(effectType, rotation, offset, reference, true);
	}

	/// <summary>
	/// Parents the new effect to owner and places it at offset in owner's local space; its rotation
	/// is not set here.
	/// </summary>
	public virtual GameObject AttachCommonEffect(CommonEffectsEnum effectType, Vector3 offset, Transform owner)
	{
		GameObject effectObject = (GameObject)UnityEngine.Object.Instantiate(commonEffectsPrefabs[0 + (int)effectType]);
		effectObject.transform.parent = owner;
		effectObject.transform.localPosition = offset;
		return effectObject;
	}

	/// <summary>
	/// Like AttachCommonEffect, but also sets the local rotation.
	/// </summary>
	public virtual GameObject AttachCommonEffect2(CommonEffectsEnum effectType, Vector3 offsetPos, Quaternion offsetRot, Transform owner)
	{
		GameObject effectObject = (GameObject)UnityEngine.Object.Instantiate(commonEffectsPrefabs[0 + (int)effectType]);
		effectObject.transform.parent = owner;
		effectObject.transform.localPosition = offsetPos;
		effectObject.transform.localRotation = offsetRot;
		return effectObject;
	}
}
