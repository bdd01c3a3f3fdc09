using System;

/// <summary>
/// The button of an inventory item, showing its icon.
/// </summary>
[Serializable]
public class UUssable : UDraggableButton
{
	public virtual void setItemReference(Ussable item)
	{
		reference = item as Item;
		idle.texture = item != null ? item.guiImage : null;
	}
}
