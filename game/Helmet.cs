using System;

/// <summary>
/// Worn on the head; its meshID is shown by CharacterEquiper.setFace.
/// </summary>
[Serializable]
public class Helmet : Equipment
{
	public override UssableTypes getType()
	{
		return UssableTypes.HELMET;
	}
}
