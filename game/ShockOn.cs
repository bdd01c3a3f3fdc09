/*
 * NONE is 0, followed by five kinds that parallel ModifierType's shock and speed entries.
 */
using System;

[Serializable]
public enum ShockOn
{
	NONE = 0,
	KNOCKBACK = 1,
	KNOCKDOWN = 2,
	STUN = 3,
	FREEZE = 4,
	SPEED_CHANGE = 5,
}
