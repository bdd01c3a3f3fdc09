using System;

/// <summary>
/// A quest portal: where it appears (in*), where it leads (to*), its entity tag, and the live
/// portal once spawned.
/// </summary>
[Serializable]
public class PortalData
{
	public int tag;
	public int inMapType;
	public int inMapId;
	public eRoomType inRoomId;
	public float inX;
	public float inZ;
	public int toMapType;
	public int toMapId;
	public eRoomType toRoomId = eRoomType.NONE_ROOM;
	public float toX;
	public float toZ;
	public int toTag = -1;
	public bool spawned;
	public NeutralPortalBehaviour @ref;

	public PortalData(int tag, int inMapType, int inMapId, eRoomType inRoomId, float inX, float inZ, bool spawned)
	{
		this.tag = tag;
		this.inMapType = inMapType;
		this.inMapId = inMapId;
		this.inRoomId = inRoomId;
		this.inX = inX;
		this.inZ = inZ;
		this.spawned = spawned;
	}

	public virtual void setDest(int mapType, int mapId, eRoomType roomId, float x, float z, int tag)
	{
		this.toMapType = mapType;
		this.toMapId = mapId;
		this.toRoomId = roomId;
		this.toX = x;
		this.toZ = z;
		this.toTag = tag;
	}
}
