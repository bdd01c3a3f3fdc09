/*
 * Spills treasure at the player's feet once and then deactivates right away. For each TreasureDrop
 * entry it spawns a random number of the prefab indexed by that entry's treasure type.
 */
using System;
using UnityEngine;

public class TreasureScroll : ScrollBase {
	
	public UnityEngine.GameObject[] treasurePrefab;
	public TreasureDrop[] treasure;
	
	public override void 	Activate(ItemBase item)
	{
		base.Activate(item);
		
		for (int i=0;i < treasure.Length;i++)
		{
			// This is the int overload of Random.Range, so the upper bound is excluded: min 2 and
			// max 5 give 2, 3 or 4 pieces.
			int max = UnityEngine.Random.Range(treasure[i].ammountMin, treasure[i].ammountMax);
		
		
			//Quantity
			for(int i2 = 0; i2 < max ; i2++)
			{			
				// The treasureType enum value is the index into treasurePrefab, and every piece
				// spawns at the same point, the player's position.
				GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(treasurePrefab[(0 + (int)treasure[i].treasureType)] , PlayerController.GetPlayerRef().transform.position  , Quaternion.identity);
			}
		}
		
		Deactivate();
	}
}
