/*
 * Drives an enemy that stays hidden until the player enters its transform area. SetState applies
 * each state's entry actions (animation, movement target, timers), and LateUpdate advances the
 * current state every frame. Before the transform, most active states run the HIDDING setup
 * instead, and LateUpdate leaves a HIDDING enemy alone. After the trigger, the transformed flag
 * unlocks idle, wander, chase, attack and dance behaviour, with CalculateNextActionFromDistance
 * and NextAttackingState choosing what comes next. An attack slot on the opponent is counted up on
 * entering ATTACKING and counted down on leaving it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class LubGlubEnemyBehaviour : EnemyBehaviour
{
	/// <summary>
	/// Set together with triggered on the first frame the player is in the transform area; most
	/// state setups and updates check it.
	/// </summary>
	private bool transformed;
	/// <summary>
	/// Keeps the transform step in LateUpdate from running more than once.
	/// </summary>
	private bool triggered;

	public LubGlubEnemyBehaviour()
	{
	}
	/// <summary>
	/// Runs the entry actions for newState, then switches off move particles, releases the attack
	/// slot when leaving ATTACKING and stores newState. Branches that redirect with SetState and
	/// then return keep the nested call's state and skip this tail.
	/// </summary>
	public override void  SetState( int newState )
{
            if (newState == ENEMY_STATE_WAITING)
            {
                // The idle animation restarts only if it isn't already playing, so it is not
                // reset; the random start time keeps enemies entering this state together from
                // animating in step.
                if (entityMain.GetCurrentAnim() != idleAnim)
                {
                    PlayAnim(idleAnim);
                    entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
                }
                entityMain.ActivateTriggerArea();
                entityMain.SetTriggerAreaType(EntityTriggerAreaCheck.TRIGGER_AREA_TYPE_WAIT_FOR_PLAYER);
                entityMain.StopGoto();
                // Integer Random.Range excludes its upper bound, so the case is 0, 1 or 2, facing
                // π, 3π/4 or 5π/4.
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0: Turnto(Mathf.PI); break;
                    case 1: Turnto(2.3561945f); break;
                    case 2: Turnto(3.926991f); break;
                }
            }
            else if (newState == ENEMY_STATE_START)
            {
            }
            else if (newState == ENEMY_STATE_DIE)
            {
                // Integer Random.Range excludes deathAnims.Length, so the index is in range; with
                // an empty array the range yields 0 and the indexing throws.
                PlayAnim(deathAnims[UnityEngine.Random.Range(0, deathAnims.Length)]);
                entityMain.StopGoto();
                entityMain.TurnOffCollisionCheck();
                AudioManager.Get().playSound3D(PlayerController.getPlayer(), deathSound);
                entityMain.StopEmittingAllAnimatorParticleSystems();
                // Killing this enemy also deactivates the player's active scroll while the player
                // has the mask on.
                if (PlayerController.GetPlayerRef().HasMaskOn()) PlayerController.GetPlayerRef().activeScroll.Deactivate();
            }
            else if (newState == ENEMY_STATE_DEATH)
            {
                // Final step after dying: the explosion effect drops at the current position and
                // the whole object, children included, is deactivated.
                GlobalEffectManager.Get().DropDeathExplosionEffect(transform.position, deathExplosionType);
                gameObject.SetActiveRecursively(false);
            }
            else if (newState == ENEMY_STATE_FAR_IDLE)
            {
			// Far idle applies only once transformed: the enemy stops, faces the opponent and
			// draws a random idle duration that LateUpdate counts toward.
			if (transformed) 
			{
				if (entityMain.GetCurrentAnim() != idleAnim) PlayAnim(idleAnim);
				
				entityMain.StopGoto();
				TurntoCurrentOponent();
				idleTimeCurrent = 0;
				idleTimeNext = UnityEngine.Random.Range(idleTimeMin, idleTimeMax);
			} 
			else SetState(ENEMY_STATE_HIDDING);
            }
            else if (newState == ENEMY_STATE_FAR_WANDER)
            {
			if (transformed) 
			{
				if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
				SearchFor(GetWanderAngle());
				wanderTimeCurrent = 0;
				wanderTimeNext = UnityEngine.Random.Range(wanderTimeMin, wanderTimeMax);
			} 
			else SetState(ENEMY_STATE_HIDDING);
            }
            else if (newState == ENEMY_STATE_FAR_WANDER_BACK)
            {
                if (transformed)
                {
                    if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
                    // Heads toward the angle from GetWanderAngleBack and times the walk with its
                    // own wanderBack timers.
                    SearchFor(GetWanderAngleBack());
                    wanderBackTimeCurrent = 0;
                    wanderBackTimeNext = UnityEngine.Random.Range(wanderBackTimeMin, wanderBackTimeMax);
                }
            }
            else if (newState == ENEMY_STATE_IDLE)
            {
                if (entityMain.GetCurrentAnim() != idleAnim)
                {
                    // Untransformed enemies play idleAnim; transformed ones play IdleCombat.
                    PlayAnim(transformed ? "IdleCombat" : idleAnim);
                    entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
                }
                entityMain.StopGoto();
            }
            else if (newState == ENEMY_STATE_WANDERING)
            {
			if (transformed) 
			{
				if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
				SearchFor(GetWanderAngle());
				wanderTimeCurrent = 0;
				wanderTimeNext = UnityEngine.Random.Range(wanderTimeMin, wanderTimeMax);
			} 
            }
            else if (newState == ENEMY_STATE_CHASING)
            {
			if (transformed) 
			{
				// An invisible player can't be chased. The enemy switches to wandering and
				// returns, so this call does not overwrite that state with CHASING.
				if (PlayerController.GetPlayerRef().invisible) 
				{
					SetState(ENEMY_STATE_WANDERING);
					return;
				}
				
				if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
				SearchForCurrentOponent();
				chasingTimeCurrent = 0;
				chasingTimeNext = UnityEngine.Random.Range(chaseTimeMin, chaseTimeMax);
			} 
			else SetState(ENEMY_STATE_HIDDING);
            }
            else if (newState == ENEMY_STATE_ATTACKING)
            {
                if (transformed)
                {
                    entityMain.StopGoto();
                    TurntoCurrentOponent();
                    tempHitImpacts = false;
                    attackTimeCurrent = 0;
                    // A maxAttackers of 0 means no limit. An enemy re-entering ATTACKING already
                    // counts toward CurrentOponentEnemies, so it passes with <=, while a newcomer
                    // needs a free slot and passes only with <. Example with maxAttackers 2 and
                    // two enemies hitting: a newcomer sees 2 < 2 fail and hands over to
                    // NextAttackingState, while a current attacker sees 2 <= 2 pass and swings
                    // again.
                    if (maxAttackers == 0 || ((state == newState && CurrentOponentEnemies() <= maxAttackers)
                        || (state != newState && CurrentOponentEnemies() < maxAttackers)))
                    {
                        // A slot is taken only on first entry or when the opponent changed
                        // mid-attack. In that second case the old opponent's count is decremented
                        // first, so each enemy holds at most one slot, and the repeat counter
                        // restarts.
                        if (state != ENEMY_STATE_ATTACKING || (state == newState && attackedOponent != currentOponent))
                        {
                            if (state == newState) DecrementEnemiesHitting(attackedOponent);
                            attackTimeCurrent = 0;
                            CurrentOponentIncrementEnemiesHitting();
                            attackedOponent = currentOponent;
                            attackRepeatTimesCurrent = 0;
                            attackRepeatTimesNext = UnityEngine.Random.Range(attackRepeatTimesMin, attackRepeatTimesMax);
                        }
                        // The same index later picks the damage time in hitAnimationsTimeToDamage,
                        // so it must be valid for both arrays.
                        currentHitAnimIndex = UnityEngine.Random.Range(0, attackAnims.Length);
                        string hitAnim = attackAnims[currentHitAnimIndex];
                        PlayAnim(hitAnim);
                        entityMain.PlaySoundAtObject(gameObject, attackSounds.SetAndGetNewSound());
                    }
                    else
                    {
                        // With no free slot, NextAttackingState takes over, and the return keeps
                        // the tail from storing ATTACKING or touching the slot count.
                        SetState(NextAttackingState());
                        return;
                    }
                }
            }
            else if (newState == ENEMY_STATE_ATTACKING_IDLE)
            {
                if (transformed)
                {
                    if (entityMain.GetCurrentAnim() != idleAnim)
                    {
                        PlayAnim(idleAnim);
                        entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
                    }
                    entityMain.StopGoto();
                    TurntoCurrentOponent();
                    idleTimeCurrent = 0;
                    idleTimeNext = UnityEngine.Random.Range(idleTimeMin, idleTimeMax);
                }
            }
            else if (newState == ENEMY_STATE_ATTACKING_WANDERING)
            {
                if (transformed)
                {
                    if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
                    SearchFor(GetWanderAngle());
                    wanderTimeCurrent = 0;
                    wanderTimeNext = UnityEngine.Random.Range(wanderTimeMin, wanderTimeMax);
                }
            }
            else if (newState == ENEMY_STATE_HIDDING)
            {
                if (entityMain.GetCurrentAnim() != idleAnim)
                {
                    PlayAnim(idleAnim);
                    entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
                }
                entityMain.StopGoto();
            }
            else if (newState == ENEMY_STATE_LOOKING)
            {
                if (entityMain.GetCurrentAnim() != idleAnim)
                {
                    PlayAnim(idleAnim);
                    entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
                }
                entityMain.StopGoto();
            }
            else if (newState == ENEMY_STATE_DANCING)
            {
                if (transformed)
                {
                    // Restarting dancingTime lets LateUpdate end the dance after one second.
                    dancingTime = 0;
                    entityMain.StopGoto();
                    if (entityMain.GetCurrentAnim() != "Dance") PlayAnim("Dance");
                }
                else SetState(ENEMY_STATE_HIDDING);
            }
            // Move particles are switched off on every transition.
            particlesMove.emit = false;
            // Leaving ATTACKING frees this enemy's slot on the opponent it was hitting;
            // re-entering ATTACKING keeps the slot.
            if (state == ENEMY_STATE_ATTACKING && newState != state)
            {
                DecrementEnemiesHitting(attackedOponent);
                attackedOponent = null;
            }
            state = newState;
}
/// <summary>
/// Does nothing while the animation machine has control. Otherwise it checks the transform trigger
/// first, then advances the current state with per-state timers that call
/// CalculateNextActionFromDistance or SetState when they run out.
/// </summary>
public override void  LateUpdate()
{
if (entityMain.animationMachineHasControl) 
{
	return;
}
IncrementAttackAndDropIdleSoundTimes();

// On the first frame in the transform area, the enemy is marked triggered and transformed, plays
// Attack_A, and CalculateNextActionFromDistance picks its first state; later frames go to the
// state update.
if (entityMain.PlayerIsInTransformArea() && !triggered)
{
	triggered = true;
	transformed = true;
	PlayAnim("Attack_A");
	CalculateNextActionFromDistance();
}
else if (state != ENEMY_STATE_HIDDING)
{
	// A LOOKING enemy is put back into HIDDING; a HIDDING one was already skipped by the check
	// above.
	if (state == ENEMY_STATE_LOOKING) SetState(ENEMY_STATE_HIDDING);
	else 
	{
		// When LateUpdateCommon returns true, the rest of this frame's update is skipped.
		if (LateUpdateCommon()) return;
		// wasMoving keeps last frame's value, so the wander branches can catch the frame on which
		// movement stops and switch to FAR_WANDER_BACK.
		bool wasMoving = isMoving;
		isMoving = entityMain.IsMoving();
		if (state == ENEMY_STATE_FAR_IDLE) 
		{
			if (transformed) 
			{
				idleTimeCurrent += Time.deltaTime;
				// Example: an idleTimeNext of 2.5 seconds at 60 frames per second lasts about 150
				// frames before the next action is chosen.
				if (idleTimeCurrent >= idleTimeNext) CalculateNextActionFromDistance();
			} 
			else SetState(ENEMY_STATE_HIDDING);
		} 
		else if (state == ENEMY_STATE_IDLE) 
		{
			idleTimeCurrent += Time.deltaTime;
			UpdateCurrentOponent();
			if (idleTimeCurrent >= idleTimeNext) 
			{
				// When idle time runs out, an enemy with the player in attack range goes back to
				// attacking; otherwise distance decides.
				if (entityMain.PlayerIsInAttackArea()) SetState(NextAttackingState());
				else 
				{
					CalculateNextActionFromDistance();
				}
			}
		}
		else if (state == ENEMY_STATE_FAR_WANDER_BACK) 
		{
			if (transformed) 
			{
				wanderBackTimeCurrent += Time.deltaTime;
				if (wanderBackTimeCurrent >= wanderBackTimeNext) CalculateNextActionFromDistance();
			} 
			else SetState(ENEMY_STATE_HIDDING);
		}
		else if (state == ENEMY_STATE_FAR_WANDER || state == ENEMY_STATE_CLOSE_WANDER) 
		{
			if (transformed) 
			{
				// The expiring wander timer takes priority; before that, a stop in movement sends
				// the enemy wandering back.
				wanderTimeCurrent += Time.deltaTime;
				if (wanderTimeCurrent >= wanderTimeNext) CalculateNextActionFromDistance();
				else if (wasMoving)
				{
					if (!isMoving) SetState(ENEMY_STATE_FAR_WANDER_BACK);
				}
			}
			else SetState(ENEMY_STATE_HIDDING);
		}
		else if (state == ENEMY_STATE_CHASING) 
		{		
			chasingTimeCurrent += Time.deltaTime;
			// Order matters: giving up (player in the back-to-wander area or chase time exceeded)
			// beats attacking, and reaching attack range beats a stalled path.
			if (entityMain.PlayerIsInBackToWanderArea() || chasingTimeCurrent > chasingTimeNext) SetState(ENEMY_STATE_FAR_WANDER_BACK);
			else if (entityMain.PlayerIsInAttackArea()) SetState(NextAttackingState());
			else if (wasMoving && !isMoving) SetState(ENEMY_STATE_FAR_WANDER_BACK);
			else  
			{
				// The goto target is refreshed every frame, and a turn toward the opponent is
				// added once timeToUpdateTurnCurr reaches timeToUpdateTurn.
				timeToUpdateTurnCurr += Time.deltaTime;
				if (timeToUpdateTurnCurr >= timeToUpdateTurn) 
				{
					GotoCurrentOponent();
					TurntoCurrentOponent();
				}
				else GotoCurrentOponent();
			}
		}
		else if (state == ENEMY_STATE_ATTACKING) 
		{
			// Each frame spent attacking restarts the repetition counters of the attacking idle
			// and wander states.
			attackingWanderingCurrentRepetitions = 0;
			attackingIdleCurrentRepetitions = 0;
			// Damage lands once per swing, when the animation time passes the damage time of the
			// chosen animation; tempHitImpacts, cleared in SetState, blocks a second hit.
			if (!RuntimeServices.ToBool(tempHitImpacts) && entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage[currentHitAnimIndex]) 
			{
				Attack();
				tempHitImpacts = true;
			}
			// When the swing ends and CurrentOponentIsCheckable holds, one repetition is counted.
			// After attackRepeatTimesNext swings NextAttackingState takes over; before that
			// ResetState is called.
			if (!entityMain.CurrentAnimIsPlaying()) 
			{
				UpdateCurrentOponent();
				if (CurrentOponentIsCheckable()) 
				{
					attackRepeatTimesCurrent += 1;
					if (attackRepeatTimesCurrent >= attackRepeatTimesNext) SetState(NextAttackingState());
					else ResetState();
				}
			}
		}
		
		else if (state == ENEMY_STATE_ATTACKING_IDLE) 
		{
			idleTimeCurrent += Time.deltaTime;
			UpdateCurrentOponent();
			if (idleTimeCurrent >= idleTimeNext) 
			{
				CalculateNextActionFromDistance();
			}
		}
		
		else if (state == ENEMY_STATE_ATTACKING_WANDERING) 
		{
			wanderTimeCurrent += Time.deltaTime;
			if (wanderTimeCurrent >= wanderTimeNext) 
			{
				CalculateNextActionFromDistance();
			}
			else if (wasMoving)
			{
				if (!isMoving) SetState(ENEMY_STATE_FAR_WANDER_BACK);
			}
		} 
		
		else if (state == ENEMY_STATE_WANDERING) 
		{
			wanderTimeCurrent += Time.deltaTime;
			if (wanderTimeCurrent >= wanderTimeNext) 
			{
				CalculateNextActionFromDistance();
			}
			else if (wasMoving)
			{
				if (!isMoving) SetState(ENEMY_STATE_FAR_WANDER_BACK);
			}
		}
		else if (state == ENEMY_STATE_DANCING) 
		{
			// After one second of dancing, the turn timer is reset and the next action is chosen.
			dancingTime += Time.deltaTime;
			if (dancingTime > 1) 
			{
				timeToUpdateTurnCurr = 0;
				CalculateNextActionFromDistance();
			} 
			else 
			{
				timeToUpdateTurnCurr += Time.deltaTime;
				if (timeToUpdateTurnCurr >= 4) 
				{
					Turnto(UnityEngine.Random.Range(0, Mathf.PI));
					timeToUpdateTurnCurr = 0;
				}
			}
		}
		else MonoBehaviour.print("WARNING!!! Updating an unknow state (" + state + ")");
	}
}
}
}
