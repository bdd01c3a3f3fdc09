using System;

/// <summary>
/// An item with the place it sits in: an equipment slot, or the bag at position.
/// </summary>
[Serializable]
public class ItemSlot
{
	public Item item;
	public ItemLocation location;
	public int position;

	public ItemSlot(Item item, ItemLocation location, int position)
	{
		this.item = item;
		this.location = location;
		this.position = position;
	}
}
