using System;
using UnityEngine;

/// <summary>
/// A loot item lying in the world (made by DropSystemScript). It joins the entity manager's item
/// list when it appears; the player picks it up through EntityManager.PickupItem.
/// </summary>
[Serializable]
[RequireComponent(typeof(EntityMain))]
public class ItemBehaviour : MonoBehaviour
{
	public Item item;

	public virtual void Start()
	{
		EntityManager.getManager().AddItem(gameObject);
	}

	/// <summary>
	/// Taken into the inventory: it leaves the world.
	/// </summary>
	public virtual void Pickup()
	{
		AudioManager.Get().playSound3D(gameObject, item.getType() == UssableTypes.GOLD ? SoundLibrary.sfx_pickup_gold_1 : SoundLibrary.sfx_pickup_general);
		((EntityMain)GetComponent(typeof(EntityMain))).RemoveItemSelf();
	}

	/// <summary>
	/// Refused by the inventory: it stays where it lies.
	/// </summary>
	public virtual void Drop()
	{
		AudioManager.Get().playSound3D(gameObject, SoundLibrary.sfx_magic_drop);
	}

	public virtual bool IsPickupable()
	{
		return item != null;
	}
}
