/*
 * Serializable catalogue of 42 music track names, with None at 0 and tracks from 1 to 41, mostly
 * _Intro and _Loop pairs for each area, plus boss, intro, scroll, title and credits entries.
 */
using System;

[Serializable]
public enum MusicLibrary
{
	None = 0,
	Garden1_Intro = 1,
	Garden1_Loop = 2,
	Garden2_Intro = 3,
	Garden2_Loop = 4,
	Garden3_Loop = 5,
	Garden4_Intro = 6,
	Fire1_Intro = 7,
	Fire1_Loop = 8,
	Fire2_Intro = 9,
	Fire2_Loop = 10,
	Fire3_Intro = 11,
	Fire3_Loop = 12,
	Fire4_Loop = 13,
	Dead1_Intro = 14,
	Dead1_Loop = 15,
	Dead2_Intro = 16,
	Dead2_Loop = 17,
	Dead3_Intro = 18,
	Dead3_Loop = 19,
	Dead4_Loop = 20,
	Dead5_Intro = 21,
	Dead5_Loop = 22,
	BeeMO_Credits_roll = 23,
	BeeMO_Credits_roll2 = 24,
	Boss1_Intro = 25,
	Boss1_Loop = 26,
	Intro1_Loop = 27,
	Intro2_Loop = 28,
	Intro3_Loop = 29,
	Intro4_Loop = 30,
	Intro5_NoLoop = 31,
	Intro6_NoLoop = 32,
	Intro7_Loop = 33,
	Scroll_Marceline1 = 34,
	Scroll_NEPTR1 = 35,
	Scroll_PartyGodWish1 = 36,
	Title_Screen1 = 37,
	Unused_LoopA = 38,
	Unused_LoopB = 39,
	WhatAmIToYou_Credits_roll = 40,
	/// <summary>
	/// Garden4_Loop sits last at 41, far from Garden4_Intro at 6, so the values are not grouped by
	/// area.
	/// </summary>
	Garden4_Loop = 41,
}
