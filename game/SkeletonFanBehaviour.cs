/*
 * Defines a skeleton enemy that never attacks. Every distance-based decision sends it into a
 * dancing state, and while dancing it adds healthRecovered HP to its assigned death boss each time
 * healTime seconds pass. All other states and updates fall through to EnemyBehaviour.
 */
using UnityEngine;

public class SkeletonFanBehaviour : EnemyBehaviour
{
	public float healTime;
	
	private float healCurrentTime;
	
	private float healthRecovered;
	
	DeathBossBehaviour deathBoss=null;
	
	public SkeletonFanBehaviour()
	{
	   healTime = 1;
	   healthRecovered = 200;
	}
	
	public override 	void SetState (int newState)
	{
		bool setStateManuallyAssigned = true;
	
		// Dancing is handled here: the heal timer restarts and Dance_A plays. Other states go to
		// the base class.
		if (newState == ENEMY_STATE_DANCING)
		{
			healCurrentTime = 0;
			PlayAnim("Dance_A");
			setStateManuallyAssigned = false;
		}
		if(setStateManuallyAssigned==false)
			state=newState;
		else
			base.SetState(newState);
	}
	
	public override	void LateUpdate()
	{
		
		if(LateUpdateCommon())
		{
			IncrementAttackAndDropIdleSoundTimes();
			return;
		}
		
		bool isMovingPrev = isMoving;
		isMoving = entityMain.IsMoving();
		
		if(state == ENEMY_STATE_DANCING)
		{
			healCurrentTime+=Time.deltaTime;
			// The timer resets to 0 rather than subtracting, so leftover time is dropped. With the
			// defaults of 1 s and 200 HP, the boss gains 200 HP about once per second. Without a
			// boss set through SetBoss, the timer keeps cycling but nothing is healed.
			if(healCurrentTime > healTime)
			{
				healCurrentTime = 0;
				if(this.deathBoss != null)
					deathBoss.components.AddOrSustractHP(healthRecovered);			
			}
			
		}
		else
			base.LateUpdate();
		
	}

	public virtual void SetBoss(DeathBossBehaviour assignedDeathBoss)
	{
		this.deathBoss = assignedDeathBoss;
	}
	
	
	public override void CalculateNextActionFromDistance()
	{
		SetState(ENEMY_STATE_DANCING);
	}
	
	
	
}
