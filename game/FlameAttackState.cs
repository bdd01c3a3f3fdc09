/*
 * Five attack states numbered 0 to 4: punch, summon, fly, blaze, eruption.
 */
using System;

[Serializable]
public enum FlameAttackState
{
	FLAME_ATTACK_PUNCH = 0,
	FLAME_ATTACK_SUMMON_CREATURES = 1,
	FLAME_ATTACK_FLY = 2,
	FLAME_ATTACK_BLAZING_FIRE = 3,
	FLAME_ATTACK_ROCK_ERUPTION = 4,
}
