using System;
using UnityEngine;

/// <summary>
/// A set of character stats. The same shape holds a character's own stats, the sum of its
/// equipment, and each temporary package an effect adds (which may also carry a shock).
/// </summary>
[Serializable]
public class CharStats {
	[Serializable]
	public class MainStats {
		public float health;
		public float healthMax;
		public float mana;
		public float manaMax;
	}

	[Serializable]
	public class AttributesStats {
		public int strength;
		public int ranged;
		public int magic;
		public int defense;
	}

	[Serializable]
	public class ResistancesStats {
		public int acid;
		public int fire;
		public int ice;
		public int lightning;
	}

	[Serializable]
	public class MoveStats {
		public float speed;
	}

	public MainStats main = new MainStats();
	public AttributesStats attributes = new AttributesStats();
	public ResistancesStats resistances = new ResistancesStats();
	public MoveStats move = new MoveStats();
	public ShockOn shock;

	public virtual CharStats Clone(){
		CharStats c = new CharStats();
		c.Add(this);
		c.shock = shock;
		return c;
	}

	public virtual void Add(CharStats other){
		main.health += other.main.health;
		main.healthMax += other.main.healthMax;
		main.mana += other.main.mana;
		main.manaMax += other.main.manaMax;
		attributes.strength += other.attributes.strength;
		attributes.ranged += other.attributes.ranged;
		attributes.magic += other.attributes.magic;
		attributes.defense += other.attributes.defense;
		resistances.acid += other.resistances.acid;
		resistances.fire += other.resistances.fire;
		resistances.ice += other.resistances.ice;
		resistances.lightning += other.resistances.lightning;
		move.speed += other.move.speed;
	}

	/// <summary>
	/// Adds what worn items give: their attribute modifiers. Damage and shocks are left to the
	/// effects.
	/// </summary>
	public virtual void AddFromModifiers(Character character, Modifier[] modifiers){
		if(modifiers == null)
			return;
		foreach(Modifier m in modifiers){
			if(m == null || (int)m.modifierType < Modifier.TYPE_REF_TEMPORARY_ATTRIBUTE_FIRST || (int)m.modifierType > Modifier.TYPE_REF_TEMPORARY_ATTRIBUTE_LAST)
				continue;
			CharStats s = new CharStats();
			s.SetValsFromModifier(character, m);
			Add(s);
		}
	}

	/// <summary>
	/// Sets the stat that one modifier changes. Shocks set the shock; a knockback also pushes the
	/// speed to minus its points, whatever the character's own speed, and a speed change adds
	/// its points as a percent of the character's own speed. ATT_MAIN raises the character's main
	/// attribute. Damage and HP/MP increase modifiers are not stats and change nothing here.
	/// </summary>
	public virtual void SetValsFromModifier(Character character, Modifier modifier){
		int p = modifier.points;
		switch(modifier.modifierType){
		case ModifierType.SHOCK_KNOCKBACK:
			shock = ShockOn.KNOCKBACK;
			move.speed = -(character.GetFinalStats().move.speed + p);
			break;
		case ModifierType.SHOCK_KNOCKDOWN: shock = ShockOn.KNOCKDOWN; break;
		case ModifierType.SHOCK_STUN: shock = ShockOn.STUN; break;
		case ModifierType.SHOCK_FREEZE: shock = ShockOn.FREEZE; break;
		case ModifierType.CHANGE_MOVE_SPEED:
			shock = ShockOn.SPEED_CHANGE;
			move.speed = character.GetOriginMoveSpeed() * p / 100f;
			break;
		case ModifierType.DEFENSE_BASE: attributes.defense = p; break;
		case ModifierType.DEFENSE_FIRE: resistances.fire = p; break;
		case ModifierType.DEFENSE_ICE: resistances.ice = p; break;
		case ModifierType.DEFENSE_LIGHTING: resistances.lightning = p; break;
		case ModifierType.DEFENSE_ACID: resistances.acid = p; break;
		case ModifierType.HEALTH: main.health = p; break;
		case ModifierType.MANA: main.mana = p; break;
		case ModifierType.HEALTH_MAX: main.healthMax = p; break;
		case ModifierType.MANA_MAX: main.manaMax = p; break;
		case ModifierType.ATT_STRENGTH: attributes.strength = p; break;
		case ModifierType.ATT_RANGE: attributes.ranged = p; break;
		case ModifierType.ATT_MAGIC: attributes.magic = p; break;
		case ModifierType.ATT_DEFENSE: attributes.defense = p; break;
		case ModifierType.ATT_MAIN: SetAttribute(character.mainAttributesType, p); break;
		}
	}

	public virtual void SetAttribute(eStats attribute, int points){
		switch(attribute){
		case eStats.STRENGTH: attributes.strength = points; break;
		case eStats.RANGED: attributes.ranged = points; break;
		case eStats.MAGIC: attributes.magic = points; break;
		case eStats.DEFENSE: attributes.defense = points; break;
		}
	}
}
