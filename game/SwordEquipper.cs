/*
 * Keeps a static handle to the sword holder so other code can switch the visible sword. Awake
 * collects the child meshes whose names contain an entry of swordsName and hides them all.
 * SetSword shows one by index and copies the equipped weapon into the active character's
 * inventory.
 */
using System;
using UnityEngine;

public class SwordEquipper : MonoBehaviour
{
	
	public string[] swordsName;
	
	public GameObject[] swords;
	
	public ParticleSystem swordParticles;
	
	/// <summary>
	/// Assigned in Awake, so Get returns null until an instance has woken.
	/// </summary>
	[NonSerialized]
	static SwordEquipper self;
	
	public SwordEquipper()
	{
		swordsName = new String[] { "Golden_Sword_Old", "Golden_Sword_New", "Root_sword", "Family sword", "4D_Sword" };
	}
	
	public static SwordEquipper Get()
	{
		return self;
	}
	
	public void Awake()
	{
		self = this;
		swords = new GameObject[swordsName.Length];
		var mfs = GetComponentsInChildren(typeof(MeshFilter));
		
		// The slot index comes from the position in swordsName, which SetSword compares with
		// SwordNames' numeric values. When several meshes contain the same name, the last one
		// found keeps the slot.
		for(int i=0;i < mfs.Length ;i++)
		{
			for(int i2=0;i2 < swordsName.Length ;i2++)
			{
				if (mfs[i].gameObject.name.Contains(swordsName[i2] ) )
				{
					swords[i2] = mfs[i].gameObject;
					swords[i2].active = false;
				}
			}
		}
		
		swordParticles.enableEmission=false;
	}
	
	
	public void SetSword(SwordNames sword)
	{
		// Exactly the slot whose index equals the enum value is shown; every other found sword is
		// hidden.
		for(int i=0;i < swords.Length;i++)
			if(swords[i] != null) 
				swords[i].active = ((int)sword) == i;
		
		if(sword != SwordNames.NONE)
		{
			Transform characterRoot = null;
			
			// The weapon comes from the WeaponEquip under the character's animator. Finn's goes
			// into weapon slot 0; otherwise it replaces the direct companion's weapon field.
			if(PlayerController.GetPlayerRef().IsFinn())
			{
				characterRoot = ((AnimationMachine)PlayerController.GetPlayerRef().GetComponent(typeof(AnimationMachine))).animator;
				PlayerController.GetPlayerRef().components.inventory.weapon[0] = ((WeaponEquip)characterRoot.GetComponentInChildren(typeof(WeaponEquip))).weapon;
			}
			else
			{
				characterRoot = ((AnimationMachine)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(AnimationMachine))).animator;
				PlayerController.GetPlayerRef().directCompanion.components.inventory.weapon = ((WeaponEquip)(characterRoot.GetComponentInChildren(typeof(WeaponEquip)))).weapon;
			}
		}
		
		swordParticles.enableEmission = (sword == SwordNames.FOUR_D_SWORD);
	}
}
