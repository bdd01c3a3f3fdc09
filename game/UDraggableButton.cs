using System;

/// <summary>
/// A button that stands for an item and moves between UUssableContainers.
/// </summary>
[Serializable]
public class UDraggableButton : UButton
{
	[NonSerialized] protected Item reference;

	public virtual Item getReference()
	{
		return reference;
	}
}
