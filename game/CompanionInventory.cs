/*
 * Plain serializable holder for a companion's one weapon.
 */
using UnityEngine;

[System.Serializable]
public class CompanionInventory  {
	public Weapon weapon ;
}
