/*
 * Shares its LOCALICED spelling with EffectStyle; NONE is 0, and nine sorcerer, rogue and
 * barbarian entries follow at 1 to 9.
 */
using System;

[Serializable]
public enum LocalicedType
{
	NONE = 0,
	SPELL_ROGUE_BOUNCING_BOMB = 1,
	SPELL_SORCERER_MALACHI_PUNCH = 2,
	SPELL_SORCERER_POTTY_BREAKUS = 3,
	SPELL_SORCERER_HALEYS_VOMIT = 4,
	SPELL_SORCERER_ZUCKALOT = 5,
	SPELL_SORCERER_FRANKLINGS_FURY = 6,
	BARBARIAN_KOBRAKAI = 7,
	BARBARIAN_YOU_SHALL_NOT_PASS = 8,
	BARBARIAN_BOOGER = 9,
}
