/*
 * Serializable enum naming three credit regions: two columns and a bottom.
 */
using System;

[Serializable]
public enum CreditsPart
{
	LeftColumn = 0,
	RightColumn = 1,
	Bottom = 2,
}
