/*
 * Serializable enum of 31 modifier kinds, 0 to 30, grouped in runs: damage, shock, move speed,
 * defense, attack points, health and mana, attributes, then increases.
 */
using System;

[Serializable]
public enum ModifierType
{
	DAMAGE_BASE = 0,
	DAMAGE_FIRE = 1,
	DAMAGE_ICE = 2,
	DAMAGE_LIGHTNING = 3,
	DAMAGE_ACID = 4,
	SHOCK_KNOCKBACK = 5,
	SHOCK_KNOCKDOWN = 6,
	SHOCK_STUN = 7,
	SHOCK_FREEZE = 8,
	CHANGE_MOVE_SPEED = 9,
	/// <summary>
	/// The defense run (10 to 14) and attack-points run (15 to 19) list base, fire, ice, lightning,
	/// acid in the same order as the damage run at 0 to 4.
	/// </summary>
	DEFENSE_BASE = 10,
	DEFENSE_FIRE = 11,
	DEFENSE_ICE = 12,
	DEFENSE_LIGHTING = 13,
	DEFENSE_ACID = 14,
	ATTACK_POINTS_BASE = 15,
	ATTACK_POINTS_FIRE = 16,
	ATTACK_POINTS_ICE = 17,
	ATTACK_POINTS_LIGHTING = 18,
	ATTACK_POINTS_ACID = 19,
	HEALTH = 20,
	MANA = 21,
	HEALTH_MAX = 22,
	MANA_MAX = 23,
	ATT_STRENGTH = 24,
	ATT_RANGE = 25,
	ATT_MAGIC = 26,
	ATT_DEFENSE = 27,
	ATT_MAIN = 28,
	HEALTH_INCREASE = 29,
	MANA_INCREASE = 30,
}
