using UnityEngine;
using System.Collections;
using UnityScript.Lang;



public class FoodScroll : ScrollBase {
	public GameObject[] foodPrefabs;
	
	public override void Activate(ItemBase item){
		/*Scroll has been used*/
		if(item!=null){ 
		base.Activate(item);
		}
		
		// The cast assumes foodPrefabs lines up with FoodType order; a random index beyond the
		// enum still indexes the array.
		FoodType food = (FoodType)Random.Range(0,foodPrefabs.Length);

		/* Check if there is no wall or anything in their */
		bool noBlockingAround=false;
		Vector3 playerPos = PlayerController.GetPlayerRef().transform.position;
		Vector2 rndDistance;
		
		RaycastHit hit;
		
		int counter=0;
		// If none of 20 tries finds terrain within 10 units below, the food drops at the player's
		// position.
		while(!noBlockingAround && counter<20){ //To avoid loops of no return
			// Generate random position 
			rndDistance = Random.insideUnitCircle *3; //Max distance
			Vector3 rndPos = new Vector3(rndDistance.x, 0, rndDistance.y);
			// Raycast to see if there is floor there
			if (Physics.Raycast (rndPos + playerPos, -Vector3.up, out hit, 10, 1 <<LayerMask.NameToLayer("Terrain"))){
				noBlockingAround=true;
				playerPos = rndPos + playerPos;
			}
		    counter++;
		}
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PICKUP,Quaternion.identity,new Vector3(0,0.5f,0),playerPos);
		StartCoroutine(TimedInstantiate(food, playerPos));
		

	}
	
	public IEnumerator TimedInstantiate (FoodType foodType, Vector3 dropPosition){
			// The delay lets the pickup effect play before the food appears; deactivation waits
			// until then.
			yield return new WaitForSeconds (0.5f);
			Instantiate(foodPrefabs[(int)foodType], dropPosition, Quaternion.identity);
			this.Deactivate();
	}
	
}
