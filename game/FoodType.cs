/*
 * Serializable enum listing eight food kinds with values 0 through 7.
 */
using System;

[Serializable]
public enum FoodType
{
	TREE_TRUNK_APPLE_PIE = 0,
	ROYAL_TART = 1,
	EVERYTHING_BURRITO = 2,
	CYCLOPS_TEARS = 3,
	KOREAN_FOOD = 4,
	SOY_PEOPLE = 5,
	CRYSTAL_APPLE = 6,
	CHEWED_GNOME_FOOD = 7,
}
