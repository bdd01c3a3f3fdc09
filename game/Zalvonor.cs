/*
 * Three values: None is 0, Health is 1, Mana is 2.
 */
using System;

[Serializable]
public enum Zalvonor
{
	None = 0,
	Health = 1,
	Mana = 2,
}
