/*
 * Spawns a look-alike decoy of the current character near the player when the scroll activates,
 * and removes it on deactivation. Activate picks a floor spot and a facing, drops the spawn effect
 * at once, then starts TimedInstantiate, which creates the decoy half a second later and registers
 * it with the player. The shouldDestroy flag links the two paths: if Deactivate runs during that
 * half second, no decoy exists yet, so the coroutine destroys the decoy right after it is created.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShadowceryScroll : ScrollBase {
	
	public GameObject finnPrefab;
	public GameObject jakePrefab;
	
	GameObject decoy;
	bool isIdle = false;
	Animation animations;
	bool shouldDestroy = false;
	
	
	
	public override void 	Activate(ItemBase item)
	{
		base.Activate(item);
		// The int overload of Random.Range excludes its maximum, so val is 0, 1 or 2, and each
		// maps to one of three yaw angles: 180, 135 or 215 degrees.
		int val = UnityEngine.Random.Range(0,3);
		
		
		if(val == 0) val = 180;
		if(val == 1) val = 135;
		if(val == 2) val = 215;
		
		int count = 0;
		bool condition = false;
		Vector2  range  ;
		Vector3 target = new Vector3();
		
		// Tries up to 10 random points within 3 units of the player. A point is accepted when a
		// 1-unit sphere there touches exactly one collider and that collider has one of the floor
		// names. If all 10 tries fail, the last candidate is used anyway.
		while (condition==false && count < 10)
		{
			count++;
			
			
			range  = UnityEngine.Random.insideUnitCircle * 3;
			// The y term subtracts the player's own height, so the candidate's y is always 0, e.g.
			// player y 2.3 gives 2.3 - 2.3 = 0.
			target = PlayerController.getPlayer().transform.position - new Vector3(range.x, PlayerController.getPlayer().transform.position.y, range.y);
			
			
			
			float radius = 1;
			
			Collider[] hitColliders = Physics.OverlapSphere(target, radius);
			
			if(hitColliders.Length == 1)
				if  (hitColliders[0].gameObject.name.Equals("garden_room_col") ||
						hitColliders[0].gameObject.name.Equals ("floor_col")
						|| hitColliders[0].gameObject.name.Equals ("floor_col")
						|| hitColliders[0].gameObject.name.Equals("col_floor")    )
					condition = true;
			
		}
		
		GameObject decoyPrefab =  PlayerController.GetPlayerRef().IsFinn()? this.finnPrefab : this.jakePrefab;
		
			GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.SHADOWCERY,  
				Quaternion.identity, 
			new Vector3(0,.5f,0), target);	
		
		StartCoroutine(TimedInstantiate(decoyPrefab, target, val));
		
	}
	
	
	public IEnumerator TimedInstantiate(GameObject prefab, Vector3 nextPosition, float rotationY)
	{
	
		yield return new WaitForSeconds(.5f);
			
		// Adds a standing-body capsule (radius 0.2, height 1.7, centre raised to 0.5) to the
		// spawned decoy.
		decoy = (GameObject)Instantiate(prefab, nextPosition , Quaternion.Euler(0,rotationY,0) );
		
		CapsuleCollider collider =  (CapsuleCollider)decoy.AddComponent(typeof(CapsuleCollider));
		
		
		collider.radius = 0.2f;
		collider.height = 1.7f;
		float centerY = 0.5f;
		var newCenter = collider.center;
		
		newCenter.y = centerY;
		collider.center = newCenter;
		
		
		PlayerController.GetPlayerRef().SetDecoy(decoy);
		PlayerController.GetPlayerRef().SetDecoyActive(true);
		
		// Set when Deactivate ran before the decoy existed; the decoy is then torn down in the
		// same way as in Deactivate, and the flag is cleared for the next activation.
		if(shouldDestroy)
		{
			 GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.SHADOWCERY,  
				Quaternion.identity, 
			new Vector3(0,.5f,0), decoy.transform.position);
			PlayerController.GetPlayerRef().SetDecoyActive(false);
			PlayerController.GetPlayerRef().SetDecoy(null);
			Destroy(decoy);
			shouldDestroy = false;
		}
		
		
	}

	
	public override	void Deactivate()
	{
		base.Deactivate();
		
		// A null decoy means the coroutine is still waiting, so cleanup is deferred to it through
		// shouldDestroy.
		if(decoy != null)
		{
			 GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.SHADOWCERY,  
				Quaternion.identity, 
			new Vector3(0,.5f,0), decoy.transform.position);
			PlayerController.GetPlayerRef().SetDecoyActive(false);
			PlayerController.GetPlayerRef().SetDecoy(null);
			Destroy(decoy);
		}
		else
			shouldDestroy = true;
	}
	
	
	
	
	
}
