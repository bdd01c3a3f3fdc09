/*
 * The player's own record on top of PC: an inventory tied to the owner object in Initialize, gold,
 * and a flat save format of nine ints (level, experience, gold, both point pools, four origin
 * attributes) followed by two floats for maximum health and mana.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's character (PlayerController.components): the inventory and the gold.
/// </summary>
[Serializable]
public class Player : PC {
	public PlayerInventory inventory = new PlayerInventory();
	public int gold;

	public virtual void Initialize(GameObject owner, Weapon weapon){
		// The character is set up with its weapon before the inventory is tied to the owner
		// object.
		Initialize(weapon);
		inventory.Initialize(owner);
	}

	/// <summary>
	/// The layout must match loadPlayer field for field.
	/// </summary>
	public virtual void savePlayer(IOSARLANGA file){
		file.writeInt(level);
		file.writeInt(experience);
		file.writeInt(gold);
		file.writeInt(attributesPointsToAssign);
		file.writeInt(spellsPointsToAssign);
		file.writeInt(originStats.attributes.strength);
		file.writeInt(originStats.attributes.ranged);
		file.writeInt(originStats.attributes.magic);
		file.writeInt(originStats.attributes.defense);
		file.writeFloat(originStats.main.healthMax);
		file.writeFloat(originStats.main.manaMax);
	}

	public virtual void loadPlayer(IOSARLANGA file){
		// Each value is assigned straight into its field, replacing what was there rather than
		// adding to it.
		level = file.readInt();
		experience = file.readInt();
		gold = file.readInt();
		attributesPointsToAssign = file.readInt();
		spellsPointsToAssign = file.readInt();
		originStats.attributes.strength = file.readInt();
		originStats.attributes.ranged = file.readInt();
		originStats.attributes.magic = file.readInt();
		originStats.attributes.defense = file.readInt();
		originStats.main.healthMax = file.readFloat();
		originStats.main.manaMax = file.readFloat();
	}
}
