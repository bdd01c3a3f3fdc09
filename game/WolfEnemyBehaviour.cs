/*
 * Drives a wolf enemy whose attack is a hug: SetState handles the attacking, attacking-idle,
 * cooldown and retreat states and passes all others to EnemyBehaviour, while LateUpdate ticks
 * those states each frame and defers the rest to base.LateUpdate. A hug begins with a pre-start
 * clip and then either starts the animator's WOLF_HUG complex animation on the opponent or plays a
 * start, loop and end clip chain. During the animated hug the player is marked as grabbed and
 * drains HP at a fixed interval until hugTotalTime passes or HitToEscape counts enough hits. The
 * static swapBlockedFrame is shared with TreeWitchEnemyBehaviour so that either enemy type can
 * hold the player's swap disabled for a frame.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class WolfEnemyBehaviour : EnemyBehaviour
{
	// Editor Properties
	
	/// <summary>
	/// Time to huge
	/// </summary>
	public float hugTotalTime;
	/// <summary>
	/// Seconds of hugging since the attack started; it grows only in the Hug_Loop clip or under the
	/// animation machine.
	/// </summary>
	private float hugTime;
	/// <summary>
	/// True from the damage moment until the timed release or HitToEscape; it gates both the HP
	/// drain and the single NextStep.
	/// </summary>
	private bool hugging;
	public float retreatTime;
	public float cooldownTime;
	public int hitsToEscapeFromHug;
	/// <summary>
	/// Hits counted toward escape; zeroed whenever SetState accepts an attack.
	/// </summary>
	private int currentHitsToEscapeFromHug;
	/// <summary>
	/// HP removed per tick; damageOverTimeInterval is the tick length in seconds.
	/// </summary>
	public float damageOverTime;
	public float damageOverTimeInterval;
	/// <summary>
	/// The damage over time timer.
	/// </summary>
	private float damageOverTimeTimer;
	//Para el control de la animacion del lobo sosteniendo
	private bool grabbed;
	/// <summary>
	/// True from starting WOLF_HUG until cooldown or the death cleanup hands control back.
	/// </summary>
	private bool wolfHasControl;
	/// <summary>
	/// Cached lazily in LateUpdate.
	/// </summary>
	private CharacterController charController;
	/// <summary>
	/// Frame number of the last swap block by any wolf or tree witch; -1 matches no frame.
	/// </summary>
	internal static int swapBlockedFrame = -1;
	
	public WolfEnemyBehaviour()
	{
		hugTotalTime = 4;
		retreatTime = 5;
		cooldownTime = 3;
		// By these defaults a hug drains 2.6 HP every 0.3 s; over a 4 s hug that is at most 13
		// ticks, or 33.8 HP.
		hitsToEscapeFromHug = 12;
		damageOverTime = 2.6f;
		damageOverTimeInterval = 0.3f;
	}
	
	
	public override void StartInUpdate()
	{
		base.StartInUpdate();
		Transform effectsStart = transform.Find("EntityCommonAtts/Character/References/EffectsStart");
	}
	
	
	/// <summary>
	/// Set Wolf State
	/// </summary>
	/// <param name="newState">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void SetState(int newState)
	{
		bool finalSetState = true;
		
		switch (newState)
		{
		case EnemyBehaviour.ENEMY_STATE_ATTACKING: // huge
			entityMain.StopGoto ();
			TurntoCurrentOponent ();
			tempHitImpacts = false;
			// Armored or swimming players cannot be hugged; the state is still set to attacking,
			// but nothing else starts.
			if (!PlayerController.GetPlayerRef ().IsArmored () && PlayerController.GetPlayerEntity().IsSwimming()==false)				
			{
				// maxAttackers 0 disables the cap; re-entry uses <= because this wolf is already
				// counted among the opponent's attackers.
				if (maxAttackers == 0 || (((state == newState && CurrentOponentEnemies () <= maxAttackers) || (state != newState && CurrentOponentEnemies () < maxAttackers))))
				{
					// Timers and the repeat count reset only on a new attack or a change of
					// target; a target change first releases the previous target's slot.
					if ((state != EnemyBehaviour.ENEMY_STATE_ATTACKING)
					    || (state == newState && attackedOponent != currentOponent))
					{
						if (state == newState)
							DecrementEnemiesHitting (attackedOponent);
						
						attackTimeCurrent = 0;
						hugTime = 0;
						damageOverTimeTimer = 0;
						
						CurrentOponentIncrementEnemiesHitting ();
						
						attackedOponent = currentOponent;
						
						attackRepeatTimesCurrent = 0;
						attackRepeatTimesNext = UnityEngine.Random.Range (attackRepeatTimesMin, attackRepeatTimesMax);
					}
					
					// Sets the player's world y to 0 before the hug.
					Vector3 playerPosition = PlayerController.GetPlayerRef ().transform.position;
					playerPosition.y = 0;
					PlayerController.GetPlayerRef ().transform.position = playerPosition;
					
					
					if (PlayerController.GetPlayerRef ().IsLadyOn ())
					{
						PlayerController.GetPlayerRef ().activeScroll.Deactivate ();
					}
					this.PlayAnim ("Hug_PreStart");
					
					// Runs on every accepted attack, not only on new ones.
					this.currentHitsToEscapeFromHug=0;
					
					this.entityMain.PlaySoundAtObject (this.gameObject, this.attackSounds.SetAndGetNewSound());
				}
				else
				{
					// When the slots are full, the alternative state is stored directly instead of
					// going through base.SetState.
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
			wolfHasControl = false;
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
		
		// previousState keeps the pre-hit state across a HIT.
		if (state != EnemyBehaviour.ENEMY_STATE_HIT)
			previousState = state;
		
		if (finalSetState == false)
		{
			particlesMove.emit = false;
			
			// Leaving attacking releases the attacker slot held on attackedOponent.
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
		//Character controller se queda de inicio sin asignar, lo asignamos a la primera que sea posible
		if (charController == null) 
			charController = (CharacterController)GetComponent (typeof(CharacterController));
		
		// Every frame, the controller centre is forced to y 0.8 and the radius to 0.7.
		if (charController != null) {
			Vector3 center = this.charController.center;
			center.y = 0.8f;
			this.charController.center = center;
			this.charController.radius = 0.7f;
		}
		// A living wolf within 4 units blocks swap; when out of range, it re-enables swap only if
		// no enemy stamped this frame.
		if(EntityManager.getManager().PlayerIsInRange3D(transform.position,4.0f) && !entityMain.IsDead())
		{
			swapBlockedFrame = Time.frameCount;
			PlayerController.GetPlayerRef().SetSwapEnabled(false);
		}
		else if (swapBlockedFrame != Time.frameCount)
			PlayerController.GetPlayerRef().SetSwapEnabled(true);
		if (LateUpdateCommon())
		{
			
			IncrementAttackAndDropIdleSoundTimes();
			
			// If the wolf died while holding the player, both sides leave animation control, the
			// companion follows again, the player becomes visible, the opponent's controller
			// centre goes to 0.85 and the push bar is hidden.
			if (entityMain.IsDead () && wolfHasControl && !PlayerController.GetPlayerRef ().IsDecoyActive ()) {
				wolfHasControl = false;
				((EntityMain)currentOponent.GetComponent (typeof(EntityMain))).animationMachineHasControl = false;
				this.entityMain.animationMachineHasControl = false;
				
				PlayerController.GetPlayerRef ().directCompanion.freedomMode = false;
				PlayerController.GetPlayerRef ().invisible = false;
				PlayerController.GetPlayerRef ().directCompanion.SetState (CompanionState.FOLLOW_PLAYER);
				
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
					
						// Once timeToUpdateTurn has accumulated, the wolf also turns toward the
						// opponent, which it does not re-choose here.
						if (timeToUpdateTurnCurr >= this.timeToUpdateTurn)
						{
							GotoCurrentOponent();
							TurntoCurrentOponent();
						}
						else
						{
							GotoCurrentOponent();
						}
				
					
					break;
				
				case EnemyBehaviour.ENEMY_STATE_ATTACKING: // huge
					
					if (entityMain.animationMachineHasControl == false)
					{
		
						// Clip chain: Hug_PreStart, then WOLF_HUG or Hug_Start, then Hug_Loop,
						// then Hug_End after more than 1 s, then chasing.
						if (entityMain.GetCurrentAnim () == "Hug_PreStart") { 
							if (entityMain.CurrentAnimIsPlaying ()) {
								// Returns without the grabbed check until the pre-start clip ends.
								return;
							} else {
								if (entityMain.PlayerIsInAttackArea () && !PlayerController.GetPlayerRef().IsDecoyActive()) { 
									this.animator.ExecuteAnimation (eComplexAnimation.WOLF_HUG, (EntityMain)currentOponent.GetComponent (typeof(EntityMain))); 
									wolfHasControl = true;
								}
								else
								{ 
									this.PlayAnim("Hug_Start"); 
								}
								
							}
						} else if (entityMain.GetCurrentAnim () == "Hug_Start") { //If start is playing
							if (!entityMain.CurrentAnimIsPlaying ()) {
								this.PlayAnim ("Hug_Loop");
							}
						} else if (entityMain.GetCurrentAnim () == "Hug_Loop") {//If hug is playing
							 
							hugTime += Time.deltaTime; 
							
							if (hugTime > 1) {
								this.PlayAnim ("Hug_End"); 
							}
						} else if (entityMain.GetCurrentAnim () == "Hug_End") {
							if (!entityMain.CurrentAnimIsPlaying ()) {
								this.SetState (EnemyBehaviour.ENEMY_STATE_CHASING);
							}
									
								}  
							else{
									// Any other current clip ends the attack in cooldown.
									this.SetState (EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN); 
								}
						// A hug that the animation machine ran in earlier frames ends in cooldown
						// once control returns.
						if(grabbed == true)
						{
							this.SetState (EnemyBehaviour.ENEMY_STATE_ATTACKING_COOLDOWN);
						}
					}
					else
					{
						if(wolfHasControl == true)
							grabbed = true;
						hugTime += Time.deltaTime;
					
						attackingWanderingCurrentRepetitions = 0;
						attackingIdleCurrentRepetitions = 0;
					
						// On the first frame past the first damage time, the hug starts and the
						// player is registered as grabbed by this wolf.
						if (!RuntimeServices.ToBool(tempHitImpacts) && entityMain.GetCurrentAnimTime()>hitAnimationsTimeToDamage[0])
						{
							tempHitImpacts = true;
							hugging = true;
							PlayerController.GetPlayerRef ().SetGrabbedBy (this);
						
						}
							
						if(hugging== true)
						{
							damageOverTimeTimer+= Time.deltaTime;
							// Example: at 60 fps, with deltaTime of about 0.0167, the timer
							// reaches 0.3 after 18 frames, and the player then loses 2.6 HP.
							if(damageOverTimeTimer >= damageOverTimeInterval)
							{
								damageOverTimeTimer = 0;
								PlayerController.GetPlayerEntity().GetCharacter().AddOrSustractHP(-damageOverTime);
							}
						}
							
						// Timed release: NextStep runs once, after hugTotalTime, if the player has
						// not escaped.
						if (hugTime > hugTotalTime && hugging)
						{ 	
				this.animator.NextStep();
							hugging = false;
					
						}

						// The player leaving the attack area ends the hug through the next
						// attacking state.
						if (!entityMain.PlayerIsInAttackArea ()) {
						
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
						// After cooldownTime, a retreat always follows.
						SetState (EnemyBehaviour.ENEMY_STATE_RETREAT);
					}
				
					IncrementAttackAndDropIdleSoundTimes ();
					break;
					
				case EnemyBehaviour.ENEMY_STATE_RETREAT:
					wanderBackTimeCurrent += Time.deltaTime;
					UpdateCurrentOponent ();
					
					if (wanderBackTimeCurrent >= wanderBackTimeNext)
					{  
						// After retreatTime has passed, the next action is chosen by distance.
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
	/// Calculate the next action after a hit
	/// </summary>
	public override void CalculateNextActionAfterHit()
	{
		// Presets previousState to attacking and moves attackTimeCurrent one past attackFrequency
		// before the base hit handling.
		this.previousState = EnemyBehaviour.ENEMY_STATE_ATTACKING;
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
		
	}
	/// <summary>
	/// Uses a strict greater-than, so with hitsToEscapeFromHug 12 it is the 13th hit that advances
	/// the animator, stops the drain and clears the player's grab.
	/// </summary>
	public virtual void HitToEscape()
	{
		currentHitsToEscapeFromHug++;
		if(currentHitsToEscapeFromHug>hitsToEscapeFromHug)
		{
			this.animator.NextStep();
			hugging = false;
			PlayerController.GetPlayerRef ().SetGrabbedBy (null);
		}
		
	}
	/// <summary>
	/// Retreats after knockback only when the wolf is neither attacking nor animation-controlled.
	/// </summary>
	public override void CalculateNextActionAfterKnockback()
	{
		if(entityMain.animationMachineHasControl == false && state != ENEMY_STATE_ATTACKING)
			{
			SetState (EnemyBehaviour.ENEMY_STATE_RETREAT);
		}
	}
	/// <summary>
	/// Any hit removes a mask from the player; the wolf itself enters HIT, with the companion
	/// cheering, only outside attacking and animation control.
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
