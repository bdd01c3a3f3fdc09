/*
 * A PC with a companion inventory; its initialization only defers to PC.
 */
using UnityEngine;

[System.Serializable]
public class Companion : PC {
	public CompanionInventory inventory ;

	public override void  Initialize ( Weapon weapon  ){
		base.Initialize(weapon);
	}
}
