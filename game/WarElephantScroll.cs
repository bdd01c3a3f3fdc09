/*
 * Summons an elephant near the player that deals one burst of area damage and then shows shooting
 * effects until the scroll ends. Activate picks a floor spot and spawns it. The first Execute
 * after that damages the enemies near it. Update moves its animation from Spawn to Shooting,
 * switches to Death when the scroll becomes inactive, and destroys it once Death finishes.
 */
using System;
using UnityEngine;

public class WarElephantScroll : ScrollBase {
	
	public GameObject elephantPrefab;
	
	GameObject elephant;
	bool isIdle = false;
	Animation animations;
	
	
	public float damage;
	
	bool used;
	
	public override void 	Activate(ItemBase item)
	{
		base.Activate(item);
		int count = 0;
		bool condition = false;
		Vector2  range  ;
		Vector3 target = new Vector3();
		
		// Up to 10 random points within 3 units of the player are tried. A point is accepted when
		// a 1-unit sphere touches exactly one collider with a floor name; otherwise the last try
		// is used.
		while (condition==false && count < 10)
		{
			count++;
			
			
			range  = UnityEngine.Random.insideUnitCircle * 3;
			target = PlayerController.getPlayer().transform.position - new Vector3(range.x, PlayerController.getPlayer().transform.position.y, range.y);
			
			
			
			float radius = 1;
			
			Collider[] hitColliders = Physics.OverlapSphere(target, radius);
			
			if(hitColliders.Length == 1)
				if  (hitColliders[0].gameObject.name.Equals("garden_room_col") ||
						hitColliders[0].gameObject.name.Equals ("floor_col")
						|| hitColliders[0].gameObject.name.Equals ("floor")
						|| hitColliders[0].gameObject.name.Equals("col_floor")    )
					condition = true;
			
		}
		
		elephant = (GameObject)Instantiate(elephantPrefab, target , Quaternion.Euler(0,0	,0) );
		
		used = false;
		
		
	}
	
	
	public override	void	Execute()
	{
		
		// used is reset in Activate, so the damage burst happens once per activation.
		if(!used)
		{
			used = true;
			
			// Checks every collider within 20 units of the elephant. For each one that carries an
			// EnemyBehaviour, damage is applied, and a kill is reported to EntityManager with the
			// player as killer.
			Collider[] areaDamage = Physics.OverlapSphere(elephant.transform.position, 20);
			for (int i=0;i<areaDamage.Length;i++)
			{
				EnemyBehaviour enemy = (EnemyBehaviour)(areaDamage[i].gameObject.GetComponent(typeof(EnemyBehaviour)));
				if(enemy != null)
				{
					enemy.DoDamage(damage);
					if(enemy.components.IsDead())
						EntityManager.getManager().KillEnemyResult(PlayerController.GetPlayerRef().gameObject, enemy.gameObject, (enemy.GetComponent(typeof(EntityMain)) as EntityMain).GetCharacter() as Enemy   );
				}
			}
			
		}
	}
	
	public override void Update()
	{
		
		base.Update();
		
		if(elephant != null)
		{
			if(elephant.animation.clip.name == "Spawn" && elephant.animation.isPlaying == false)
			{
				elephant.animation.clip = elephant.animation.GetClip("Shooting");
				elephant.animation.Play();
			}	
			
			
			// Once the scroll is inactive, Death is started once; the name check keeps it from
			// restarting each frame.
			if(isActive == false && elephant.animation.clip.name != "Death")
			{
					elephant.animation.clip = elephant.animation.GetClip("Death");
				elephant.animation.Play();
			}
			
			if(elephant.animation.clip.name == "Death" && elephant.animation.isPlaying == false)
				Destroy(elephant);
			
			if(elephant.animation.clip.name == "Shooting")
			{
				// While shooting, every frame drops one of four consecutive CommonEffectsEnum
				// values, starting at 29, at a random point within 14 units of the elephant.
				Vector2  range  = UnityEngine.Random.insideUnitCircle * 14;
				Vector3 target = new Vector3(range.x,0, range.y) + elephant.transform.position ;
				
				CommonEffectsEnum effectType = (CommonEffectsEnum)(29+UnityEngine.Random.Range(0,4));

				GlobalEffectManager.Get().DropCommonEffect(effectType,  
				Quaternion.identity, 
			new Vector3(0,.5f,0), target);	
			}
			
		}
		
	}
	
}
