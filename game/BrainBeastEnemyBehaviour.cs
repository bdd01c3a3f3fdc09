/*
 * Drives an enemy that handles the retreat and attacking states itself and passes all other states
 * to EnemyBehaviour. Attacking respects a cap on how many enemies hit one opponent at once. It
 * picks a close attack, or attack index 2 when the player is farther than 1.5 units. Index 2
 * attaches a visual effect, fires confusionEffect and, through the Scrumble callback, can scramble
 * the player. Retreat lasts retreatTime seconds, timed in LateUpdate, before the next action is
 * chosen from distance.
 */
using System;
using UnityEngine;

[Serializable]
public class BrainBeastEnemyBehaviour : EnemyBehaviour
{
	bool hasScrumbled = false;
	public float scrumbledTime = 3;
	public float scrumbleChance = 100;
	public float retreatTime = 5;
	Transform characterTransform;
	public Weapon confusionEffect;
	Effect effect;
	
	public override void StartInUpdate ()
	{
		base.StartInUpdate();
		// This child transform is the anchor for the BRAIN_BEAST_ATTACK effect attached in
		// SetState.
		characterTransform = this.transform.Find("EntityCommonAtts/Character/References/EffectsStart");
	}
	public override void SetState(int newState)
	{
		bool goToBase = true;
		
		if (newState == ENEMY_STATE_RETREAT)
		{
			if (entityMain.GetCurrentAnim() != moveAnim) PlayAnim(moveAnim);
			SearchFor(GetWanderAngleBack());
			// The retreat timer restarts only on entry from another state, so calling
			// SetState(RETREAT) again keeps counting.
			if (previousState != ENEMY_STATE_RETREAT) wanderBackTimeCurrent = 0;
			wanderBackTimeNext = retreatTime;
			goToBase = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING)
		{
			entityMain.StopGoto();
			TurntoCurrentOponent();
			tempHitImpacts = false;
			attackTimeCurrent = 0;
			// maxAttackers 0 means no cap. Staying in attack allows a count equal to the cap,
			// because this enemy is already counted, while entering needs a free slot. With a cap
			// of 2 and 2 attackers, staying passes and entering fails.
			if (maxAttackers ==0 || (state == newState && CurrentOponentEnemies() <=maxAttackers) || (state != newState && CurrentOponentEnemies() < maxAttackers)) {
				// Moving to a different opponent while attacking shifts this enemy's hit count
				// from the old opponent to the new one.
				if (state != ENEMY_STATE_ATTACKING || (state == newState && attackedOponent != currentOponent)){
					if(state == newState) {
						DecrementEnemiesHitting(attackedOponent);
					}
					attackTimeCurrent = 0;
					CurrentOponentIncrementEnemiesHitting();
					attackedOponent = currentOponent;
					attackRepeatTimesCurrent = 0;
					attackRepeatTimesNext = UnityEngine.Random.Range (attackRepeatTimesMin, attackRepeatTimesMax);
				}


				// Random.Range with ints excludes the maximum. With 3 attack anims, a close player
				// gets index 0 or 1, and index 2 occurs only at range.
				if(EntityManager.getManager().PlayerIsInRange3D(this.transform.position, 1.5f))
					currentHitAnimIndex = UnityEngine.Random.Range(0,attackAnims.Length - 1);
				else 
					currentHitAnimIndex = 2;
				

				string animToPlay = attackAnims[currentHitAnimIndex];
				PlayAnim(animToPlay);
				entityMain.PlaySoundAtObject(this.gameObject, attackSounds.SetAndGetNewSound());
				// Index 2 is the confusion attack; Attack swaps in confusionEffect and Scrumble
				// for it.
				if (currentHitAnimIndex == 2)
					GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.BRAIN_BEAST_ATTACK, new Vector3(0.0105f, 0.2000f, -0.4820f), characterTransform);
			}
			else
			{
				// The recursive call has already set the state, so returning here skips the
				// assignment below.
				SetState(NextAttackingState());
				return;
			}
			goToBase = false;
		}
		
