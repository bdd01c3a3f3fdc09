using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stats side of a living entity (what EntityMain.GetCharacter returns). The final stats are
/// the character's own stats (originStats, whose health and mana are the current life and mana)
/// plus the base stats (equipment and permanent modifiers) plus the temporary packages that
/// effects add until they expire. A package may carry a shock and an aura.
/// </summary>
[Serializable]
public class Character {
	public int level = 1;
	public eStats mainAttributesType;
	public CharStats originStats = new CharStats();

	protected CharStats baseStats = new CharStats();
	protected List<StatsPackage> packages = new List<StatsPackage>();

	protected class StatsPackage {
		public GameObject entity;
		public CharStats stats;
		public float duration;
		public float timeEnd;
		public AuraType auraType;
		public int uniqueID;

		public bool IsOn(){ return Time.time < timeEnd; }
	}

	/// <summary>
	/// Starts a life: base stats from the weapon's modifiers, no packages, full life and mana.
	/// </summary>
	public virtual void Initialize(Weapon weapon){
		RemoveAllPackages();
		baseStats = new CharStats();
		if(weapon != null)
			baseStats.AddFromModifiers(this, weapon.modifiers);
		ReplenishLife();
		originStats.main.mana = GetFinalStats().main.manaMax;
	}

	/// <summary>
	/// Drops the packages whose time is over, taking their auras off.
	/// </summary>
	public virtual void Update(){
		for(int i = packages.Count - 1; i >= 0; i--){
			if(packages[i].IsOn())
				continue;
			StatsPackage p = packages[i];
			packages.RemoveAt(i);
			DecreaseAura(p);
		}
	}

	protected virtual void RemoveAllPackages(){
		foreach(StatsPackage p in packages)
			DecreaseAura(p);
		packages.Clear();
	}

	protected virtual void DecreaseAura(StatsPackage p){
		if(p.auraType != AuraType.NONE && p.entity != null)
			((EntityMain)p.entity.GetComponent(typeof(EntityMain))).DecreaseAuraState(p.auraType);
	}

	public virtual void AddAdditionalStatsPackage(GameObject entity, CharStats stats, float duration, AuraType auraType, int uniqueID){
		StatsPackage p = new StatsPackage();
		p.entity = entity;
		p.stats = stats;
		p.duration = duration;
		p.timeEnd = Time.time + duration;
		p.auraType = auraType;
		p.uniqueID = uniqueID;
		packages.Add(p);
		if(auraType != AuraType.NONE && entity != null)
			((EntityMain)entity.GetComponent(typeof(EntityMain))).AddAuraState(auraType);
	}

	public virtual CharStats GetOriginStats(){ return originStats; }

	public virtual CharStats GetFinalStats(){
		CharStats f = originStats.Clone();
		f.Add(baseStats);
		foreach(StatsPackage p in packages)
			if(p.IsOn())
				f.Add(p.stats);
		f.main.health = Mathf.Clamp(f.main.health, 0, f.main.healthMax);
		f.main.mana = Mathf.Clamp(f.main.mana, 0, f.main.manaMax);
		return f;
	}

	/// <summary>
	/// Equipment and permanent modifiers. Health and mana in them go to the current life and mana.
	/// </summary>
	public virtual void IncreaseBaseStats(CharStats stats){
		baseStats.Add(stats);
		float health = baseStats.main.health;
		float mana = baseStats.main.mana;
		baseStats.main.health = 0;
		baseStats.main.mana = 0;
		AddOrSustractHP(health);
		AddOrSustractMP((int)mana);
	}

	public virtual void SetBaseStats(CharStats stats){
		baseStats = new CharStats();
		IncreaseBaseStats(stats);
	}

	protected virtual StatsPackage GetShockPackage(){
		for(int i = packages.Count - 1; i >= 0; i--)
			if(packages[i].stats.shock != ShockOn.NONE && packages[i].IsOn())
				return packages[i];
		return null;
	}

	public virtual ShockOn GetCurrentShock(){
		StatsPackage p = GetShockPackage();
		return p != null ? p.stats.shock : ShockOn.NONE;
	}

	/// <summary>
	/// The time left of the current shock.
	/// </summary>
	public virtual float GetCurrentShockTime(){
		StatsPackage p = GetShockPackage();
		return p != null ? p.timeEnd - Time.time : 0;
	}

	public virtual float GetCurrentShockTimeTotal(){
		StatsPackage p = GetShockPackage();
		return p != null ? p.duration : 0;
	}

	public virtual float GetLife(){ return originStats.main.health; }

	public virtual float GetFinalLife(){ return GetFinalStats().main.health; }

	public virtual float GetMaxHealth(){ return GetFinalStats().main.healthMax; }

	public virtual bool IsDead(){ return GetLife() <= 0; }

	public virtual bool IsAlive(){ return !IsDead(); }

	public virtual bool HealthIsFull(){ return GetLife() >= GetMaxHealth(); }

	public virtual void SetLife(float life){
		originStats.main.health = Mathf.Clamp(life, 0, GetMaxHealth());
	}

	/// <summary>
	/// Life never passes its maximum nor falls under 0. False once the character is out of life.
	/// </summary>
	public virtual bool AddOrSustractHP(float hp){
		SetLife(GetLife() + hp);
		return IsAlive();
	}

	public virtual bool AddOrSustractHPByPercentage(int percentage){
		return AddOrSustractHP(GetMaxHealth() * percentage / 100f);
	}

	public virtual void AddOrSustractMP(int mp){
		originStats.main.mana = Mathf.Clamp(originStats.main.mana + mp, 0, GetFinalStats().main.manaMax);
	}

	public virtual void IncreaseLifeMax(float increment){
		originStats.main.healthMax += increment;
	}

	public virtual void ReplenishLife(){
		originStats.main.health = GetMaxHealth();
	}

	public virtual void SetOriginMoveSpeed(float speed){ originStats.move.speed = speed; }

	public virtual float GetOriginMoveSpeed(){ return originStats.move.speed; }

	/// <summary>
	/// Knocked down, stunned or frozen characters do not move; a knockback moves them backwards.
	/// </summary>
	public virtual float GetMoveSpeedCurrent(){
		ShockOn shock = GetCurrentShock();
		if(shock == ShockOn.KNOCKDOWN || shock == ShockOn.STUN || shock == ShockOn.FREEZE)
			return 0;
		return GetFinalStats().move.speed;
	}

	/// <summary>
	/// The attribute that drives the weapon's kind: strength for melee, ranged for ranged
	/// weapons, magic for staves. It is added to the weapon's base damage.
	/// </summary>
	public virtual float GetMainAttributeDamageFromWeapon(Weapon weapon){
		CharStats f = GetFinalStats();
		switch(weapon.weaponType){
		case WeaponType.RANGED: return f.attributes.ranged;
		case WeaponType.STAVE: return f.attributes.magic;
		default: return f.attributes.strength;
		}
	}
}
