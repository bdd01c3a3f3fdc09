/*
 * NONE is 0, ALL is 1, creature entries fill 2 to 14, and COUNT at 15 equals the number of members
 * before it.
 */
using System;

[Serializable]
public enum QuestObjectiveSubType
{
	NONE = 0,
	ALL = 1,
	BRAIN_BEAST = 2,
	DOOR_LORD = 3,
	FLAMIN = 4,
	GHOST = 5,
	GNOME = 6,
	IRON_OWL = 7,
	MIMIC_MONSTER = 8,
	OGRE = 9,
	PENNY = 10,
	PIG = 11,
	SQUIRREL = 12,
	TREE_WITCH = 13,
	WOLF_HUGGER = 14,
	COUNT = 15,
}
