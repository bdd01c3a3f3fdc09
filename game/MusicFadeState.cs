/*
 * Three music fade values: NONE is 0, OFF is 1, ON is 2.
 */
using System;

[Serializable]
public enum MusicFadeState
{
	NONE = 0,
	OFF = 1,
	ON = 2,
}
