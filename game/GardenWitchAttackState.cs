/*
 * Five attack states, 0 to 4, including two separate teleport variants.
 */
using System;

[Serializable]
public enum GardenWitchAttackState
{
	WITCH_ATTACK_RANGE = 0,
	WITCH_ATTACK_TELEPORT = 1,
	WITCH_ATTACK_SCARY_FACE = 2,
	WITCH_ATTACK_TELEPORT_SWITCH = 3,
	WITCH_ATTACK_MAN_BOOBS = 4,
}
