/*
 * Two scroll directions: UP is 0 and DOWN is 1.
 */
using System;

[Serializable]
public enum ScrollDirection
{
	UP = 0,
	DOWN = 1,
}
