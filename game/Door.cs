using System;

/// <summary>
/// A door of a generated room: the cell on the room's edge, the side it opens on (eSide bits) and
/// the room it leads to.
/// </summary>
[Serializable]
public class Door
{
	[NonSerialized]
	public static int SIDE_TOP = (int)eSide.TOP;
	[NonSerialized]
	public static int SIDE_RIGHT = (int)eSide.RIGHT;
	[NonSerialized]
	public static int SIDE_BOTTOM = (int)eSide.BOTTOM;
	[NonSerialized]
	public static int SIDE_LEFT = (int)eSide.LEFT;

	public int side;
	public int x;
	public int z;
	public Room room;
	public Room to;

	public Door(Room room, Room to, int side, int x, int z)
	{
		this.room = room;
		this.to = to;
		this.side = side;
		this.x = x;
		this.z = z;
	}
}
