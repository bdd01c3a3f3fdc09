using System;

/// <summary>
/// A ring; two can be worn, each adds its modifiers.
/// </summary>
[Serializable]
public class Ring : Equipment
{
	public override UssableTypes getType()
	{
		return UssableTypes.RING;
	}
}
