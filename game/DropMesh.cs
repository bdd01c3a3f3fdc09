/*
 * Values start at 11, the same as HANDGUN, SMG and SHOTGUN in ItemPickupMeshID.
 */
using System;

[Serializable]
public enum DropMesh
{
	HANDGUN = 11,
	SMG = 12,
	SHOTGUN = 13,
}
