/*
 * Serializable enum of 49 effect names with values 0 through 48 in unbroken order, covering water
 * effects, character cues, spawns and multi-part attack effects.
 */
using System;

[Serializable]
public enum CommonEffectsEnum
{
	WATER_SWIM = 0,
	BUBBLES = 1,
	SPLASH = 2,
	MASK = 3,
	SNAKE_CONFUSED = 4,
	CONFUSED_BIRDS = 5,
	FINN_ARMOR = 6,
	SONIC = 7,
	LADY = 8,
	NEPTR = 9,
	PENNY = 10,
	PARTY_GOD = 11,
	GENERIC_SPAWN = 12,
	WISH_ORB = 13,
	DEATH_EYES_ON_FIRE = 14,
	DEATH_DEAD_EFFECT = 15,
	RANDOMIZE_SCROLL = 16,
	PORTAL = 17,
	PICKUP = 18,
	/// <summary>
	/// FLAME_ATTACK_B to FLAME_ATTACK_E and WAR_ELEPHANT_EXPLOSION_1 to 4 are consecutive runs, so
	/// inserting a member inside a run would shift every later number.
	/// </summary>
	FLAME_ATTACK_B = 19,
	FLAME_ATTACK_C_TRAIL = 20,
	FLAME_ATTACK_C_END = 21,
	FLAME_ATTACK_D_START = 22,
	FLAME_ATTACK_D_HIT = 23,
	FLAME_ATTACK_E = 24,
	FLAMIN_SPAWN = 25,
	IRON_OWL_ATTACK = 26,
	DOOR_SPAWN = 27,
	BRAIN_BEAST_ATTACK = 28,
	WAR_ELEPHANT_EXPLOSION_1 = 29,
	WAR_ELEPHANT_EXPLOSION_2 = 30,
	WAR_ELEPHANT_EXPLOSION_3 = 31,
	WAR_ELEPHANT_EXPLOSION_4 = 32,
	SHADOWCERY = 33,
	GARDEN_WITCH_TELEPORT = 34,
	DEATH_CAGE = 35,
	DEATH_SCREAM = 36,
	DEATH_TELEPORT = 37,
	DEATH_SCREAM_CONE = 38,
	DEATH_SWING_ATTACK = 39,
	DEATH_RECHARGE_BOSS = 40,
	DEATH_RECHARGE_SKELETONS = 41,
	GARDEN_WITCH_SCARY_FACE = 42,
	FEET_ON_FIRE = 43,
	SWORD_TRAIL = 44,
	GARDEN_WITCH_DEATH = 45,
	HEAL = 46,
	RANDOMIZE = 47,
	SPIT_BUBBLES = 48,
}
