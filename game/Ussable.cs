using System;
using UnityEngine;

/// <summary>
/// Anything a quickbar slot or an inventory button can hold: the attack, a spell or an item.
/// </summary>
[Serializable]
public class Ussable
{
	public string title;
	public Texture2D guiImage;
	public bool locked;

	public virtual UssableTypes getType()
	{
		return UssableTypes.NONE;
	}

	public virtual void use()
	{
	}
}
