/*
 * Holds item definitions indexed by ItemEnum value, an unknown-item thumbnail and known flags.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemDB : MonoBehaviour
{
	public UTexture2D unkownThumbail;
	public ItemBase[] items;
	public bool[] knownItems;

	public virtual ItemBase GetItemBase(ItemEnum itemID)
	{
		return items[(int)itemID];
	}
}
