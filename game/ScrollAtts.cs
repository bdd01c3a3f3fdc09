using System;
using UnityEngine;

/// <summary>
/// Sits on a scroll object of PlayerInventory.scrolls and holds the spell that the scroll casts.
/// </summary>
[Serializable]
public class ScrollAtts : MonoBehaviour
{
	public Spell spell;

	public virtual void Initialize(GameObject entityOwner)
	{
		spell.Initialize(entityOwner);
	}
}
