/*
 * Four effect styles, 0 to 3, with LOCALICED spelled as in LocalicedType.
 */
using System;

[Serializable]
public enum EffectStyle
{
	OWN_PLACE = 0,
	COLLIDER = 1,
	LOCALICED = 2,
	FREE = 3,
}
