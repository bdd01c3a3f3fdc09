/*
 * While the scroll is active, Execute spawns a bubble near the player every spitInterval seconds.
 * Each bubble has a random facing, grows through BubbleEnlarger and is removed after timeToLive
 * seconds, and a short spit effect plays at the character's mask point for each one.
 */
using System;
using UnityEngine;

public class SpitBubblesScroll : ScrollBase {
	
	private float time = 0;
	public float spitInterval = 0.5f;
	public float timeToLive = 2;
	
	public GameObject bubble;
	
	
	public override void 	Execute()
	{
		time+= Time.deltaTime;
		// The timer resets to 0, not by subtracting the interval, so frame overshoot is lost.
		// Spawning therefore runs slightly slower than one bubble per 0.5 s.
		if(time > spitInterval)
		{	
			time = 0;
			Vector2 range  = UnityEngine.Random.insideUnitCircle * 1;
			
			Vector3 target = PlayerController.getPlayer().transform.position -
				new Vector3(range.x, PlayerController.getPlayer().transform.position.y, range.y);
			
			RaycastHit hit=new RaycastHit();
			
			// Casts down from 0.5 above the candidate, up to 10 units, against the Terrain layer
			// only. If no ground is hit, the bubble spawns at the player's own position.
			if( ! Physics.Raycast(target + new Vector3(0,0.5f,0), -Vector3.up, out hit, 10, 1 << LayerMask.NameToLayer("Terrain")))
				target = PlayerController.getPlayer().transform.position;
			
			// The spit effect sits half a unit lower when the player is not Finn. It is destroyed
			// after 1 second, independently of the bubble.
			GameObject effect =  GlobalEffectManager.Get().AttachCommonEffect(	
												CommonEffectsEnum.SPIT_BUBBLES, 
												PlayerController.GetPlayerRef().IsFinn() ? new Vector3(0,0,0) : new Vector3(0,-.5f,0), 
												PlayerController.getPlayer().transform.Find("EntityCommonAtts/Character/References/MaskEffectStart"));
			
			Destroy(effect,1);
			
			GameObject createdbubble = (GameObject)Instantiate(bubble, target , Quaternion.Euler(0,UnityEngine.Random.Range(0,360),0	) );
			
			createdbubble.AddComponent(typeof(BubbleEnlarger));
			
			Destroy(createdbubble, timeToLive);	
			
		}
	}
}
