using System;
using UnityEngine;

/// <summary>
/// A power of the character: its effect, animation and mana cost. Level 0 is not learned; each
/// spell point raises the level. A particle system can go with it, started and stopped at the
/// moments the spell reports (start, effect applied, animation end).
/// </summary>
[Serializable]
public class Spell : Ussable
{
	public Effect effect;
	public string anim;
	public float timeToDropEffect;
	public float manaCost;
	public int level;
	public bool gotoToTargetToCast;
	public bool useCharacterAttributes;
	public bool useCurrentWeaponModifiers;
	public GameObject particleSystem;
	public SpellParticleSystemEmissionPos particleSystemPos;
	public SpellParticleSystemEmissionTimeStart particleSystemStart;
	public SpellParticleSystemEmissionTimeStop particleSystemStop;
	[NonSerialized]
	private GameObject particleSystemInstance;

	public override UssableTypes getType()
	{
		return UssableTypes.SPELL;
	}

	public virtual void Initialize(GameObject entityOwner)
	{
		if (effect != null)
			effect.SetOwner(entityOwner);
	}

	public virtual bool EnoughManaToCast(float mana)
	{
		return mana >= manaCost;
	}

	/// <summary>
	/// The caster pays the mana cost when the spell starts.
	/// </summary>
	public virtual void ReceiveMessageSpellStarts(GameObject entityOwner)
	{
		((EntityMain)entityOwner.GetComponent(typeof(EntityMain))).GetCharacter().AddOrSustractMP(-(int)manaCost);
		if (particleSystemStart == SpellParticleSystemEmissionTimeStart.AT_THE_BEGINNING)
			StartParticles(entityOwner);
	}

	public virtual void ReceiveMessageEffectApplies(GameObject entityOwner)
	{
		if (particleSystemStop == SpellParticleSystemEmissionTimeStop.WHEN_APPLY_EFFECT)
			StopParticles();
		if (particleSystemStart == SpellParticleSystemEmissionTimeStart.WHEN_APPLY_EFFECT)
			StartParticles(entityOwner);
	}

	public virtual void ReceiveMessageAnimEnds(GameObject entityOwner)
	{
		if (particleSystemStop == SpellParticleSystemEmissionTimeStop.WHEN_ANIM_ENDS)
			StopParticles();
		if (particleSystemStart == SpellParticleSystemEmissionTimeStart.WHEN_ANIM_ENDS)
			StartParticles(entityOwner);
	}

	/// <summary>
	/// ONLY_ONE_SHOT systems are left to end by themselves.
	/// </summary>
	private void StartParticles(GameObject entityOwner)
	{
		if (particleSystem == null)
			return;
		StopParticles();
		CharacterRefference[] refs = { CharacterRefference.EFFECTS_START_LOCATION, CharacterRefference.TOP, CharacterRefference.CENTER, CharacterRefference.BOTTOM };
		Transform at = ((EntityMain)entityOwner.GetComponent(typeof(EntityMain))).GetCharacterReference(refs[(int)particleSystemPos]);
		particleSystemInstance = (GameObject)UnityEngine.Object.Instantiate(particleSystem, at.position, at.rotation);
		particleSystemInstance.transform.parent = at;
	}

	private void StopParticles()
	{
		if (particleSystemInstance != null && particleSystemStop != SpellParticleSystemEmissionTimeStop.ONLY_ONE_SHOT)
			UnityEngine.Object.Destroy(particleSystemInstance);
		particleSystemInstance = null;
	}

	public virtual void IncreaseLevel()
	{
		level++;
	}

	public virtual int GetLevel()
	{
		return level;
	}

	public virtual bool HasBeenLearned()
	{
		return level > 0;
	}
}
