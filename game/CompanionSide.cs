/*
 * Eight positions stepping round from Front by the right side, Back, then left.
 */
using System;

[Serializable]
public enum CompanionSide
{
	Front = 0,
	RightFront = 1,
	Right = 2,
	RightBack = 3,
	Back = 4,
	LeftBack = 5,
	Left = 6,
	LeftFront = 7,
}
