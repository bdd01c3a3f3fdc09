/*
 * Drives a boss enemy on top of EnemyBehaviour. SetState handles the hit, back-to-patrol and
 * attacking states itself and hands every other state to the base class. Each new attack is the
 * next entry of one of two arrays, chosen by whether life is below 30 percent. LateUpdate calls
 * Attack once when the attack animation passes its damage time, then calls AttackUpdate every
 * frame until the animation ends and the next attack is chosen. A meteor rain started by the rock
 * eruption keeps running on its own timer across later states.
 */
using System;

[Serializable]
public class FlameKingBossBehaviour : EnemyBehaviour {
	/// <summary>
	/// Seconds spent in the back-to-patrol state before the boss snaps home when off camera, or
	/// attacks when the player is in its attack area.
	/// </summary>
	public float backToPatrolAreaTime = 3;
	float backToPatrolAreaCurrentTime;
	public UnityEngine.GameObject patrolAreaDisplayPrefab;

	//Summon Flamins
	public UnityEngine.GameObject creaturePrefab;
	public int creaturesCount = 5;
	/// <summary>
	/// Reset to 0 when a summon attack starts; AttackUpdate spawns one creature per frame until it
	/// reaches creaturesCount.
	/// </summary>
	int creaturesCountCurrent;


	/// <summary>
	/// Captured once from the entity's position, the first LateUpdate that finds an
	/// EntityPatrolAreaCheck; the radius below comes from the same component.
	/// </summary>
	UnityEngine.Vector3 patrolAreaCenter;
	float patrolAreaRadius;

	UnityEngine.GameObject patrolAreaDisplay;
	bool patrolAreaSet = false;

	/// <summary>
	/// Cast to int, this indexes attackAnims, hitAnimationsTimeToDamage and the attack sounds, so
	/// those arrays must follow the enum order.
	/// </summary>
	FlameAttackState currentAttack = FlameAttackState.FLAME_ATTACK_SUMMON_CREATURES;
	UnityEngine.Vector3 flyDestination;
	bool isFlying = false;
	/// <summary>
	/// Zero means the base move speed has not been read yet. The fly attack multiplies it by 4 and
	/// restores it when the flight ends.
	/// </summary>
	float originSpeed = 0;
	/// <summary>
	/// Large start value, so the first flight frame can never look like the boss has moved past its
	/// destination.
	/// </summary>
	float previousDistance = 1000;
	public float blazingArea = 8;
	public float blazingDamage = 10;
	public float trailInterval = 0.15f;
	/// <summary>
	/// Seconds since the last fire trail was dropped while flying; it is compared against
	/// trailInterval.
	/// </summary>
	float time = 0.15f;
	/// <summary>
	/// Seconds since the last stuck check. Every trailInterval/2 (0.075 s by default), the position
	/// is compared with previousTrailPosition.
	/// </summary>
	float stuckingTime = 0;
	public float trailTimeToLive = 5;
	UnityEngine.Vector3 previousTrailPosition;

	public Effect effect;
	public Effect meteorEffect;
	public Effect meteorPunchEffect;
	public UnityEngine.GameObject shadow;
	public float meteorTimeToLive = 10;
	float meteorTimeToLiveCurrent = 0;
	/// <summary>
	/// Set by the rock eruption; LateUpdate then drops a meteor every meteorCooldown seconds for
	/// meteorTimeToLive seconds.
	/// </summary>
	bool meteorsAreOn = false;
	public float meteorCooldown = 0.4f;
	float meteorCooldownCurrent = 0.0f;

	/// <summary>
	/// Becomes true once the gates close and the boss fight begins; it is never cleared here.
	/// </summary>
	bool closedDoor = false;
	public UnityEngine.GameObject gates;
	/// <summary>
	/// Creatures spawned by the summon attack, in spawn order.
	/// </summary>
	UnityScript.Lang.Array flamins = new UnityScript.Lang.Array();

	/// <summary>
	/// Attack sequences used above and below 30 percent life. Both share attackIndex, which Below30
	/// resets to 0 when the threshold is crossed.
	/// </summary>
	public FlameAttackState[] attackStatesAbove30;
	public FlameAttackState[] attackStatesBelow30;
	int attackIndex;
	Effect punchEffect;
	bool below30;
	
