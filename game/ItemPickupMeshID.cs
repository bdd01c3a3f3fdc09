/*
 * Serializable list of 22 pickup mesh IDs, 0 to 21, where HANDGUN, SMG and SHOTGUN share values 11
 * to 13 with DropMesh.
 */
using System;

[Serializable]
public enum ItemPickupMeshID
{
	HEALTH_POTION = 0,
	MANA_POTION = 1,
	ARMOR = 2,
	HELM = 3,
	BOOTS = 4,
	PENDANT = 5,
	RING = 6,
	BAT = 7,
	SWORD = 8,
	HAMMER = 9,
	HALBERD = 10,
	HANDGUN = 11,
	SMG = 12,
	SHOTGUN = 13,
	WOODEN_STAFF = 14,
	BONE_STAFF = 15,
	HEALTH_BIG = 16,
	MANA_BIG = 17,
	HEALTH_SMALL = 18,
	MANA_SMALL = 19,
	SCROLL = 20,
	SPECIAL = 21,
}
