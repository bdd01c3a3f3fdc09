using System;

/// <summary>
/// An amulet; it only adds its modifiers, no model.
/// </summary>
[Serializable]
public class Amulet : Equipment
{
	public override UssableTypes getType()
	{
		return UssableTypes.AMMULET;
	}
}
