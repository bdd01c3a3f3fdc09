/*
 * Spawns one randomly chosen enemy prefab near the player when the scroll is used, then
 * deactivates the scroll.
 */
using UnityEngine;
using UnityScript.Lang;

public class EnemyScroll : ScrollBase {
	
	public GameObject[] enemies;
	
	public override void Activate(ItemBase item){
		//make item dissapear 
		base.Activate(item);
		
		int index = Random.Range(0,enemies.Length);
		
		/* Check if there is no wall or anything in their */ 
		bool noBlockingAround=false;
		Vector3 playerPos = Vector3.zero;
		Vector2 rndDistance;
		
		int counter=0;
		while(!noBlockingAround){
			// Generate random position 
			
			rndDistance = Random.insideUnitCircle *4;
			// Candidates lie up to 4 units from the player on the x/z plane; the y used here is
			// replaced by the player's height on the next line.
			playerPos =  PlayerController.GetPlayerRef().transform.position-new Vector3(rndDistance.x,PlayerController.GetPlayerRef().transform.position.y,rndDistance.y);
			playerPos.y = PlayerController.GetPlayerRef().transform.position.y;
			
			// Detect objects in the circle
			float rad=0.8f;
			
			
			Collider[] hitColliders= Physics.OverlapSphere(playerPos,rad);
			
			// A spot is accepted only if the 0.8-radius sphere touches exactly one collider and
			// that collider has one of the listed floor names.
			if (hitColliders.Length == 1)
			{
			    if (hitColliders[0].gameObject.name.Equals("garden_room_col") || hitColliders[0].gameObject.name.Equals("floor_col") || hitColliders[0].gameObject.name.Equals("floor")|| hitColliders[0].gameObject.name.Equals("col_floor")){
			        noBlockingAround=true;
			    }
			    
		    }
		    counter++;
		    // Once the 21st candidate has been checked, the enemy spawns on the player's own
		    // position instead.
		    if (counter > 20){
		    	playerPos = PlayerController.GetPlayerRef().transform.position;
		    	noBlockingAround=true;
		    }
		    
		    
		}

		Instantiate(enemies[index], playerPos, Quaternion.identity);
		
		//call deactivate 
		
		Deactivate();
	}
	
}
