/*
 * Pig enemy whose attack is its weapon's effect aimed at the current opponent; after a hit it sets
 * previousState to CHASING before the base logic, and after a knockback it attacks, idles or dies.
 */
using UnityEngine;
using UnityScript.Lang;

public class PigEnemyBehaviour : EnemyBehaviour {
	public override void StartInUpdate(){
		base.StartInUpdate();
	}
	public override void Attack(){
		Effect weaponEff = components.inventory.weapon.effect;
		// With no weapon effect the attack is skipped and attacksDone is not incremented.
		if (weaponEff == null) return;
		weaponEff.SetCurrentRotation(character.rotation);
		weaponEff.SetCurrentAngle(angleLookingWT);
		weaponEff.SetTargetsOnlyFromCharacter(components);	
		// With a decoy active the effect aims 1 unit above the opponent's position; otherwise it
		// aims at the opponent's STATIC_CENTER reference.
		if (PlayerController.GetPlayerRef().IsDecoyActive())
			weaponEff.SetCurrentDirection(entityMain.GetCharacterReference(weaponEff.collidedStartLocation).position,currentOponent.transform.position + new Vector3(0,1.0f,0));
		else
			weaponEff.SetCurrentDirection(entityMain.GetCharacterReference(weaponEff.collidedStartLocation).position,((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
		weaponEff.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		weaponEff.SetOwner(this.gameObject);
		weaponEff.SetCriticalChances(chancesToDoCriticalDamage);
		// Knockback is requested only when knockBackFactor is positive.
		entityMain.SendEffect(weaponEff,knockBackFactor > 0);
		attacksDone++;
	}

	public override void CalculateNextActionAfterHit(){
		previousState = ENEMY_STATE_CHASING;
		attackTimeCurrent = attackFrequency + 1; //For an instance attack if called from late-update
		base.CalculateNextActionAfterHit();
	}
	
	public override void CalculateNextActionAfterKnockback(){
		if (!components.IsDead()){
			if (!PlayerController.GetPlayerRef().components.IsDead()){
				SetState(ENEMY_STATE_ATTACKING);
			}else{
				SetState(ENEMY_STATE_IDLE);
			}
		}else{
			SetState(ENEMY_STATE_DIE);
		}
		
			
	}
	
}
