using System;

/// <summary>
/// Worn on the legs; its meshID is shown by CharacterEquiper.setLegs.
/// </summary>
[Serializable]
public class Boots : Equipment
{
	public override UssableTypes getType()
	{
		return UssableTypes.BOOTS;
	}
}
