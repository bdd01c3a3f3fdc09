/*
 * Serializable enum of twelve death effect kinds, valued 0 through 11.
 */
using System;

[Serializable]
public enum DeathEffects
{
	PIG = 0,
	GNOME = 1,
	HUG_WOLF = 2,
	OGRE = 3,
	GARY = 4,
	GHOST = 5,
	LUBGLUBS = 6,
	TREEWITCH = 7,
	FLAME_KING = 8,
	GARDEN_WITCH = 9,
	FLAMIN = 10,
	FIRE_DRAGON = 11,
}
