/*
 * Drives a tree witch enemy as a state machine built on EnemyBehaviour: SetState handles the
 * attacking, attacking-idle, cooldown and retreat states itself and hands every other state to the
 * base class, while LateUpdate advances those same four states each frame and leaves the rest to
 * base.LateUpdate. An attack first plays a pre-start clip. It then either starts the animator's
 * WITCH_SIT complex animation on the current opponent or falls back to a start, loop and end clip
 * chain. The sit ends after sitTotalTime or after HitToFree counts enough hits, and the witch then
 * cools down, retreats and picks its next action by distance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class TreeWitchEnemyBehaviour : EnemyBehaviour
{
	// Editor Properties
	
	/// <summary>
	/// Time to sit
	/// </summary>
	public float sitTotalTime;
	/// <summary>
	/// Seconds spent sitting: it grows in the TreeWitch_Loop clip or while the animation machine
	/// has control, and is zeroed when a new attack starts.
	/// </summary>
	private float sitTime;
	/// <summary>
	/// True from the damage moment of the sit until the timed NextStep or HitToFree ends it, so the
	/// animator is advanced only once per sit.
	/// </summary>
	private bool sitting;
	public float retreatTime;
	public float cooldownTime;
	public int hitsToFree;
	private int hitsToFreeCurrent;
	/// <summary>
	/// Set while the animation machine runs the sit for this witch; once control comes back, it
	/// sends the witch to cooldown instead of replaying the clip chain.
	/// </summary>
	private bool grabbed;
	/// <summary>
	/// True from starting WITCH_SIT until cooldown or the death cleanup in LateUpdate releases the
	/// player.
	/// </summary>
	private bool witchHasControl;
	
	public TreeWitchEnemyBehaviour()
	{
		// Defaults in seconds, except hitsToFree, which counts hits on the player's side.
		sitTotalTime = 4;
		retreatTime = 5;
		cooldownTime = 3;
		hitsToFree = 5;
	}
	
	
	/// <summary>
	/// Set Tree Witch State
	/// </summary>
	/// <param name="newState">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void SetState(int newState)
	{
		bool finalSetState = true;
		// Only the radius line is conditional: entering any state other than attacking or death
		// shrinks the controller back to 0.7, undoing the 1.4 set during a sit.
		if (newState != EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != EnemyBehaviour.ENEMY_STATE_DEATH)
			this.GetComponent<CharacterController>().radius = 0.7f;
			switch (newState)
			{
			case EnemyBehaviour.ENEMY_STATE_ATTACKING:
				entityMain.StopGoto ();
				TurntoCurrentOponent ();
				tempHitImpacts = false;
				
				// An armored or swimming player is never grabbed; the state still becomes
				// attacking, but no clip is started.
				if (!PlayerController.GetPlayerRef ().IsArmored () && PlayerController.GetPlayerEntity ().IsSwimming ()==false)
				{
					// A maxAttackers of 0 means no limit. When re-entering attacking, this witch
					// is already counted, so <= is used. Example: with maxAttackers 2 and 2
					// enemies on the opponent, a fresh attack is refused but a continuing one is
					// kept.
					if (maxAttackers == 0 || (((state == newState && CurrentOponentEnemies () <= maxAttackers) || (state != newState && CurrentOponentEnemies () < maxAttackers))))
					{
						// Counters reset only when an attack begins or switches target; on a
						// switch, the old target's hitting count is released first.
						if ((state != EnemyBehaviour.ENEMY_STATE_ATTACKING) || (state == newState && attackedOponent != currentOponent))
						{
							if (state == newState)
								DecrementEnemiesHitting (attackedOponent);
							
							attackTimeCurrent = 0;
							sitTime = 0;
							
							CurrentOponentIncrementEnemiesHitting ();
							
							attackedOponent = currentOponent;
							
							attackRepeatTimesCurrent = 0;
							attackRepeatTimesNext = UnityEngine.Random.Range (attackRepeatTimesMin, attackRepeatTimesMax);
						}
						// The player's world height is set to 0 before the grab.
						Vector3 playerPosition = PlayerController.GetPlayerRef ().transform.position;
						playerPosition.y = 0;
						PlayerController.GetPlayerRef ().transform.position = playerPosition;
						
						if (PlayerController.GetPlayerRef ().IsLadyOn ()) {
							PlayerController.GetPlayerRef ().activeScroll.Deactivate ();
						}
						
						this.PlayAnim ("TreeWitch_PreStart");
						
						this.entityMain.PlaySoundAtObject (this.gameObject, this.attackSounds.SetAndGetNewSound());  
					}
					else
					{
						// If the attacker slots are full, the chosen alternative state is stored
						// directly, bypassing base.SetState.
						newState = NextAttackingState ();
					}					
				}
				
				grabbed = false;
				finalSetState = false;
				break;
		case EnemyBehaviour.ENEMY_STATE_ATTACKING_IDLE:
				if (entityMain.GetCurrentAnim () != idleAnim) {
					this.PlayAnim (idleAnim);
					entityMain.SetAnimTime (UnityEngine.Random.Range(0f, entityMain.GetCurrentAnimDuration()));
				}
				
				entityMain.StopGoto();
				TurntoCurrentOponent ();
				
				if (previousState != EnemyBehaviour.ENEMY_STATE_ATTACKING_IDLE)
					idleTimeCurrent = 0;
				
				idleTimeNext = UnityEngine.Random.Range(idleTimeMin, idleTimeMax);
				
				finalSetState = false;
			break;

		case EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN:
			witchHasControl = false;
				if (entityMain.GetCurrentAnim() != idleAnim)
				{
					this.PlayAnim (idleAnim);
					entityMain.SetAnimTime (UnityEngine.Random.Range(0f, entityMain.GetCurrentAnimDuration()));
				}
				
				entityMain.StopGoto();
				TurntoCurrentOponent ();
				
				if (previousState != EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN)
					idleTimeCurrent = 0;
				
				idleTimeNext = this.cooldownTime;
				
				finalSetState = false;
			break;

			case EnemyBehaviour.ENEMY_STATE_RETREAT:
				if (entityMain.GetCurrentAnim() != this.moveAnim)
					this.PlayAnim (this.moveAnim);
				this.SearchFor (this.GetWanderAngleBack());
				if (previousState != EnemyBehaviour.ENEMY_STATE_RETREAT)
					wanderBackTimeCurrent = 0;
				wanderBackTimeNext = retreatTime;
				
				finalSetState = false;
			break;
			}
			
			// Leaving HIT does not overwrite previousState, so the state held before the hit is
			// remembered.
			if (state != EnemyBehaviour.ENEMY_STATE_HIT)
				previousState = state;
			
			if (finalSetState == false)
			{
				particlesMove.emit = false;
				
				// Leaving attacking frees this witch's slot on the opponent it was hitting.
				if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != state)
				{
					DecrementEnemiesHitting (attackedOponent);
					attackedOponent = null;
				}
				
				state = newState;
			}
			else
				base.SetState(newState);
	}
	
	
	/// <summary>
	/// Animation Controller
	/// </summary>
	public override void LateUpdate()
	{
		// Swap is blocked while a living witch is within 4 units; the shared frame stamp stops an
		// out-of-range enemy from re-enabling it in a frame where another enemy has already
		// blocked it.
		if(EntityManager.getManager().PlayerIsInRange3D(transform.position,4.0f) && !entityMain.IsDead())
		{
			WolfEnemyBehaviour.swapBlockedFrame = Time.frameCount;
			PlayerController.GetPlayerRef().SetSwapEnabled(false);
		}
		else if (WolfEnemyBehaviour.swapBlockedFrame != Time.frameCount)
			PlayerController.GetPlayerRef().SetSwapEnabled(true);
		// When the common handler takes the frame, the only extra work is releasing a player still
		// held by a witch that has died.
		if (LateUpdateCommon())
		{  
			IncrementAttackAndDropIdleSoundTimes();

			if (entityMain.IsDead () && witchHasControl && !PlayerController.GetPlayerRef ().IsDecoyActive ()) {
				witchHasControl = false;
				((EntityMain)currentOponent.GetComponent (typeof(EntityMain))).animationMachineHasControl = false;
				this.entityMain.animationMachineHasControl = false;
				
				PlayerController.GetPlayerRef ().directCompanion.freedomMode = false;
				PlayerController.GetPlayerRef ().invisible = false;
				PlayerController.GetPlayerRef ().directCompanion.SetState (CompanionState.FOLLOW_PLAYER);
				
				// Restores the opponent controller's centre height and hides the push bar.
				float y = 0.85f;
				CharacterController oponentController = currentOponent.GetComponent<CharacterController>();
				Vector3 oponentCenter = oponentController.center;
				oponentCenter.y = y;
				oponentController.center = oponentCenter;
				GUIRefresh.Get ().MustShowPushBar (false);
			}
			return;
		}
		bool wasMoving = isMoving;
		isMoving = entityMain.IsMoving();
			switch (state)
			{
				case EnemyBehaviour.ENEMY_STATE_CHASING:
					chasingTimeCurrent += Time.deltaTime;
				
					UpdateCurrentOponent ();
				
					if (entityMain.PlayerIsInBackToWanderArea() || chasingTimeCurrent > chasingTimeNext)
					{
						SetState (EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
						IncrementAttackAndDropIdleSoundTimes();
						break;
					}
					else if (entityMain.PlayerIsInAttackArea())	//Attack
					{
						SetState (EnemyBehaviour.ENEMY_STATE_ATTACKING);
						IncrementAttackAndDropIdleSoundTimes();
						break;
					}
					else if (wasMoving && !isMoving) //I could not move
					{
						SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
						IncrementAttackAndDropIdleSoundTimes();
						break;
					}
				
						
					timeToUpdateTurnCurr += Time.deltaTime;
					
					IncrementAttackAndDropIdleSoundTimes();
					
						// After timeToUpdateTurn has accumulated, the opponent is also re-chosen
						// and faced; before that, the witch only keeps moving to it.
						if (timeToUpdateTurnCurr >= this.timeToUpdateTurn)
						{
							UpdateCurrentOponent ();
							GotoCurrentOponent();  
							TurntoCurrentOponent();
						}
						else
						{
							GotoCurrentOponent();   
						}
				
					
					break;
			
				case EnemyBehaviour.ENEMY_STATE_ATTACKING:
					
					if (entityMain.animationMachineHasControl == false)
					{
	
						// Clip chain: PreStart, then either WITCH_SIT or Start, then Loop (radius
						// 1.4), then End after more than 1 s of loop, then back to chasing.
						if (entityMain.GetCurrentAnim () == "TreeWitch_PreStart") { 
							if (entityMain.CurrentAnimIsPlaying ()) {
								// Waits for PreStart to finish; none of the checks below run on
								// these frames.
								return;
							} else {
								if (entityMain.PlayerIsInAttackArea () && !PlayerController.GetPlayerRef().IsDecoyActive()) { 
									this.animator.ExecuteAnimation (eComplexAnimation.WITCH_SIT, (EntityMain)currentOponent.GetComponent (typeof(EntityMain))); 
									witchHasControl = true;
								}
								else
								{ 
									this.PlayAnim("TreeWitch_Start"); 
								}
								
							}
						} else if (entityMain.GetCurrentAnim () == "TreeWitch_Start") { //If start is playing
							if (!entityMain.CurrentAnimIsPlaying ()) {
									this.PlayAnim ("TreeWitch_Loop");
								this.GetComponent<CharacterController>().radius = 1.4f;
							}
						} else if (entityMain.GetCurrentAnim () == "TreeWitch_Loop") {//If loop is playing
							 
							sitTime += Time.deltaTime; 
							
							if (sitTime > 1) {
								this.PlayAnim ("TreeWitch_End"); 
							}
						} else if (entityMain.GetCurrentAnim () == "TreeWitch_End") {
							if (!entityMain.CurrentAnimIsPlaying ()) {
								this.SetState (EnemyBehaviour.ENEMY_STATE_CHASING);
							}
									
								}  
							else{
									// Any clip outside the chain ends the attack in cooldown.
									this.SetState (EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN); 
								}
						if(grabbed == true)
						{
							this.SetState (EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN);
						}
					}
					else
					{
						// Animation-machine branch: the sit itself, with a single damage hit and
						// timed release.
						if(witchHasControl == true)
							grabbed = true;
						sitTime += Time.deltaTime;
					
						attackingWanderingCurrentRepetitions = 0;
						attackingIdleCurrentRepetitions = 0;
					
						// tempHitImpacts makes Attack fire once, on the first frame past the
						// clip's first damage time.
						if (!RuntimeServices.ToBool(tempHitImpacts) && entityMain.GetCurrentAnimTime()>hitAnimationsTimeToDamage[0] )
						{
							Attack ();							
							this.GetComponent<CharacterController>().radius = 1.4f;
							tempHitImpacts = true;
							
							sitting = true;													
						}
							
						// With the default 4 s, NextStep runs on the first frame after sitTime
						// passes 4, unless HitToFree already cleared sitting.
						if (sitTime > sitTotalTime && sitting)
														{
				this.animator.NextStep();
								sitting = false;
					
							}
						
						if (!entityMain.PlayerIsInAttackArea ()) {
							
							// The player leaving the attack area ends the sit early through the
							// next attacking state.
							SetState (NextAttackingState ());
						}

							IncrementAttackAndDropIdleSoundTimes ();
					}
					

					break;
				
				case EnemyBehaviour.ENEMY_STATE_ATTACKING_IDLE:
					idleTimeCurrent += Time.deltaTime;
					UpdateCurrentOponent ();
					
					if (idleTimeCurrent >= idleTimeNext)
					{
						SetState (NextAttackingState ());
					}
					
					IncrementAttackAndDropIdleSoundTimes ();
					break;

				case EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN:
					idleTimeCurrent += Time.deltaTime;
					UpdateCurrentOponent ();
					
					if (idleTimeCurrent >= idleTimeNext)
					{
						// Cooldown lasts cooldownTime (default 3 s) and then always leads to
						// retreat.
						SetState (EnemyBehaviour.ENEMY_STATE_RETREAT);
					}
				
					IncrementAttackAndDropIdleSoundTimes ();
					break;
					
				case EnemyBehaviour.ENEMY_STATE_RETREAT:
					wanderBackTimeCurrent += Time.deltaTime;
					UpdateCurrentOponent ();
					
					if (wanderBackTimeCurrent >= wanderBackTimeNext)
					{  
						// After retreatTime has passed, the next state is chosen by distance.
						CalculateNextActionFromDistance();
						IncrementAttackAndDropIdleSoundTimes();
					}
					else
					{
						IncrementAttackAndDropIdleSoundTimes();
					} 	
					
					break;
					
				default: base.LateUpdate (); break;
			}
		
	}
	
	/// <summary>
	/// Counts hits while sitting; with hitsToFree 5, the fifth call resets the count to 0, advances
	/// the CharacterAnimator through a dynamic NextStep call and clears sitting so the timed
	/// release does not also fire.
	/// </summary>
	public virtual void HitToFree()
	{
		
		hitsToFreeCurrent++;
		if(hitsToFreeCurrent >= hitsToFree)
		{
			hitsToFreeCurrent = 0;
				{ 
					UnityRuntimeServices.Invoke(entityMain.GetComponent(typeof(CharacterAnimator)), "NextStep", new object[0], typeof(MonoBehaviour));
				}
				sitting = false;
			}
		
	}
	
	/// <summary>
	/// Knockback only causes a retreat outside the animation machine and outside attacking;
	/// otherwise it is ignored.
	/// </summary>
	public override void CalculateNextActionAfterKnockback()
	{
		if(entityMain.animationMachineHasControl == false && state != ENEMY_STATE_ATTACKING)
		{
			SetState (EnemyBehaviour.ENEMY_STATE_RETREAT);
		}
	}/// <summary>
	/// Calculate the next action after a hit
	/// </summary>
	public override void CalculateNextActionAfterHit()
	{
		// Marks the state before the hit as attacking and pushes the attack timer one past
		// attackFrequency before the base logic runs.
		this.previousState = EnemyBehaviour.ENEMY_STATE_ATTACKING;
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
		
	}
	/// <summary>
	/// A mask on the player is removed by any hit; the witch only enters HIT, with the companion
	/// cheering, when it is neither attacking nor under animation control.
	/// </summary>
	public override void ReceiveHit()
	{
		if(PlayerController.GetPlayerRef().HasMaskOn())
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		if(entityMain.animationMachineHasControl == false && state != ENEMY_STATE_ATTACKING)
		{
			PlayerController.GetPlayerRef ().directCompanion.SetState (CompanionState.CHEER);
			SetState (EnemyBehaviour.ENEMY_STATE_HIT);
		}
	}
}
