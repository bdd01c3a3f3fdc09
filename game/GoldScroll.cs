/*
 * Drops between minGold and maxGold gold coins at the player's position, 1 to 7 by default since
 * the maximum gets +1 for the exclusive integer Random.Range, then deactivates the scroll.
 */
using UnityEngine;
using UnityScript.Lang;

public class GoldScroll : ScrollBase {
	public 	GameObject		goldCoinPrefab;
	public 	int			minGold = 1;
	public 	int			maxGold = 7;
	
	public override void Activate(ItemBase item){
		//Make item dissapear 
		base.Activate(item);
		
		// Get random gold
		int goldAmount = Random.Range(minGold, maxGold+1);
		
		// Summon gold
		for(int i = 0; i<goldAmount; i++){
			GameObject goldCoin = (GameObject)Instantiate(goldCoinPrefab, PlayerController.GetPlayerRef().transform.position, Quaternion.identity);
		}

		// Call deactivate
		Deactivate();
	}	
}
