/*
 * Two project names: LevelUpZero is 0 and LevelUp is 1.
 */
using System;

[Serializable]
public enum ProjectName
{
	LevelUpZero = 0,
	LevelUp = 1,
}
