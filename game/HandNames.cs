/*
 * Five JAKE_ hand entries use 0 to 4, and NONE comes last at 5, not 0.
 */
using System;

[Serializable]
public enum HandNames
{
	JAKE_GAUNTLET = 0,
	JAKE_PUNCH_AXE = 1,
	JAKE_PUNCH_BALL = 2,
	JAKE_PUNCH_FISH = 3,
	JAKE_PUNCH_YUNQUE = 4,
	NONE = 5,
}
