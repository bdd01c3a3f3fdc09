/*
 * Fifteen scroll kinds, 0 to 14, most of whose names match spell entries in CollidingType and
 * LocalicedType.
 */
using System;

[Serializable]
public enum ScrollType
{
	AnimalStyle = 0,
	Earthquake = 1,
	BattleCry = 2,
	Breakage = 3,
	Shlomo = 4,
	ShieldsUp = 5,
	MiniNuke = 6,
	BouncingBomb = 7,
	MBF = 8,
	KilaueaKillAwayA = 9,
	ElectricBoogerloo = 10,
	FujitaBonita = 11,
	HaleysVomit = 12,
	MalachiPunch = 13,
	Zukalot = 14,
}
