using System;

/// <summary>
/// Ids of the items that ItemBase.use dispatches on: foods up to LAST_NONSCROLL_ITEM, scrolls from
/// TURN_INVISIBLE (the first scroll) on. Values are saved and index ItemFactory and ItemDB.
/// </summary>
[Serializable]
public enum ItemEnum
{
	Empty = 0,
	ChewedGnomeFood = 1,
	CrystalApple = 2,
	CyclopsTears = 3,
	EverythingBurrito = 4,
	KoreanFood = 5,
	RoyalTart = 6,
	SoyPeople = 7,
	TreeTrunkApplePie = 8,
	LAST_NONSCROLL_ITEM = 8,
	HEROICO_ALHELY = 8,
	TURN_INVISIBLE = 9,
	PaintWork = 9,
	Mask = 10,
	Marceline = 11,
	SpitBubbles = 12,
	Food = 13,
	Wings = 14,
	JakesArmor = 15,
	LadyRainicorn = 16,
	Enemy = 17,
	Gold = 18,
	Treasure = 19,
	LevelUp = 20,
	RubberRing = 21,
	NEPTR = 22,
	KnivesRain = 23,
	PartyGodWish = 24,
	Randomizer = 25,
	Stills = 26,
	NinjaStar = 27,
	MapPiece = 28,
	WarElephant = 29,
	Shadowcery = 30,
}
