/*
 * Pairs a door with the grid cell next to it, shifting the given coordinates one step toward the
 * door's flagged side.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class DoorPosition
{
	public Door door;

	public int x;

	public int z;

	public DoorPosition(Door door, int x, int z)
	{
		this.door = door;
		this.x = x;
		this.z = z;
		// Left wins over right and top over bottom, so a left-top door at (3,4) gives (2,5).
		if ((door.side & Door.SIDE_LEFT) != 0)
		{
			this.x--;
		}
		else if ((door.side & Door.SIDE_RIGHT) != 0)
		{
			this.x++;
		}
		if ((door.side & Door.SIDE_TOP) != 0)
		{
			this.z++;
		}
		else if ((door.side & Door.SIDE_BOTTOM) != 0)
		{
			this.z--;
		}
	}
}
