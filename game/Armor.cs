using System;

/// <summary>
/// Worn on the torso; its meshID is shown by CharacterEquiper.setTorso.
/// </summary>
[Serializable]
public class Armor : Equipment
{
	public override UssableTypes getType()
	{
		return UssableTypes.ARMOR;
	}
}
