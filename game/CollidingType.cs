/*
 * Serializable enum of collision kinds, numbered from 0 to 45 with no gaps, covering elemental
 * pairs, generic projectiles, boss balls, class spells and named attacks. Enums serialize as their
 * numbers, so renumbering an entry would change what stored values mean.
 */
using System;

[Serializable]
public enum CollidingType
{
	GNOMES = 0,
	ACID_02 = 1,
	FIRE_01 = 2,
	FIRE_02 = 3,
	ICE_01 = 4,
	ICE_02 = 5,
	LIGHTNING_01 = 6,
	LIGHTNING_02 = 7,
	ARROW = 8,
	ROCK = 9,
	STAR = 10,
	BOSS_GENERIC_BALL = 11,
	BOSS_GENERIC_BALL_TRAIL = 12,
	SPELL_KNIGHT_WEAPON_THROW = 13,
	SPELL_ROGUE_ZESTER = 14,
	SPELL_ROGUE_CLAM = 15,
	SPELL_ROGUE_SHLOMO = 16,
	SPELL_ROGUE_SNAPPERS = 17,
	SPELL_ROGUE_TAZELER = 18,
	SPELL_ROGUE_MBF = 19,
	SPELL_ROGUE_MINI_NUKE = 20,
	SPELL_ROGUE_BULLET_HELL = 21,
	SPELL_SORCERER_KILAUEA_KILL_AWAY_A = 22,
	SPELL_SORCERER_ELECTRIC_BOOGERLOO = 23,
	SPELL_SORCERER_CORN_SLOW_LIO = 24,
	SPELL_SORCERER_FUJITA_BONITA = 25,
	/// <summary>
	/// After the SPELL_ block the numbering keeps going in sequence, so new members added after 45
	/// leave earlier values unchanged.
	/// </summary>
	SHOOT_BASIC = 26,
	SHOOT_SHOTGUN = 27,
	DYNAMITE = 28,
	STINKY_PHOENIX = 29,
	VOLLEY_BOLT = 30,
	BARBARIAN_STINK = 31,
	PAINTWORK_1 = 32,
	PAINTWORK_2 = 33,
	PAINTWORK_3 = 34,
	NEPTR = 35,
	KNIVES = 36,
	PIGS_RAINBOW = 37,
	GARDEN_WITCH = 38,
	NINJA_STAR = 39,
	FIRE_KING = 40,
	DEATH = 41,
	FLAMIN = 42,
	GARDEN_WITCH_MAN_BOOBS = 43,
	FIRE_DRAGON = 44,
	BRAIN_BEAST_CONFUSION = 45,
}