		if (!goToBase)
		{
			particlesMove.emit = false;
			// Leaving attack releases this enemy's slot on the opponent it was hitting.
			if (state == ENEMY_STATE_ATTACKING && newState != state) 
			{
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}
		else
			 base.SetState(newState);
	}
	CharacterController charController;
	public override void LateUpdate()
	{
		if(charController == null)
			charController = (CharacterController)GetComponent(typeof(CharacterController));
		if(charController != null)
		{
			// The controller's center height is forced to 0.8 on every frame.
			float desiredY = 0.8f;
			Vector3 auxVec = charController.center;
		    auxVec.y = desiredY;
		    charController.center = auxVec;
		}
		bool answer = LateUpdateCommon();
		// When LateUpdateCommon returns true, only the attack and idle-sound timers advance this
		// frame.
		if (answer == true) {
			IncrementAttackAndDropIdleSoundTimes();
		} else if (state == ENEMY_STATE_RETREAT) {
			wanderBackTimeCurrent += UnityEngine.Time.deltaTime;

			// When retreatTime has run out, the next action is chosen from the distance to the
			// opponent.
			if (wanderBackTimeCurrent >= wanderBackTimeNext) {
				CalculateNextActionFromDistance();	
				IncrementAttackAndDropIdleSoundTimes();
			}
			else
				IncrementAttackAndDropIdleSoundTimes();
		} else
			base.LateUpdate();
	}
	public override int NextAttackingState()
	{
		int nextState;
		
		// In the attack area, attacking wins once attackFrequency has passed and the player is
		// visible. Otherwise idle, then wandering, is tried before retreat is used.
		if (entityMain.PlayerIsInAttackArea())
		{
			if (attackTimeCurrent > attackFrequency && !PlayerController.GetPlayerRef().invisible)
				nextState = ENEMY_STATE_ATTACKING;
			else
			{
				// A repetition limit of 0 means unlimited. Range(0, 100) yields 0 to 99, so the
				// chances act as percentages.
				if ((attackingIdleRepetitions == 0 || attackingIdleCurrentRepetitions < attackingIdleRepetitions)
				    && UnityEngine.Random.Range(0, 100) < closeIdleChances)
					nextState = ENEMY_STATE_ATTACKING_IDLE;
				else if ((attackingWanderingRepetitions == 0 || attackingWanderingCurrentRepetitions < attackingWanderingRepetitions)
				         && UnityEngine.Random.Range(0, 100) < closeWanderChancesIfNotIdle)
					nextState = ENEMY_STATE_ATTACKING_WANDERING;
				else
					nextState = ENEMY_STATE_RETREAT;
			}
		}
		else
		{
			CalculateNextAction(false);
			// CalculateNextAction has already set the state; it is returned so it is kept.
			nextState = state;
		}
		
		return nextState;
	}
	
	public override void CalculateNextActionAfterHit()
	{
		previousState = ENEMY_STATE_ATTACKING;
		// Pushing the timer past attackFrequency lets the next decision attack at once, provided
		// the player is in the area and visible.
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
	}

	public override void CalculateNextActionAfterKnockback()
	{
		if (!components.IsDead())
		{
			if (!PlayerController.GetPlayerRef().components.IsDead())
			{
				attackTimeCurrent = attackFrequency + 1;
				SetState(ENEMY_STATE_ATTACKING);
			}
			else			
				SetState( ENEMY_STATE_IDLE);
		}
		else
			SetState(ENEMY_STATE_DIE);
	}
	
	public override void Attack()
	{
		effect = components.inventory.weapon.effect;
		if (currentHitAnimIndex == 2) 
			effect = confusionEffect.effect;
		// Attack does nothing when the chosen effect is null.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(effect, null)) return;
		effect.SetCurrentRotation(character.rotation);
		effect.SetCurrentAngle(angleLookingWT);
		effect.SetTargetsOnlyFromCharacter(components);
		// While a decoy is active, the attack aims 0.5 units above the opponent's position instead
		// of at its center reference.
		if (PlayerController.GetPlayerRef().IsDecoyActive())
			effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position,
			                           currentOponent.transform.position + new Vector3(0, 0.5f, 0));
		else
			effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position,
			                           ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
		effect.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		effect.SetOwner(this.gameObject);
		effect.SetCriticalChances(chancesToDoCriticalDamage);
		if (currentHitAnimIndex == 2)
			entityMain.SendEffect(effect, null, false, new DelegateCallable(Scrumble));
		else
			entityMain.SendEffect(effect, knockBackFactor > 0);
		attacksDone++;
	}

	/// <summary>
	/// A shielding player blocks the scramble when facing within 90 degrees of the attack. For an
	/// effect angle of 0 and player facing 170, DeltaAngle(180, 170) is 10, so only the shield
	/// sound plays. Otherwise the player is scrambled for scrumbledTime, and an active Lady scroll
	/// is deactivated.
	/// </summary>
	public void Scrumble()
	{
		if (PlayerController.GetPlayerRef().IsGodModeOn()) 
			return;
		if (PlayerController.GetPlayerRef().IsShielding()){
			if(Mathf.Abs(Mathf.DeltaAngle(effect.GetCurrentAngle() +180, PlayerController.GetPlayerRef().GetAngleLooking())) < 90)
				PlayerController.GetPlayerRef().PlayShieldSound();
			else{
				PlayerController.GetPlayerRef().SetScrumbleState(scrumbledTime);
				if (PlayerController.GetPlayerRef().IsLadyOn())
					PlayerController.GetPlayerRef().activeScroll.Deactivate();
				hasScrumbled = true;
			}
		} else {
			PlayerController.GetPlayerRef().SetScrumbleState(scrumbledTime);
			if (PlayerController.GetPlayerRef().IsLadyOn())
				PlayerController.GetPlayerRef().activeScroll.Deactivate();
			hasScrumbled = true;
		}
	}
}
