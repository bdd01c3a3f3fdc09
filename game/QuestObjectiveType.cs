/*
 * Six objective kinds, 0 to 5, and COUNT at 6 equals their number.
 */
using System;

[Serializable]
public enum QuestObjectiveType
{
	ENEMIES = 0,
	CHESTS = 1,
	GOLD = 2,
	PAGES = 3,
	TREE_TRUNK = 4,
	SNAIL = 5,
	COUNT = 6,
}
