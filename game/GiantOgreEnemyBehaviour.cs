/*
 * Giant ogre that overrides the attacking state so that a swing cut off by a hit is replayed by
 * its animation index rather than started anew. Only the attack animation with index 2 arms the
 * stun. SetState picks the swing and claims an attacker slot within maxAttackers. LateUpdate deals
 * damage once per swing and, when the animation ends, repeats or moves on. Attack sets up and
 * sends the weapon effect. The hit and knockback handlers set previousState and attackTimeCurrent,
 * which the next SetState reads.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GiantOgreEnemyBehaviour : EnemyBehaviour {

	/// <summary>
	/// Set for each new swing in SetState and read by Attack to turn the stun modifier's chance on
	/// or off.
	/// </summary>
	private bool stunEnabled = false;
	
	public override void SetState(int newState){
	
		bool proceed = true;
	
		switch(newState){
			case ENEMY_STATE_ATTACKING:
				entityMain.StopGoto();
				TurntoCurrentOponent();
				
				string tempHitAnimation = null;
				
				// CalculateNextActionAfterHit sets previousState to attacking, which here replays
				// the swing cut by the hit instead of starting a new one.
				if (previousState != ENEMY_STATE_ATTACKING || state != ENEMY_STATE_HIT){
					tempHitImpacts = false;
					attackTimeCurrent = 0;
					// maxAttackers of 0 means no limit. Staying in the state allows the count to
					// equal the limit, since this ogre is already counted, while entering needs it
					// strictly below. E.g. with a limit of 2 and two attackers, a new entry is
					// refused and NextAttackingState is used.
					if ((maxAttackers == 0) || 
						(state == newState && CurrentOponentEnemies() <= maxAttackers) || 
						(state != newState && CurrentOponentEnemies() < maxAttackers)){
					
						// Slots are swapped only on entering, or when still attacking but the
						// opponent changed; that also draws a new repeat target.
						if (state != ENEMY_STATE_ATTACKING || (newState == state && attackedOponent != currentOponent)){
							
							if (state == newState) DecrementEnemiesHitting(attackedOponent);
							attackTimeCurrent = 0;
							
							CurrentOponentIncrementEnemiesHitting();
							attackedOponent = currentOponent;
							
							attackRepeatTimesCurrent = 0;
							attackRepeatTimesNext = UnityEngine.Random.Range(attackRepeatTimesMin, attackRepeatTimesMax);
							
						}
						currentHitAnimIndex = UnityEngine.Random.Range(0, attackAnims.Length);
						tempHitAnimation = attackAnims[currentHitAnimIndex];
						PlayAnim(tempHitAnimation);
						entityMain.PlaySoundAtObject(gameObject, attackSounds.SetAndGetNewSound());
						
						// The index is drawn over every attack animation, and only index 2 makes
						// this swing able to stun.
						stunEnabled = (currentHitAnimIndex == 2);
					}
					else{
						SetState(NextAttackingState());
						return;
					}
				}
				else{
					// The swing's animation, kept by its index, resumes where it was.
					PlayAnim(attackAnims[currentHitAnimIndex]);
					// tempHitImpacts and the slot stay as they were, so a replayed swing whose
					// damage already landed does not deal it again.
					entityMain.SetAnimTime(attackTimeCurrent);
				}
				proceed = false;
				break;
			
			}
		if (! proceed) {
			particlesMove.emit = false;
			// While leaving the hit state previousState keeps the state from before the hit, which
			// the replay check needs.
			if (state != ENEMY_STATE_HIT) previousState = state;
			if (state == ENEMY_STATE_ATTACKING && newState != state){
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}
		else base.SetState(newState);
	}
	
	
	public override void LateUpdate(){
		if (LateUpdateCommon()){
			IncrementAttackAndDropIdleSoundTimes();
		}
		else {
			bool wasMoving = isMoving;
			isMoving = entityMain.IsMoving();
			
			if (state == ENEMY_STATE_ATTACKING){
				attackingWanderingCurrentRepetitions = 0;
				attackingIdleCurrentRepetitions = 0;
				
				if (! RuntimeServices.ToBool(tempHitImpacts)){
					if (entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage[currentHitAnimIndex]){
						Attack();
						tempHitImpacts = true;
					}
				}
				
				// A swing ends when its animation stops or shows Idle. Then the repeat count
				// decides between a fresh swing and the next attacking state.
				if (! entityMain.CurrentAnimIsPlaying() || entityMain.GetCurrentAnim() == "Idle"){
					UpdateCurrentOponent();
					if (CurrentOponentIsCheckable()){
						attackRepeatTimesCurrent += 1;
						if (attackRepeatTimesCurrent >= attackRepeatTimesNext){
							
							SetState(NextAttackingState());
							return;
						}
						else{
							
							ResetState();
							return;
						}
					}
				}
				IncrementAttackAndDropIdleSoundTimes();
			}
			else base.LateUpdate();
		}
	}	
	
	public override void Attack(){
		var auxEffect = components.inventory.weapon.effect;
		// Without a weapon effect nothing is sent and attacksDone is not counted.
		if (RuntimeServices.EqualityOperator(auxEffect, null)) return;
		
		auxEffect.SetCurrentRotation(character.rotation);		
		auxEffect.SetCurrentAngle(angleLookingWT);
		auxEffect.SetTargetsOnlyFromCharacter(components);
		// With the decoy active the effect aims at the opponent's position raised by 0.5;
		// otherwise it aims at the opponent's static centre reference.
		if (PlayerController.GetPlayerRef().IsDecoyActive()) auxEffect.SetCurrentDirection(entityMain.GetCharacterReference(auxEffect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
		else auxEffect.SetCurrentDirection(entityMain.GetCharacterReference(auxEffect.collidedStartLocation).position,
		((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
		
		auxEffect.SetAdditionalBaseDamage((int) components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		auxEffect.SetOwner(gameObject);
		auxEffect.SetCriticalChances(chancesToDoCriticalDamage);
		// The second modifier's chance is 100 for stun swings and 0 for all others.
		if (stunEnabled) auxEffect.modifiers[1].chances = 100;
		else auxEffect.modifiers[1].chances = 0;
		
		entityMain.SendEffect(auxEffect, knockBackFactor > 0);
		
		attacksDone += 1;
	}
	
	public override void CalculateNextActionAfterHit(){
		// Makes the next SetState to attacking replay the swing. attackTimeCurrent becomes
		// attackFrequency plus 1, e.g. 3 for a frequency of 2.
		previousState = ENEMY_STATE_ATTACKING;
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
	}
	
	public override void CalculateNextActionAfterKnockback(){
		// If the ogre is dead it dies; if the player is dead it idles; otherwise it chases with
		// the attack timer already past attackFrequency.
		if (! components.IsDead())
			if (! PlayerController.GetPlayerRef().components.IsDead()) {
				attackTimeCurrent = attackFrequency + 1;
				SetState(ENEMY_STATE_CHASING);
			}
			else SetState (ENEMY_STATE_IDLE);
		else SetState(ENEMY_STATE_DIE);
	}
}
