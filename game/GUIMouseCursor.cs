/*
 * Four cursor styles, 0 to 3: normal, normal click, attack, clock.
 */
using System;

[Serializable]
public enum GUIMouseCursor
{
	Normal = 0,
	NormalClick = 1,
	Attack = 2,
	Clock = 3,
}