	/// <summary>
	/// Sets up the states this boss handles itself and keeps them from the base class. Any other
	/// state goes to base.SetState.
	/// </summary>
	override public void SetState(int newState){
		bool keepGoing = true;
		if(newState == ENEMY_STATE_HIT){
			entityMain.StopGoto();
			// Integer Random.Range excludes its upper bound, so this yields 0 or 1 and picks one
			// of the two hit animations.
			entityMain.PlayAnim((UnityEngine.Random.Range(0,2) == 0)?"Hit_A":"Hit_B", true);
			keepGoing = false;
		}else if(newState == ENEMY_STATE_BACK_TO_PATROL_AREA){
			backToPatrolAreaCurrentTime = 0;
			if(entityMain.GetCurrentAnim()!=moveAnim)
				this.PlayAnim(moveAnim);
			this.SearchFor(this.GetAngleFromTarget(patrolAreaCenter.x,patrolAreaCenter.z));
			keepGoing = false;
		}else if(newState == ENEMY_STATE_ATTACKING){
			entityMain.StopGoto();
			TurntoCurrentOponent();
			// Cleared so that LateUpdate calls Attack exactly once for this attack, at its damage
			// time.
			tempHitImpacts = false;
			
			attackTimeCurrent = 0;
			// Below30 may reset attackIndex before it is read, so the first attack after crossing
			// the threshold is entry 0 of the new array. For example, with three entries and
			// attackIndex at 2, entry 2 is used and the index wraps from 3 to 0.
			if (!Below30()) {
				currentAttack = attackStatesAbove30 [attackIndex];
				attackIndex++;
				if(attackIndex >= attackStatesAbove30.Length)
					attackIndex = 0;
			} else {
				currentAttack = attackStatesBelow30 [attackIndex];
				attackIndex++;
				if(attackIndex >= attackStatesBelow30.Length)
					attackIndex = 0;
			}
			// Picks the damage time and the sound for this attack.
			currentHitAnimIndex = (int)currentAttack;
			switch(currentAttack){
			case FlameAttackState.FLAME_ATTACK_SUMMON_CREATURES:
				creaturesCountCurrent = 0;
				break;
			case FlameAttackState.FLAME_ATTACK_PUNCH:
				// Without a weapon effect the method returns here, before the animation plays and
				// before state and previousState change.
				punchEffect = components.inventory.weapon.effect;
				if(punchEffect == null)
					return;
				punchEffect.SetCurrentRotation(character.rotation);
				punchEffect.SetCurrentAngle(angleLookingWT);
				punchEffect.SetTargetsOnlyFromCharacter(components);
				// With a decoy active, the punch aims 0.5 units above the opponent's transform;
				// otherwise it aims at the opponent's static center reference.
				if (PlayerController.GetPlayerRef().IsDecoyActive ())
					punchEffect.SetCurrentDirection (entityMain.GetCharacterReference (effect.collidedStartLocation).position, this.currentOponent.transform.position + new UnityEngine.Vector3 (0, 0.5f, 0));
				else
					punchEffect.SetCurrentDirection (entityMain.GetCharacterReference (effect.collidedStartLocation).position, ((EntityMain)this.currentOponent.GetComponent (typeof(EntityMain))).GetCharacterReference (CharacterRefference.STATIC_CENTER).position);
				punchEffect.SetAdditionalBaseDamage ((int)components.GetMainAttributeDamageFromWeapon (components.inventory.weapon));
				punchEffect.SetOwner (this.gameObject);
				punchEffect.SetCriticalChances (chancesToDoCriticalDamage);
				break;
			case FlameAttackState.FLAME_ATTACK_FLY:
				// The player's position is taken once, here; the flight heads for this fixed
				// point, not the moving player.
				flyDestination = PlayerController.GetPlayerRef().transform.position;
				TurntoCurrentOponent();
				float angle = GetAngleFromCurrentOponent();
				SearchFor(angle);
				entityMain.StopGoto();
				break;
			case FlameAttackState.FLAME_ATTACK_BLAZING_FIRE:
				// Start visual for the blazing attack, destroyed after 3 seconds; the damage comes
				// later from AttackUpdate.
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_D_START, UnityEngine.Quaternion.Euler(0,0,0),
					new UnityEngine.Vector3(0, 0.4f, 0), this.transform.position, false), 3);
				break;
			case FlameAttackState.FLAME_ATTACK_ROCK_ERUPTION:
				// Only sets up the effect; Attack sends it at the damage time.
				meteorPunchEffect.SetCurrentRotation(character.rotation);
				meteorPunchEffect.SetCurrentAngle(angleLookingWT);
				meteorPunchEffect.SetTargetsOnlyFromCharacter(components);
				meteorPunchEffect.SetOwner (this.gameObject);
				meteorPunchEffect.SetCriticalChances (chancesToDoCriticalDamage);
				break;
			default:
				break;
			}
			// attackAnims is indexed by the enum value, so each enum value needs a matching
			// animation entry.
			string currentAnimation = attackAnims[(int)currentAttack];
			this.PlayAnim(currentAnimation);
			entityMain.PlaySoundAtObject(this.gameObject, attackSounds.GetSoundAtIndex(currentHitAnimIndex));
			keepGoing = false;
		}
		// previousState is recorded on both paths, including the one handed to the base class.
		this.previousState = this.state;
		if(!keepGoing){
			particlesMove.emit = false;
			// Leaving the attacking state releases the boss's hold on attackedOponent through
			// DecrementEnemiesHitting.
			if(state == EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != state){
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}else
			base.SetState(newState);
	}
	
	/// <summary>
	/// The steps run in this order each frame: arena lock, terminal states, meteor timer, lazy
	/// setup, then the per-state logic.
	/// </summary>
	override public void LateUpdate(){
		// The fight starts once: while waiting, when the opponent is checkable and the trigger
		// area is off, the gates close, the boss becomes the player's active boss and its health
		// is shown.
		if(!closedDoor && state == EnemyBehaviour.ENEMY_STATE_WAITING){
			this.UpdateCurrentOponent();
			if(CurrentOponentIsCheckable() && entityMain.TriggerAreaIsOff()){
				closedDoor = true;
				gates.collider.enabled = true;
				gates.animation.Play();
				
				PlayerController.GetPlayerRef().SetActiveBoss(this);
				mustShowHealth = true;
			}
		}
		// Ending and death states go to the base class only and skip all the logic below.
		if(state == ENEMY_STATE_BOSS_ENDING || state == ENEMY_STATE_DEATH)
		{
			base.LateUpdate();
			return;
		}
		// The rain runs for meteorTimeToLive seconds with one meteor per meteorCooldown. With the
		// defaults of 10 s and 0.4 s, that is roughly 25 meteors, slightly fewer because of frame
		// steps.
		if (meteorsAreOn) {
			meteorTimeToLiveCurrent += UnityEngine.Time.deltaTime;
			if(meteorTimeToLiveCurrent > meteorTimeToLive){
				meteorsAreOn = false;
				meteorCooldownCurrent = 0;
				meteorTimeToLiveCurrent = 0;
			}
			meteorCooldownCurrent += UnityEngine.Time.deltaTime;
			if(meteorCooldownCurrent > meteorCooldown){
				Rain();
				meteorCooldownCurrent = 0;
			}
		}
		// Read lazily, because the character may not be ready when the boss is first created.
		if (originSpeed == 0)
			originSpeed = entityMain.GetCharacter().GetOriginMoveSpeed();
		// Runs only until the first frame the patrol check component is present. The display disc
		// is scaled to the diameter, so a radius of 6 gives 12 × 0.01 × 12.
		if(!patrolAreaSet && ((EntityPatrolAreaCheck)this.entityMain.GetComponent(typeof(EntityPatrolAreaCheck))) != null){
			EntityPatrolAreaCheck areaCheck = ((EntityPatrolAreaCheck)this.entityMain.GetComponent(typeof(EntityPatrolAreaCheck)));
			patrolAreaCenter = this.entityMain.transform.position;
			patrolAreaSet = true;
			if(((EntityPatrolAreaCheck)this.entityMain.GetComponent(typeof(EntityPatrolAreaCheck))).showArea){
				patrolAreaDisplay = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.patrolAreaDisplayPrefab);
				patrolAreaDisplay.transform.position = patrolAreaCenter;
				patrolAreaDisplay.transform.localScale = new UnityEngine.Vector3(areaCheck.GetRadius()*2,0.01f,areaCheck.GetRadius()*2);
				areaCheck.SetAreaDisplay(patrolAreaDisplay);
			}
			patrolAreaRadius = areaCheck.GetRadius();
		}
		// While dying, every frame deals 10000 damage to each EnemyBehaviour on colliders within
		// 30 units, which includes the summoned flamins, and sets the player's teleport position.
		// The death state follows once the current animation stops.
		if(state == ENEMY_STATE_DIE){
			UnityEngine.Collider[] objectsAround = UnityEngine.Physics.OverlapSphere(this.transform.position, 30);
			for (int objectsAroundIndex=0;objectsAroundIndex < objectsAround.Length; objectsAroundIndex++){
				EnemyBehaviour enemyBehaviourAround = ((EnemyBehaviour)objectsAround[objectsAroundIndex].gameObject.GetComponent(typeof(EnemyBehaviour)));
				if (enemyBehaviourAround != null) {
					enemyBehaviourAround.DoDamage(10000);
				}
			}
			if (patrolAreaDisplay != null)
				UnityEngine.Object.DestroyObject(patrolAreaDisplay);
			PlayerController.GetPlayerRef().SetTeleportPosition(new UnityEngine.Vector3(10,0,7));
			if(!entityMain.CurrentAnimIsPlaying())
				SetState(ENEMY_STATE_DEATH);
		}else{
		
			// Nothing more happens while the player is dead.
			if(	PlayerController.GetPlayerEntity().GetCharacter().IsDead() == true)
				return;
			// When LateUpdateCommon returns true, only the attack and idle-sound timers advance
			// this frame.
			if(LateUpdateCommon())
				IncrementAttackAndDropIdleSoundTimes();
			else{
				bool rememberIsMoving = isMoving;
				isMoving = entityMain.IsMoving();
				
				// Walks back toward the patrol center. After backToPatrolAreaTime, it teleports
				// there if unseen, or attacks if the player is in range. Within 1 unit of the
				// center, it re-evaluates from distance.
				if(state == EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA){
					backToPatrolAreaCurrentTime += UnityEngine.Time.deltaTime;
					if(backToPatrolAreaCurrentTime > backToPatrolAreaTime){
						//if from camera not render to it's position
						if(!IsInCameraView()){
							entityMain.transform.position = patrolAreaCenter;
						}else if(entityMain.PlayerIsInAttackArea()){
							SetState(NextAttackingState());
							IncrementAttackAndDropIdleSoundTimes();
							return;
						}
					}
					if(SymeriaUtils.CheckRange3D(entityMain.transform.position,patrolAreaCenter, 1))
						CalculateNextActionFromDistance();
					this.Turnto(this.GetAngleFromTarget(patrolAreaCenter.x,patrolAreaCenter.z));
					this.GotoFromTarget(patrolAreaCenter.x, patrolAreaCenter.z);
					IncrementAttackAndDropIdleSoundTimes();
				}
				else if(state == EnemyBehaviour.ENEMY_STATE_ATTACKING){
					// The damage moment comes once the animation time passes this attack's
					// threshold. Attack runs once, then AttackUpdate runs on every later frame of
					// the animation.
					if(!System.Convert.ToBoolean(tempHitImpacts) && (entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage[currentHitAnimIndex])){
						Attack();
						tempHitImpacts = true;
					}
					if(System.Convert.ToBoolean(tempHitImpacts))
						AttackUpdate();
					
					// Attacks chain only while the opponent is checkable; otherwise the boss stays
					// in the attacking state with a finished animation.
					if(!entityMain.CurrentAnimIsPlaying()){
						this.UpdateCurrentOponent();
						if(CurrentOponentIsCheckable())
						{
							this.SetState(NextAttackingState());
						}
					}
				}
				else{
					base.LateUpdate();
				}
			}
		}
	}
	
	/// <summary>
	/// Acts as a leash: outside patrolAreaRadius of the center the boss returns home, and inside it
	/// the base logic decides.
	/// </summary>
	override public void CalculateNextActionFromDistance(){
		if(!SymeriaUtils.CheckRange3D(entityMain.transform.position,patrolAreaCenter, patrolAreaRadius))
			this.SetState(EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA);
		else
			base.CalculateNextActionFromDistance();
	}
	
	/// <summary>
	/// After a hit the boss attacks again, unless the player is dead.
	/// </summary>
	override public void CalculateNextActionAfterHit(){
		if (!PlayerController.GetPlayerRef().components.IsDead())
			SetState(ENEMY_STATE_ATTACKING);
		else
			SetState(ENEMY_STATE_IDLE);
	}
	
	/// <summary>
	/// A decoy makes the boss count as visible, so it is never teleported home while a decoy is
	/// active.
	/// </summary>
	virtual public bool IsInCameraView(){
		if (PlayerController.GetPlayerRef().IsDecoyActive())
			return true;
		return ((EntityMain)this.currentOponent.GetComponent(typeof(EntityMain))).isInViewPort(entityMain.transform.position);
	}
	
	
	/// <summary>
	/// Runs once per attack, at the damage time set in LateUpdate.
	/// </summary>
	override public void Attack(){
		switch(currentAttack){
			case FlameAttackState.FLAME_ATTACK_SUMMON_CREATURES:
				// Visual only; the creatures themselves spawn in AttackUpdate.
				GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_B, UnityEngine.Quaternion.identity, new UnityEngine.Vector3(0,0,0),this.transform.position);
				break;
			case FlameAttackState.FLAME_ATTACK_PUNCH:
				entityMain.SendEffect(punchEffect, knockBackFactor > 0);
				attacksDone++;
				break;
			// Starts the flight: looping animation, four times the base speed, and the overshoot
			// tracker reset.
			case FlameAttackState.FLAME_ATTACK_FLY:
				PlayAnim("Attack_C_Loop");
				isFlying = true;
				entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed*4);
				previousDistance = 1000;
				break;
			case FlameAttackState.FLAME_ATTACK_BLAZING_FIRE:
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_D_HIT, UnityEngine.Quaternion.Euler(0,0,0),
					new UnityEngine.Vector3(0, 0.4f, 0), this.transform.position, false), 3);
				break;
			case FlameAttackState.FLAME_ATTACK_ROCK_ERUPTION:
				// Restarts the meteor timer, which LateUpdate advances independently of the
				// current state.
				meteorTimeToLiveCurrent = 0;
				meteorsAreOn = true;
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_E, UnityEngine.Quaternion.Euler(0,0,0),
					new UnityEngine.Vector3(0, 0.04f, 0), this.transform.position, false), 3);
				entityMain.SendEffect(meteorPunchEffect, false);
				attacksDone++;
				break;
			default:
				break;
			}
	}
	/// <summary>
	/// Called every frame after the damage moment until the attack animation ends.
	/// </summary>
	virtual public void AttackUpdate(){
		// One creature per frame; with creaturesCount 5, the spawning takes five frames.
		if (currentAttack == FlameAttackState.FLAME_ATTACK_SUMMON_CREATURES && creaturesCountCurrent < creaturesCount) {
			creaturesCountCurrent++;
			bool spotChosen = false;
			int verify = 0;
			UnityEngine.Vector3 targetPosition = new UnityEngine.Vector3();
			while (!spotChosen) {
				// Tries a random point within 4 units at the boss's height. A point is accepted
				// only when a 0.4 radius sphere there touches exactly one collider, named "floor".
				// After 21 failed tries, the boss's own position is used.
				UnityEngine.Vector2 aux = (UnityEngine.Random.insideUnitCircle * 4);
				targetPosition = this.transform.position - new UnityEngine.Vector3(aux.x, this.transform.position.y, aux.y);
				targetPosition.y = this.transform.position.y;
				float checkSphereRadius = 0.4f;
				UnityEngine.Collider[] gameObjectsInChecker = UnityEngine.Physics.OverlapSphere (targetPosition, checkSphereRadius);
				if (gameObjectsInChecker.Length == 1 && gameObjectsInChecker [0].gameObject.name.Equals ("floor") )
					spotChosen = true;
				verify++;
				if (verify > 20) {
					targetPosition = this.transform.position;
					spotChosen = true;
				}
			}
			UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAMIN_SPAWN, UnityEngine.Quaternion.identity,
				                                                new UnityEngine.Vector3(0,0,0), targetPosition, false), 1);
			// Each spawned creature is set to give no experience.
			flamins.Push((UnityEngine.GameObject) UnityEngine.Object.Instantiate(creaturePrefab, targetPosition , UnityEngine.Quaternion.identity));
			((EnemyBehaviour)((UnityEngine.GameObject)flamins[flamins.length-1]).GetComponent(typeof(EnemyBehaviour))).SetGiveExp(false);
		} else if (currentAttack == FlameAttackState.FLAME_ATTACK_BLAZING_FIRE) {
			// Damage is applied per frame and not scaled by deltaTime. With blazingDamage 10 at 60
			// frames per second, the player loses 600 HP per second inside blazingArea.
			if (IsInBlazingArea ()) {
				PlayerController.GetPlayerEntity().GetCharacter().AddOrSustractHP(-blazingDamage);
			}
		} else if (currentAttack == FlameAttackState.FLAME_ATTACK_FLY) {
			// The flight ends on reaching knockback range (1.4 units) or when the flat distance to
			// flyDestination grows. For example, a previous distance of 2.0 and a current one of
			// 2.3 means the boss has passed the target.
			if(isFlying){
				Goto(angleLooking);
				if(IsInKnockbackArea() || previousDistance < (new UnityEngine.Vector2(flyDestination.x,flyDestination.z)
					- new UnityEngine.Vector2(transform.position.x, transform.position.z)).magnitude){
						PlayAnim("Attack_C_End");
						isFlying = false;
						entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed);
						entityMain.StopGoto();
						KnockBackHit();
				}
				// Updated after the check, so each frame compares against the previous frame's
				// distance.
				previousDistance = (new UnityEngine.Vector2(flyDestination.x,flyDestination.z)
					- new UnityEngine.Vector2(transform.position.x, transform.position.z)).magnitude;
				
				time += UnityEngine.Time.deltaTime;
				stuckingTime += UnityEngine.Time.deltaTime;
				// Moving less than 0.1 units since the last check counts as stuck and ends the
				// flight the same way as arriving.
				if(stuckingTime > trailInterval/2){
					if((previousTrailPosition - transform.position).magnitude < 0.1f){
						PlayAnim("Attack_C_End");
						isFlying = false;
						entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed);
						entityMain.StopGoto();
						KnockBackHit();
					}
					stuckingTime = 0;
					previousTrailPosition = transform.position;
				}
				
				// Drops a trail effect every trailInterval seconds; each one lasts trailTimeToLive
				// seconds.
				if(time>trailInterval){
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_C_TRAIL, UnityEngine.Quaternion.identity,
						new UnityEngine.Vector3(0, 0, 0), transform.position, false), trailTimeToLive);
					time = 0;
				}
				if (entityMain.GetCurrentAnim() == "Attack_C_End" && !entityMain.CurrentAnimIsPlaying()) {
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.FLAME_ATTACK_C_END, UnityEngine.Quaternion.identity,
						                                                         new UnityEngine.Vector3(0, 0, 0), transform.position, false), 2);
				}
			}
		}
	}
	/// <summary>
	/// Whether the player is within blazingArea units in 3D; this is the blazing attack's damage
	/// range.
	/// </summary>
	virtual public bool IsInBlazingArea(){
		return EntityManager.getManager().PlayerIsInRange3D (this.transform.position, blazingArea);
	}
	virtual public bool IsInKnockbackArea(){
		return EntityManager.getManager().PlayerIsInRange3D (this.transform.position, 1.4f);
	}

	/// <summary>
	/// Aims and sends the knockback effect in the same way as the punch, using the weapon damage
	/// bonus and the decoy-aware target.
	/// </summary>
	virtual public void KnockBackHit (){
		effect.SetCurrentRotation(character.rotation);
		effect.SetCurrentAngle(angleLookingWT);
		effect.SetTargetsOnlyFromCharacter(components);
		if (PlayerController.GetPlayerRef().IsDecoyActive ())
			effect.SetCurrentDirection (entityMain.GetCharacterReference (effect.collidedStartLocation).position, this.currentOponent.transform.position + new UnityEngine.Vector3 (0, 0.5f, 0));
		else
			effect.SetCurrentDirection (entityMain.GetCharacterReference (effect.collidedStartLocation).position, ((EntityMain)this.currentOponent.GetComponent (typeof(EntityMain))).GetCharacterReference (CharacterRefference.STATIC_CENTER).position);
		effect.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		effect.SetOwner (this.gameObject);
		effect.SetCriticalChances (chancesToDoCriticalDamage);
		entityMain.SendEffect(effect, knockBackFactor > 0);
	}
	/// <summary>
	/// Drops one meteor at a random point within ±11 units on x and z and 5 units up, falling
	/// straight down. A shadow scaled to 0.2 is placed at y 0.1 and removed after 4 seconds.
	/// </summary>
	virtual public void Rain(){

		UnityEngine.Vector3 targetPosition = this.transform.position + new UnityEngine.Vector3 (UnityEngine.Random.Range (-11f, 11f), 5, UnityEngine.Random.Range (-11f, 11f));
		meteorEffect.SetCurrentPos(targetPosition);

		meteorEffect.SetCurrentRotation(UnityEngine.Quaternion.EulerAngles(0,230,0));
		meteorEffect.SetCurrentAngle(40);
		meteorEffect.SetCurrentDirection(UnityEngine.Vector3.down);
		meteorEffect.SetAdditionalBaseDamage(0);
		// The owner is the player, and the effect is sent through the player entity with targets
		// taken from the effect's specifics.
		meteorEffect.SetOwner (PlayerController.GetPlayerRef().gameObject);
		meteorEffect.SetTargetsFromSpecifics();
		PlayerController.GetPlayerEntity().SendEffect(meteorEffect);
		UnityEngine.GameObject shadowRef = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(shadow, new UnityEngine.Vector3 (targetPosition.x, 0.1f, targetPosition.z), UnityEngine.Quaternion.identity);
		shadowRef.transform.localScale = new UnityEngine.Vector3 (.2f, .2f, .2f);
		UnityEngine.Object.Destroy (shadowRef, 4);
	}
	/// <summary>
	/// An active mask scroll is deactivated on every hit. The hit reaction and the companion cheer
	/// happen only when the boss is not attacking and the animation machine does not have control.
	/// </summary>
	override public void ReceiveHit(){
		if(PlayerController.GetPlayerRef().HasMaskOn())
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		if(!entityMain.animationMachineHasControl && state != ENEMY_STATE_ATTACKING){
			PlayerController.GetPlayerRef().directCompanion.SetState(CompanionState.CHEER);
			this.SetState(EnemyBehaviour.ENEMY_STATE_HIT);
		}
	}
	
	/// <summary>
	/// Knockback is ignored mid-attack. The distance factor comes from the companion unless IsFinn
	/// is true, in which case it comes from the player.
	/// </summary>
	override public void KnockBack(UnityEngine.Vector3 direction){
		if(state != ENEMY_STATE_ATTACKING){
			float knockbackFactor =  (!PlayerController.GetPlayerRef().IsFinn())
				?PlayerController.GetPlayerRef().directCompanion.knockBackFactor
					:PlayerController.GetPlayerRef().knockBackFactor;
			knockBackX = this.transform.position.x + direction.x*knockbackFactor;
			knockBackZ = this.transform.position.z + direction.z*knockbackFactor;
			SetState(EnemyBehaviour.ENEMY_STATE_KNOCKBACK);
		}
	}
	/// <summary>
	/// Life of 250 out of 1000 gives 25 percent, so this returns true. Crossing the threshold in
	/// either direction resets attackIndex to 0.
	/// </summary>
	virtual public bool Below30() {
		float percentage = (components.GetLife () / components.GetMaxHealth ()) * 100;
		bool previousBelow30 = below30;
		below30 = percentage < 30;
		if (below30 != previousBelow30) {
			attackIndex = 0;
		}
		return below30;
	}
}
