/*
 * Four playback phases, OFF, ON_START, OFF_INTERVAL, ON_LOOP, numbered 0 to 3.
 */
using System;

[Serializable]
public enum MusicState
{
	OFF = 0,
	ON_START = 1,
	OFF_INTERVAL = 2,
	ON_LOOP = 3,
}
