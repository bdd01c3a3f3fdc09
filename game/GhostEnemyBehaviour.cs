/*
 * Ghost enemy that replaces the base chase, attack and cooldown handling and adds two teleport
 * states. While chasing, once the player is in its teleport area and teleportInterval has passed,
 * it fades out, jumps to a free floor spot around the opponent and fades back in. When
 * CalculateNextActionAfterHit runs, it teleports to a spot further around the opponent and then
 * stays dizzy for dizzyDuration. SetState picks each destination and starts the timers, and
 * LateUpdate runs the fades and the jump. idleTimeCurrent and idleTimeNext are reused as the
 * teleport and dizzy timers.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GhostEnemyBehaviour : EnemyBehaviour {

	/// <summary>
	/// Radius of the disc around the opponent used to pick the spot for the teleport back.
	/// </summary>
	public float teleportingAwayDistance = 3;
	public float dizzyDuration = 2;
	
	/// <summary>
	/// Length of the fade-out, and the delay before the ghost is moved to its new spot.
	/// </summary>
	public float teleportingTime = 0.5f;
	private float teleportingCurrentTime;
	
	private float previousHealth;
	
	/// <summary>
	/// Chosen in SetState and applied in LateUpdate every frame after the fade-out.
	/// </summary>
	private Vector3 nextPosition;
	
	private Transform ghost;
	private Transform ghostOut;
	private float tint = 1;
	private Color color;
	
	/// <summary>
	/// Least number of seconds between teleports to the enemy; the counter restarts when such a
	/// teleport finishes.
	/// </summary>
	public float teleportInterval = 3;
	private float teleportIntervalCurrent;
	
	public override void Start(){
		base.Start();
		Transform root = ((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator;
		ghost = root.transform.Find("Ghost_1");
		ghostOut = root.transform.Find("Ghost_1_Outline");
		// Looks through three mesh variants in turn; ghostOut always comes from the same variant
		// as ghost.
		if (ghost == null){
			ghost = root.transform.Find("Ghost_2");
			ghostOut = root.transform.Find("Ghost_2_Outline");
		}
		if (ghost == null){
			ghost = root.transform.Find("Ghost_3");
			ghostOut = root.transform.Find("Ghost_3_Outline");
		}
		color = ghost.renderer.material.GetColor("_Tint");
		
		float center = 0.5f;
		var auxCenter = ((CharacterController) GetComponent(typeof(CharacterController))).center;
		// Only the y of the controller centre is changed, to 0.5; x and z keep their values.
		auxCenter.y = center;
		((CharacterController) GetComponent(typeof(CharacterController))).center = auxCenter;
	}
		
	public override void SetState(int newState){
		
		bool proceed = true;
		
		switch(newState){
			case ENEMY_STATE_CHASING:
				// An invisible player turns the chase into wandering, and the recursive call has
				// already stored that state.
				if (PlayerController.GetPlayerRef().invisible){
					SetState(ENEMY_STATE_WANDERING);
					return;
				}
				else
				{
				if (entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim (moveAnim);
				SearchForCurrentOponent();
				chasingTimeCurrent = 0;
			    	// Each chase gets a random length between chaseTimeMin and chaseTimeMax,
			    	// checked in LateUpdate.
			    	chasingTimeNext = UnityEngine.Random.Range(chaseTimeMin, chaseTimeMax);
				proceed = false;
				}
				break;
			
			case ENEMY_STATE_TELEPORTING_TO_ENEMY:
				if (entityMain.GetCurrentAnim() != "Teleport_Start") {
					PlayAnim ("Teleport_Start");
					// The start animation begins at a random point within its length.
					entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				
				bool goodPosition = false;
				int iterations = 0;
				// Tries random points in a disc of the attack-area radius around the opponent. A
				// point is accepted only if the sphere, 1.1 times the controller radius, touches
				// exactly one collider and that collider has one of the listed floor names. The
				// counter is checked after each try, so the eleventh candidate is replaced by the
				// companion's position whether it passed or not.
				while (!goodPosition) {
					Vector2 newPos = UnityEngine.Random.insideUnitCircle * ((EntityAttackAreaCheck) GetComponent(typeof(EntityAttackAreaCheck))).GetRadius();
					nextPosition = currentOponent.transform.position - new Vector3(newPos.x, transform.position.y, newPos.y);
					// Sets y to this enemy's own height, which overrides the y from the
					// subtraction above.
					nextPosition.y = transform.position.y;
					
					var distance = ((CharacterController)transform.GetComponent(typeof(CharacterController))).radius * 1.1f;
					var hitColliders = Physics.OverlapSphere(nextPosition, distance);
					if (hitColliders.Length == 1) 
					if (hitColliders[0].gameObject.name.Equals("garden_room_col") || hitColliders[0].gameObject.name.Equals("floor_col") || hitColliders[0].gameObject.name.Equals("floor") || hitColliders[0].gameObject.name.Equals("col_floor"))
					goodPosition = true;
					
					iterations++;
					if (iterations > 10) {
						goodPosition = true;
						iterations = 0;
						nextPosition = PlayerController.GetPlayerRef().directCompanion.transform.position;
					}
				}

				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				// LateUpdate itself compares the idle timer against teleportingTime; proceed stays
				// true, so base.SetState still runs for this state.
				idleTimeNext = teleportingTime;
				
				break;
			
			case ENEMY_STATE_TELEPORTING_BACK:
				if (entityMain.GetCurrentAnim() != "Teleport_Start") {
					PlayAnim ("Teleport_Start");
					entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				
				bool goodPosition2 = false;
				int iterations2 = 0;
				while (!goodPosition2) {

					// Same search as the teleport to the enemy, but within teleportingAwayDistance
					// of the opponent.
					Vector2 newPos = UnityEngine.Random.insideUnitCircle * teleportingAwayDistance;
					nextPosition = currentOponent.transform.position - new Vector3(newPos.x, transform.position.y, newPos.y);
					nextPosition.y = transform.position.y;
					
					var distance = ((CharacterController)transform.GetComponent(typeof(CharacterController))).radius * 1.1f;
					var hitColliders = Physics.OverlapSphere(nextPosition, distance);
					if (hitColliders.Length == 1) 
					if (hitColliders[0].gameObject.name.Equals("garden_room_col") || hitColliders[0].gameObject.name.Equals("floor_col") || hitColliders[0].gameObject.name.Equals("floor") || hitColliders[0].gameObject.name.Equals("col_floor"))
					goodPosition2 = true;
					
					iterations2++;
					if (iterations2 > 10) {
						goodPosition2 = true;
						iterations2 = 0;
						nextPosition = PlayerController.GetPlayerRef().directCompanion.transform.position;
					}
				}
				
				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				idleTimeNext = teleportingTime;
				break;
			
			case ENEMY_STATE_ATTACKING_COOLDOWN:
				
				if (entityMain.GetCurrentAnim() != "Idle_Stunned") {
					PlayAnim("Idle_Stunned");
					entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				// The dizzy spell lasts dizzyDuration, then LateUpdate recomputes the next action.
				idleTimeNext = dizzyDuration;
			
				// The opponent's attacker slot is released on entering cooldown, whatever the
				// earlier state.
				DecrementEnemiesHitting(attackedOponent);
				// The confused effect is destroyed after dizzyDuration, so it lasts as long as the
				// dizzy spell.
				Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.CONFUSED_BIRDS, new Vector3(0, 0, 0), transform.Find("EntityCommonAtts/Character/References/ConfusedEffect")), dizzyDuration);
				proceed = false;
				break;
			}
		
		if (! proceed) {
			particlesMove.emit = false;
			if (state == ENEMY_STATE_ATTACKING && newState != state){
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}
		else base.SetState(newState);
	}
	
	public override void LateUpdate(){
		// Counts up in every state; only a finished teleport to the enemy resets it.
		teleportIntervalCurrent += Time.deltaTime;
		 if (LateUpdateCommon()){
			IncrementAttackAndDropIdleSoundTimes();
		}
		else if (state == ENEMY_STATE_TELEPORTING_TO_ENEMY){
			idleTimeCurrent += Time.deltaTime;
			// For the first teleportingTime seconds alpha falls by deltaTime/teleportingTime. With
			// 0.5, a fade from 1 to 0 takes half a second. After that the ghost sits at
			// nextPosition, and alpha rises by deltaTime capped at 0.765, about 0.77 seconds from
			// 0.
			if (idleTimeCurrent > teleportingTime) {
				teleportingCurrentTime += Time.deltaTime;
				
				if (entityMain.GetCurrentAnim() != "Teleport_End") 
					PlayAnim ("Teleport_End");
				
				transform.position = nextPosition;
				color = ghost.renderer.material.GetColor("_Tint");
				color.a += Time.deltaTime;
				if (color.a > 0.765f) color.a = 0.765f;
				ghost.renderer.material.SetColor("_Tint", color);
				// The outline gets the same colour, read from the main mesh's material.
				ghostOut.renderer.material.SetColor("_Tint", color);
				// The teleport ends only once Teleport_End has stopped playing.
				if (! entityMain.CurrentAnimIsPlaying()) {
					teleportIntervalCurrent = 0;
					CalculateNextActionFromDistance();
				}
			}
			else {
				color = ghost.renderer.material.GetColor("_Tint");
				color.a -= Time.deltaTime / teleportingTime;
				if (color.a < 0) color.a = 0;
				ghost.renderer.material.SetColor("_Tint", color);
				ghostOut.renderer.material.SetColor("_Tint", color);
			}
		}
		else if (state == ENEMY_STATE_TELEPORTING_BACK){
			idleTimeCurrent += Time.deltaTime;
			if (idleTimeCurrent > teleportingTime) {
				teleportingCurrentTime += Time.deltaTime;
				
				if (entityMain.GetCurrentAnim() != "Teleport_End") 
					PlayAnim ("Teleport_End");
				
				transform.position = nextPosition;
				color = ghost.renderer.material.GetColor("_Tint");
				color.a += Time.deltaTime;
				if (color.a > 0.765f) color.a = 0.765f;
				ghost.renderer.material.SetColor("_Tint", color);
				ghostOut.renderer.material.SetColor("_Tint", color);
				// A teleport back always ends in the dizzy cooldown.
				if (! entityMain.CurrentAnimIsPlaying()) SetState(ENEMY_STATE_ATTACKING_COOLDOWN);
			}
			else {
				color = ghost.renderer.material.GetColor("_Tint");
				color.a -= Time.deltaTime / teleportingTime;
				if (color.a < 0) color.a = 0;
				ghost.renderer.material.SetColor("_Tint", color);
				ghostOut.renderer.material.SetColor("_Tint", color);
			}
		}		
		else {
			bool wasMoving = isMoving;
			isMoving = entityMain.IsMoving();
			
			if (state == ENEMY_STATE_CHASING){
				chasingTimeCurrent += Time.deltaTime;
				
				// The checks run in order: leaving the chase area or running out of chase time
				// beats teleporting, and teleporting beats stopping because movement ended.
				if (entityMain.PlayerIsInBackToWanderArea() || chasingTimeCurrent > chasingTimeNext){
					SetState(ENEMY_STATE_FAR_WANDER_BACK);
					IncrementAttackAndDropIdleSoundTimes();
				}
				else if (entityMain.PlayerIsInTeleportArea() && teleportIntervalCurrent > teleportInterval) {
					SetState(ENEMY_STATE_TELEPORTING_TO_ENEMY);
					IncrementAttackAndDropIdleSoundTimes();
					return;					
				}
				else if (wasMoving && !isMoving){
					SetState(ENEMY_STATE_FAR_WANDER_BACK);
					IncrementAttackAndDropIdleSoundTimes();
				}
				else {
					timeToUpdateTurnCurr += Time.deltaTime;
					IncrementAttackAndDropIdleSoundTimes();
					// Keeps moving toward the opponent every frame and also turns once
					// timeToUpdateTurnCurr has reached timeToUpdateTurn.
					if(timeToUpdateTurnCurr >= timeToUpdateTurn)
					{
						GotoCurrentOponent();
						TurntoCurrentOponent();	
					}
					else
					{
						GotoCurrentOponent();
					}	
				}
			}
			
			else if (state == ENEMY_STATE_ATTACKING_COOLDOWN){
				idleTimeCurrent += Time.deltaTime;
				if (idleTimeCurrent >= idleTimeNext)
					CalculateNextActionFromDistance();
				IncrementAttackAndDropIdleSoundTimes();
			}
			
			else if (state == ENEMY_STATE_ATTACKING){
				attackingWanderingCurrentRepetitions = 0;
				attackingIdleCurrentRepetitions = 0;
				
				// Damage is dealt once per swing, when the animation time passes the threshold for
				// the current swing index.
				if (! RuntimeServices.ToBool(tempHitImpacts)){
					if (entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage[currentHitAnimIndex]){
						Attack();
						tempHitImpacts = true;
					}
				}
				else{
					UpdateCurrentOponent();
					// After the hit lands, the repeat is counted without waiting for the animation
					// to end. Reaching attackRepeatTimesNext asks for the next attacking state;
					// below it the swing restarts.
					if (CurrentOponentIsCheckable())
					{
						attackRepeatTimesCurrent += 1;
						if (attackRepeatTimesCurrent >= attackRepeatTimesNext){
							SetState(NextAttackingState());
						}
						else{
							ResetState();
						}
					}
				}
			}
			
			else base.LateUpdate();
		}
	}
	
	public override void CalculateNextActionAfterHit(){
		// The reaction is always a teleport away, whatever state the ghost was in.
		SetState(ENEMY_STATE_TELEPORTING_BACK);
	}
}
