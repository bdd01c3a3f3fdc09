/*
 * Four fade phases, NONE, FADE_IN, FILL, FADE_OUT, valued 0 to 3.
 */
using System;

[Serializable]
public enum FadeState
{
	NONE = 0,
	FADE_IN = 1,
	FILL = 2,
	FADE_OUT = 3,
}
