/*
 * Eight slots numbered 0 to 7, with two ring slots and BAG last.
 */
using System;

[Serializable]
public enum ItemLocation
{
	WEAPON = 0,
	ARMOR = 1,
	HELMET = 2,
	BOOTS = 3,
	RING1 = 4,
	RING2 = 5,
	AMULET = 6,
	BAG = 7,
}
