/*
 * Two owner kinds: PLAYER is 0 and SHOP is 1.
 */
using System;

[Serializable]
public enum OwnerType
{
	PLAYER = 0,
	SHOP = 1,
}
