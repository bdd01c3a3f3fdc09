/*
 * No member is zero, so the default value is unnamed, and EVERYWHERE (3) equals PLAYER | UI.
 */
using System;

[Serializable]
public enum RemoveItemFrom
{
	PLAYER = 1,
	UI = 2,
	EVERYWHERE = 3,
}
