/*
 * Five attack states numbered 0 to 4: eyes, heal, shout, melee, cage.
 */
using System;

[Serializable]
public enum DeathAttackState
{
	DEATH_ATTACK_EYES = 0,
	DEATH_ATTACK_HEAL = 1,
	DEATH_ATTACK_SHOUT = 2,
	DEATH_ATTACK_MELEE = 3,
	DEATH_ATTACK_CAGE = 4,
}
