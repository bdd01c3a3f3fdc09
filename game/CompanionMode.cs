/*
 * Serializable two-state enum: Passive is 0 and Aggressive is 1.
 */
using System;

[Serializable]
public enum CompanionMode
{
	Passive = 0,
	Aggressive = 1,
}
