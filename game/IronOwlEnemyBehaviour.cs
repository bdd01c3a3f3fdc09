/*
 * Replaces most base enemy states with a charge cycle. While chasing, a player in the insane area
 * sends the owl into ATTACKING_COOLDOWN to wind up. INSANE then charges at three times the
 * original speed with an attached effect, and strikes once if the player enters the attack area.
 * GO_TO_RANGE plays AttackEnd, and RETREAT backs off before the next action is chosen. SetState
 * and LateUpdate handle the states they know and pass the others to the base class.
 */
using UnityEngine;
using System.Collections;

public class IronOwlEnemyBehaviour : EnemyBehaviour {


	public float movingAttackStateDuration = 5f;

	public float retreatTime = 5;

	public float cooldownTime = 3;

	/// <summary>
	/// Seconds spent in INSANE. Past movingAttackStateDuration the charge ends without a hit.
	/// </summary>
	private float movingAttackStateCurrentDuration;
	private float changeAngleCurrentTime;
	/// <summary>
	/// Move speed captured on the first LateUpdate where this is still zero. The charge speed and
	/// every restore use it.
	/// </summary>
	private float originSpeed;
	private Vector3 startingDirection;
	private GameObject ironOwlAttackEffect;
	private Transform ironOwlAttackTransform;

	public override void Start () {
		base.Start ();
		ironOwlAttackTransform = transform.Find ("EntityCommonAtts").Find("Character/References").Find("IronOwlAttack");
	}

	public override void SetState(int newState) {

		bool implementedInChild = true;

		// Any transition to a state other than INSANE destroys the charge effect, including ending
		// the charge early.
		if (newState != ENEMY_STATE_INSANE)
			Destroy (ironOwlAttackEffect);

		// Leaving INSANE restores normal speed and releases the attacker slot taken when the
		// charge began.
		if (state == ENEMY_STATE_INSANE && newState != ENEMY_STATE_INSANE) {
			entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed);
			DecrementEnemiesHitting (attackedOponent);
			attackedOponent = null;
		}
		
