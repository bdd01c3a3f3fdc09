/*
 * Runs a squirrel enemy's fight loop: it chases the opponent, then makes a straight "insane" run
 * along a locked heading, damaging on contact for movingAttackStateDuration seconds. After that it
 * rests in a cooldown for recoveringTime seconds before picking its next action by distance.
 * SetState sets up chasing, insane, attacking-idle and cooldown itself and passes every other
 * state to EnemyBehaviour. LateUpdate advances the timers for those same states and calls SetState
 * when a timer or an area check says to switch. Two child objects, an attack ring and a cooldown
 * marker, are shown and hidden to match the state.
 */
using System;
using UnityEngine;

public class SquirrelEnemyBehaviour : EnemyBehaviour
{
	public float unpredictableDirectionChance; //Direction to chase might error.
	public float movingAttackStateDuration;
	public float recoveringTime;
	private float movingAttackStateCurrentDuration;
	
	private Transform squirrelAttack;
	
	private Transform squirrelCooldown;
	
	public SquirrelEnemyBehaviour()
	{
		unpredictableDirectionChance=30;
		movingAttackStateDuration = 5;
		recoveringTime = 3;
	}
	
	
	public override void Start()
	{

		
		
		// base.Start runs first, then the attack-ring and cooldown-marker children are looked up
		// under EntityCommonAtts/Character. SetState uses both without null checks.
		base.Start();
		
		
		squirrelAttack = this.transform.Find("EntityCommonAtts").Find("Character").Find("SquirrelAttack");
		squirrelCooldown = this.transform.Find("EntityCommonAtts").Find("Character").Find("Squirrel_CoolDown");
		float centerY= 0.5f;
		// Raises the CharacterController centre to y 0.5; the other centre components are kept.
		var newCenter = (this.GetComponent(typeof(CharacterController))  as CharacterController).center;
		
		newCenter.y = centerY;
		(this.GetComponent(typeof(CharacterController))  as CharacterController).center = newCenter;
	}
	
	
	public override 	void SetState (int newState)
	{
		
		bool setStateManuallyAssigned = true;
	
		
		
		// Each marker stays visible only in its own state: the cooldown marker in
		// ATTACKING_COOLDOWN and the ring in INSANE. START leaves both as they are.
		if(newState != ENEMY_STATE_ATTACKING_COOLDOWN && newState != ENEMY_STATE_START)
			squirrelCooldown.active = false;
		if(newState != ENEMY_STATE_INSANE && newState != ENEMY_STATE_START)
			squirrelAttack.active = false;
		
		if (newState == ENEMY_STATE_CHASING)
		{
		// An invisible player cannot be chased. The recursive call switches the state to
		// wandering, and the return skips the assignment at the end.
		if( PlayerController.GetPlayerRef().invisible )
				{
					SetState(ENEMY_STATE_WANDERING);
					return;
				}
			
			
			
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
			
				SearchForCurrentOponent();				
			
				chasingTimeCurrent=0;
				chasingTimeNext = UnityEngine.Random.Range(this.chaseTimeMin,this.chaseTimeMax);
				setStateManuallyAssigned = false;
		}
		else if (newState == ENEMY_STATE_INSANE)
		{
			
				entityMain.StopGoto();
			
				TurntoCurrentOponent();
				
				// The heading is locked at entry and kept for the whole run. With
				// unpredictableDirectionChance 30, an int roll of 0–99 below 30 (30% of the time)
				// replaces it with a random angle between 0 and 2π radians.
				float searchAngle = GetAngleFromCurrentOponent();
				
				if(UnityEngine.Random.Range(0,100) < unpredictableDirectionChance)
					searchAngle = UnityEngine.Random.Range(0,6.2831855f);
				
				SearchFor(searchAngle);
				
				tempHitImpacts=false;
				
				// Attacker cap: maxAttackers 0 means no limit. When already insane, this squirrel
				// is counted among the hitters, so the test is <=; a new entry needs a free slot
				// (<). Example: cap 2 with 2 already hitting lets a re-entry continue but turns a
				// new entry away. When turned away, the state becomes NextAttackingState() without
				// that state's setup.
				if(!(maxAttackers == 0
			 	   	 || (state == newState && CurrentOponentEnemies()<=maxAttackers) 
				    || (state != newState && CurrentOponentEnemies()<maxAttackers))) {
					
					newState = NextAttackingState();
				}
				else
				{

				// Registration happens on a fresh entry or when the target changed. On a retarget
				// while insane, the old opponent's hitter count is released first, so each
				// squirrel is counted against one opponent only.
				if(!(state == ENEMY_STATE_INSANE) || (state == ENEMY_STATE_INSANE && attackedOponent != currentOponent))
				{
					if(state == newState)
						DecrementEnemiesHitting(attackedOponent);
				   attackTimeCurrent = 0;
				   squirrelAttack.active = true;
				   CurrentOponentIncrementEnemiesHitting();
				   attackedOponent = currentOponent;
				   attackRepeatTimesCurrent=0;
				   attackRepeatTimesNext = UnityEngine.Random.Range(attackRepeatTimesMin,attackRepeatTimesMax);
				}
				
				String attackAnim = this.attackAnims[UnityEngine.Random.Range(0,this.attackAnims.Length)];
				PlayAnim(attackAnim);
				entityMain.PlaySoundAtObject(this.gameObject, attackSounds.SetAndGetNewSound());
				}
				
				setStateManuallyAssigned = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING_IDLE)
		{
				if(entityMain.GetCurrentAnim() != idleAnim)
				{
					// The random start time desyncs the idle animation among several squirrels.
					PlayAnim(this.idleAnim);
					//Random on init
					entityMain.SetAnimTime(UnityEngine.Random.Range(0,entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				idleTimeNext = UnityEngine.Random.Range(idleTimeMin,idleTimeMax);
				/*Wait for wandering*/
				setStateManuallyAssigned = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING_COOLDOWN)
		{
			
				//Hides ring
				squirrelAttack.active = false;
			
				if(entityMain.GetCurrentAnim() != "Idle_Cooldown")
				{
					PlayAnim("Idle_Cooldown");
					//Random on init
					entityMain.SetAnimTime(UnityEngine.Random.Range(0,entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				// Cooldown reuses the idle timer with a fixed length of recoveringTime instead of
				// a random one. It also resets the run timer and releases this squirrel's hitter
				// slot.
				idleTimeNext = recoveringTime;
				
				movingAttackStateCurrentDuration = 0;
				DecrementEnemiesHitting(attackedOponent);
				squirrelCooldown.active = true;
				setStateManuallyAssigned = false;
			
			
		}
		
		if(setStateManuallyAssigned == false)
		{
			
			
			// Common tail for the locally handled states: the movement particles stop, and leaving
			// ATTACKING releases the hitter slot before state changes.
			particlesMove.emit = false;
			
			if(state == ENEMY_STATE_ATTACKING && newState != state)
			{
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			
			state = newState;
		}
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
		
		if(state == ENEMY_STATE_CHASING)
		{
			chasingTimeCurrent+=Time.deltaTime;
			
			//If player is already leaving the wander area
			if(entityMain.PlayerIsInBackToWanderArea() || (chasingTimeCurrent > chasingTimeNext))
			{
			
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
				IncrementAttackAndDropIdleSoundTimes();
				return;
				/*WanderBack Or Idle*/
			}
			
			//if Player is already entered attack area
			if(entityMain.PlayerIsInInsaneArea())
			{
				SetState(ENEMY_STATE_INSANE);
				IncrementAttackAndDropIdleSoundTimes();
				return;
				
			}
			
			//Bot blocked trying to hit player for attackTime 
			if( isMovingPrev && !isMoving)
			{
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
				IncrementAttackAndDropIdleSoundTimes();
				return;
			}
			
			timeToUpdateTurnCurr += Time.deltaTime;
			IncrementAttackAndDropIdleSoundTimes();
			// Turning toward the opponent is added only once timeToUpdateTurnCurr reaches
			// timeToUpdateTurn; moving toward it happens every frame.
			if(timeToUpdateTurnCurr >= timeToUpdateTurn)
			{
				GotoCurrentOponent();
				TurntoCurrentOponent();
			}
			else
				GotoCurrentOponent();
			/* On movement turn and go to player or impossible to
			/* Find route and go.*/

		}
		else if(state == ENEMY_STATE_INSANE)
		{
			movingAttackStateCurrentDuration+=Time.deltaTime;
			// The repetition counters reset on every insane frame, so NextAttackingState's idle
			// and wander limits count only from the end of the last run.
			attackingWanderingCurrentRepetitions = 0;
			attackingIdleCurrentRepetitions = 0;
			IncrementAttackAndDropIdleSoundTimes();

			//Update AttackFrequency			
			if(attackTimeCurrent > attackFrequency)
			{
				
				if(entityMain.PlayerIsInAttackArea())
					Attack();
				
				attackTimeCurrent = 0;
			}			
			
			//Inside attack protocol do damage on contact (attackHighlightParticle.enabled)
			
			if(movingAttackStateCurrentDuration > movingAttackStateDuration)
			{
				SetState(ENEMY_STATE_ATTACKING_COOLDOWN);
			}
			else
			{
				// Keeps running along the heading locked when INSANE was entered, not toward the
				// opponent's current position.
				Goto(angleLooking);
			}

		}
		else if(state == ENEMY_STATE_ATTACKING_IDLE)
		{
			idleTimeCurrent+=Time.deltaTime;
			
			if(idleTimeCurrent >= idleTimeNext)			
				SetState(NextAttackingState());
			
			IncrementAttackAndDropIdleSoundTimes();
		}
		else if(state == ENEMY_STATE_ATTACKING_COOLDOWN)
		{
			idleTimeCurrent+=Time.deltaTime;
			
			// Once recoveringTime has passed, the decision is handed to
			// CalculateNextActionFromDistance.
			if(idleTimeCurrent >= idleTimeNext)			
				CalculateNextActionFromDistance();
			
			IncrementAttackAndDropIdleSoundTimes();			
		}
		else
			base.LateUpdate();
		
	}
	
	public override	int NextAttackingState()
	{
		
		if(entityMain.PlayerIsInAttackArea())
		{
			// Order of choices in range: attack when the attack timer is ready and the player is
			// visible. Otherwise take the idle roll (closeIdleChances out of 100) while idle
			// repetitions allow (0 means unlimited), then the wander roll on the same terms.
			// Failing both, wander if idle repetitions are used up, else idle. Out of range always
			// gives FAR_IDLE.
			if( attackTimeCurrent > attackFrequency && PlayerController.GetPlayerRef().invisible==false)
				return ENEMY_STATE_INSANE;
			else if(attackingIdleRepetitions == 0 || attackingIdleCurrentRepetitions < attackingIdleRepetitions)
				
				if(UnityEngine.Random.Range(0,100) < closeIdleChances)
					return ENEMY_STATE_ATTACKING_IDLE;
			
			
			if(attackingWanderingRepetitions == 0 || attackingWanderingCurrentRepetitions < attackingWanderingRepetitions)
				if(UnityEngine.Random.Range(0,100) < closeWanderChancesIfNotIdle)
					return ENEMY_STATE_ATTACKING_WANDERING;
			
			
			return (attackingIdleCurrentRepetitions >= attackingIdleRepetitions)? 
				ENEMY_STATE_ATTACKING_WANDERING : ENEMY_STATE_ATTACKING_IDLE;
	
		}
			
		return ENEMY_STATE_FAR_IDLE;
		
	}
	
	
	public override void CalculateNextActionAfterHit()
	{
		
		/*On hits does not repeat attack but idle anywhere even if enemy is in attack area*/
		
		previousState = ENEMY_STATE_INSANE;
		// Sets previousState to INSANE and pushes the attack timer just past attackFrequency
		// before the base handling, so any attackTimeCurrent > attackFrequency check passes at
		// once.
		attackTimeCurrent = attackFrequency+1;
		base.CalculateNextActionAfterHit();
	}
	
	
 	public override	void CalculateNextActionAfterKnockback()
	{
		 // After a knockback a living squirrel resumes its run if the player is alive, and goes
		 // idle if the player is dead; a dead squirrel moves to DIE.
		 if(!components.IsDead())
			 if(!PlayerController.GetPlayerRef().components.IsDead())
			 	SetState(ENEMY_STATE_INSANE);
			 else
				 SetState(ENEMY_STATE_IDLE);
		 else
			SetState(ENEMY_STATE_DIE);
	}
	
	
	
	
}