		if (newState == ENEMY_STATE_CHASING) {
			// An invisible player cannot be chased, and the return stops state from being set to
			// CHASING.
			if (PlayerController.GetPlayerRef().invisible) {
				SetState (ENEMY_STATE_WANDERING);
				return;
			}
			if (entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			SearchForCurrentOponent ();
			chasingTimeCurrent = 0;
			chasingTimeNext = Random.Range (chaseTimeMin, chaseTimeMax);
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_RETREAT) {
			if (entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			SearchFor(GetWanderAngleBack());
			wanderBackTimeCurrent = 0;
			// Retreat lasts a fixed retreatTime (5 s by default) rather than a random span.
			wanderBackTimeNext = retreatTime;
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_INSANE) {
			movingAttackStateCurrentDuration = 0;
			tempHitImpacts = false;
			// maxAttackers 0 means no limit. On re-entry the owl is already counted, so the count
			// may equal the limit, while a fresh entry needs a free slot. For example, with
			// maxAttackers 2 and a count of 2, re-entry proceeds but a fresh entry falls to
			// NextAttackingState.
			if(maxAttackers == 0 || (state == newState && CurrentOponentEnemies() <= maxAttackers) || 
				(state != newState && CurrentOponentEnemies() < maxAttackers)) {
				// A slot is taken only on a fresh entry or when the opponent changed, and on
				// re-entry the old slot is released first.
				if (state != ENEMY_STATE_INSANE ||
					(state == newState && attackedOponent != currentOponent)) {

					if (state == newState)
						DecrementEnemiesHitting(attackedOponent);

					attackTimeCurrent = 0;
					CurrentOponentIncrementEnemiesHitting();
					attackedOponent = currentOponent;
					attackRepeatTimesCurrent = 0;
					attackRepeatTimesNext = Random.Range(attackRepeatTimesMin, attackRepeatTimesMax);

					// The effect is attached once per charge at the IronOwlAttack transform and
					// lives until SetState leaves INSANE.
					if (ironOwlAttackEffect == null)
						ironOwlAttackEffect = GlobalEffectManager.Get().AttachCommonEffect2(CommonEffectsEnum.IRON_OWL_ATTACK, new Vector3(0,0,0), transform.rotation, ironOwlAttackTransform);
				}

				string attackAnim = attackAnims[Random.Range(0, attackAnims.Length)];
				PlayAnim(attackAnim);
				entityMain.PlaySoundAtObject(gameObject, attackSounds.SetAndGetNewSound());

				// If originSpeed has not been captured yet, this sets the speed to 0.
				entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed * 3);
				startingDirection = (transform.position - currentOponent.transform.position).normalized;
			}
			else {
				// No free slot, so another attacking state is chosen; the return keeps state from
				// becoming INSANE.
				SetState (NextAttackingState());
				return;
			}
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING_IDLE) {
			if (entityMain.GetCurrentAnim() != idleAnim) {
				PlayAnim(idleAnim);
				// A random start time in the idle clip keeps several owls from idling in step.
				entityMain.SetAnimTime(Random.Range(0f, entityMain.GetCurrentAnimDuration()));
			}
			entityMain.StopGoto();
			TurntoCurrentOponent();
			idleTimeCurrent = 0;
			idleTimeNext = Random.Range(idleTimeMin, idleTimeMax);
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING_COOLDOWN) {
			if (entityMain.GetCurrentAnim() != "AttackStart")
				PlayAnim("AttackStart");
			TurntoCurrentOponent();
			float angle = GetAngleFromCurrentOponent();
			SearchFor(angle);
			entityMain.StopGoto();
			idleTimeCurrent = 0;
			// The idle timers are set here, but the cooldown branch of LateUpdate leaves only when
			// AttackStart finishes playing.
			idleTimeNext = cooldownTime;
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_GO_TO_RANGE) {
			entityMain.StopGoto();
			Destroy (ironOwlAttackEffect);
			PlayAnim("AttackEnd");
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_DIE) {
			PlayAnim(deathAnims[0]);
			entityMain.StopGoto();
			entityMain.TurnOffCollisionCheck();
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), deathSound);
			entityMain.StopEmittingAllAnimatorParticleSystems();
			((ParticleSystem)animator.transform.GetComponentInChildren(typeof(ParticleSystem))).enableEmission = true;
			implementedInChild = false;
		}
		if (!implementedInChild) {
			particlesMove.emit = false;
			if (state == ENEMY_STATE_ATTACKING && newState != state) {
				DecrementEnemiesHitting (attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		} else
			base.SetState (newState);
	}

	public override void LateUpdate() {
		
		if (originSpeed == 0)
			originSpeed = entityMain.GetCharacter().GetOriginMoveSpeed();
		
		if (LateUpdateCommon ()) 
			IncrementAttackAndDropIdleSoundTimes ();
		else {

			bool wasMoving = isMoving;
			isMoving = entityMain.IsMoving ();
			if (state == ENEMY_STATE_CHASING) {
	
				chasingTimeCurrent += Time.deltaTime;
				
				// The chase ends on the back-to-wander area or when the random chase limit runs
				// out.
				if (entityMain.PlayerIsInBackToWanderArea () ||
				    chasingTimeCurrent > chasingTimeNext) {
					SetState (ENEMY_STATE_FAR_WANDER_BACK);
					IncrementAttackAndDropIdleSoundTimes ();
				}
				else if (entityMain.PlayerIsInInsaneArea ()) {
					SetState (ENEMY_STATE_ATTACKING_COOLDOWN);
					IncrementAttackAndDropIdleSoundTimes ();
				}
				else if (wasMoving && !isMoving ) {
					SetState (ENEMY_STATE_FAR_WANDER_BACK);
					IncrementAttackAndDropIdleSoundTimes ();
				}
				else { 
					timeToUpdateTurnCurr += Time.deltaTime;
					IncrementAttackAndDropIdleSoundTimes ();
					
					if (timeToUpdateTurnCurr >= timeToUpdateTurn) {
						GotoCurrentOponent ();
						TurntoCurrentOponent ();
					} else
						GotoCurrentOponent ();
				}
			}
			else if (state == ENEMY_STATE_INSANE) {
				
				movingAttackStateCurrentDuration += Time.deltaTime;
				
				// The charge clears both repetition counters, so NextAttackingState starts afresh
				// afterwards.
				attackingWanderingCurrentRepetitions = 0;
				attackingIdleCurrentRepetitions = 0;
				IncrementAttackAndDropIdleSoundTimes ();
				
				
				// Touching the player resets the attack timer, attacks once and ends the charge
				// with speed restored.
				if (entityMain.PlayerIsInAttackArea ()) {
					attackTimeCurrent = 0;
					Attack ();
					entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed);
					SetState (ENEMY_STATE_GO_TO_RANGE);
				}
				else if (movingAttackStateCurrentDuration > movingAttackStateDuration) {
					entityMain.GetCharacter().SetOriginMoveSpeed(originSpeed);
					SetState (ENEMY_STATE_GO_TO_RANGE);
				}
				else { 
					Goto (angleLooking);
				}
			}
			else if (state == ENEMY_STATE_ATTACKING_IDLE) {

				idleTimeCurrent += Time.deltaTime;

				if (idleTimeCurrent >= idleTimeNext)
					SetState (NextAttackingState ());

				IncrementAttackAndDropIdleSoundTimes ();
			}
			else if (state == ENEMY_STATE_RETREAT) {
				
				wanderBackTimeCurrent += Time.deltaTime;
				
				if (wanderBackTimeCurrent >= wanderBackTimeNext) {
					CalculateNextActionFromDistance ();
					IncrementAttackAndDropIdleSoundTimes ();
				}
				else
					IncrementAttackAndDropIdleSoundTimes ();
			}
			else if (state == ENEMY_STATE_ATTACKING_COOLDOWN) {
				// The wind-up lasts exactly as long as the AttackStart clip.
				if (entityMain.GetCurrentAnim() == "AttackStart" &&
					!entityMain.CurrentAnimIsPlaying()) {
					SetState (ENEMY_STATE_INSANE);
				}
				IncrementAttackAndDropIdleSoundTimes();
			}
			else if (state == ENEMY_STATE_GO_TO_RANGE) {
				
				// Waits for the AttackEnd clip to finish before retreating.
				if (!entityMain.CurrentAnimIsPlaying()) { 
					SetState (ENEMY_STATE_RETREAT);
					IncrementAttackAndDropIdleSoundTimes ();
				}
			} else
				base.LateUpdate ();
		}
	}

	public override int NextAttackingState() {

		// Outside the attack area the result is FAR_IDLE. Inside it, a ready attack against a
		// visible player starts the wind-up. Otherwise two rolls in 0 to 99 pick idle, then
		// wandering, with repetition limits where 0 means unlimited. For example, closeIdleChances
		// 30 picks idle on rolls 0 to 29.
		if (entityMain.PlayerIsInAttackArea()) {
			if (attackTimeCurrent > attackFrequency && !PlayerController.GetPlayerRef().invisible) {
				return ENEMY_STATE_ATTACKING_COOLDOWN;
			} else {
				if ((attackingIdleRepetitions == 0 || attackingIdleCurrentRepetitions < attackingIdleRepetitions) &&
				    Random.Range(0, 100) < closeIdleChances)
					return ENEMY_STATE_ATTACKING_IDLE;
				else if ((attackingWanderingRepetitions == 0 || attackingWanderingCurrentRepetitions < attackingWanderingRepetitions) &&
				         Random.Range(0, 100) < closeWanderChancesIfNotIdle)
					return ENEMY_STATE_ATTACKING_WANDERING;
				else if (attackingIdleCurrentRepetitions >= attackingIdleRepetitions)
					return ENEMY_STATE_ATTACKING_WANDERING;
				else 
					return ENEMY_STATE_ATTACKING_IDLE;
			}
		} else
			return ENEMY_STATE_FAR_IDLE;
	}

	/// <summary>
	/// Turns emission of the first child ParticleSystem of the animator on for the given seconds,
	/// then off.
	/// </summary>
	public virtual IEnumerator PlaySparks(float time) {
		((ParticleSystem)animator.transform.GetComponentInChildren(typeof(ParticleSystem))).enableEmission = true;
		yield return new WaitForSeconds(time);
		((ParticleSystem)animator.transform.GetComponentInChildren(typeof(ParticleSystem))).enableEmission = false;
	}

	public override void CalculateNextActionAfterHit() {
		// Records RETREAT as the previous state and makes the attack timer count as elapsed before
		// the base reaction runs.
		previousState = ENEMY_STATE_RETREAT;
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
	}

	public override void CalculateNextActionAfterKnockback() {
		// A living owl retreats, or idles if the player is dead. If the owl itself is dead, the
		// state is set to DIE.
		if (!components.IsDead()) { 
			if (!PlayerController.GetPlayerRef().components.IsDead())
				SetState(ENEMY_STATE_RETREAT);
			else
				SetState(ENEMY_STATE_IDLE);
		} else
			SetState (ENEMY_STATE_DIE);
	}


}
