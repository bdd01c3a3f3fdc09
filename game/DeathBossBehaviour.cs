/*
 * Drives a boss enemy on top of EnemyBehaviour. SetState picks each attack from one of two
 * rotating lists, chosen by whether health is under 30 percent, and prepares that attack.
 * LateUpdate advances the per-state logic every frame. Attack fires once per attack, and
 * AttackUpdate runs the rest of it. The heal and cage attacks use the shared timers
 * effect1TimeCurrent and effect2TimeCurrent to stage a teleport, summon skeletons into
 * skeletonsAlive, and wait until that list holds only nulls before entering the teleport-back
 * state. That state fades out any cage, drops food near the player and hands control back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public class DeathBossBehaviour : EnemyBehaviour
{
	public float backToPatrolAreaTime = 3;
	private float backToPatrolAreaCurrentTime;
	public GameObject patrolAreaDisplayPrefab;
	private Vector3 patrolAreaCenter;
	private float patrolAreaRadius;
	private GameObject patrolAreaDisplay;
	private bool patrolAreaInitialized;
	/// <summary>
	/// SetState fills this from the active list, and Attack and AttackUpdate branch on it. Its
	/// integer value is also used as an index into attackAnims, attackSounds and
	/// hitAnimationsTimeToDamage, so those arrays must follow the enum order.
	/// </summary>
	private DeathAttackState currentAttack = DeathAttackState.DEATH_ATTACK_EYES;
	public Effect effect;
	public DeathAttackState[] attackStatesAbove30;
	public DeathAttackState[] attackStatesBelow30;
	/// <summary>
	/// Next position in whichever attack list is active. Both lists share this one index, and
	/// Below30 resets it to 0 when health crosses the 30 percent line.
	/// </summary>
	private int attackIndex;
	public GameObject skeletonPrefab;
	public GameObject cagePrefab;
	private Transform head;
	private Transform deathTransform;
	private Transform shoutTransform;
	public Effect shoutEffect;
	public Weapon[] weapons;
	public Transform finnInCage;
	public Transform jakeInCage;
	public Transform cage;
	public Transform[] skeletons;
	public Transform death;
	public Transform deathHeal;
	public Transform deathReturn;
	public GameObject[] skeletonPrefabs;
	/// <summary>
	/// Two-phase teleport timers: effect1 counts the vanish phase and effect2 the reappear phase.
	/// When both are 0, the sequence has not started yet.
	/// </summary>
	private float effect1TimeCurrent;
	private float effect2TimeCurrent;
	/// <summary>
	/// Holds the skeletons summoned by the heal attack (as GameObjects) and by the cage attack (as
	/// EnemyBehaviour components). The boss moves on only when every entry compares equal to null.
	/// </summary>
	private UnityScript.Lang.Array skeletonsAlive = new UnityScript.Lang.Array();
	private GameObject cageGO;
	private Effect effect1;
	private Effect effect2;
	private GameObject healEffect;
	/// <summary>
	/// Result of the last Below30 call, kept so the next call can detect a threshold crossing.
	/// </summary>
	private bool below30;
	/// <summary>
	/// Set once, when the fight starts, so the boss registers as the active boss only one time.
	/// </summary>
	private bool activated;
	public GameObject foodToInstantiate;
	
	public override void  StartInUpdate()
	{
		base.StartInUpdate();
		// Caches three transforms. The head bone anchors the eye fire. The character's yaw orients
		// the scream and swing effects, and the SHOUT node is where they spawn. Transform.Find
		// returns null when a path is absent.
		head = ((AnimationMachine) GetComponent(typeof(AnimationMachine))).animator.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
		deathTransform = transform.Find("EntityCommonAtts/Character");
		shoutTransform = ((AnimationMachine) GetComponent(typeof(AnimationMachine))).animator.transform.Find("SHOUT");
	}
	
	public override void  SetState(int newState)
	{
		// States this class handles itself clear this flag, so the base SetState is skipped. Any
		// other state, dying included, falls through to the base class.
		bool basicSetState = true;
		if (newState == ENEMY_STATE_DIE)
		{
			GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_DEAD_EFFECT, Quaternion.identity, new Vector3(0,0.2f,0), transform.position, true);
		}
		else if (newState == ENEMY_STATE_HIT)
		{
			entityMain.StopGoto();
			// Picks one of two hit animations at random; the integer Range(0,2) yields 0 or 1.
			entityMain.PlayAnim(((UnityEngine.Random.Range(0,2) != 0)) ? ("Hit_B") : ("Hit_A"), true);
			basicSetState = false;
		}
		else if (newState == ENEMY_STATE_BACK_TO_PATROL_AREA)
		{
			backToPatrolAreaCurrentTime = 0;
			// Avoids restarting the move animation when it is already playing.
			if (entityMain.GetCurrentAnim() != moveAnim)
			{
				PlayAnim(moveAnim);
			}
			SearchFor(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
			basicSetState = false;
		}
		else if (newState == ENEMY_STATE_ATTACKING)
		{
			entityMain.StopGoto();
			TurntoCurrentOponent();
			tempHitImpacts = false;
			attackTimeCurrent = 0;
			// Below30 runs before the array is indexed, so a threshold crossing resets attackIndex
			// to 0 first. Example: an above-30 list of three entries yields indexes 0, 1, 2, 0;
			// once health drops under 30, the next attack is attackStatesBelow30[0].
			if (!(Below30()))
			{
				currentAttack = attackStatesAbove30[attackIndex];
				attackIndex++;
				if (attackIndex >= attackStatesAbove30.Length)
				{
					attackIndex = 0;
				}
			}
			else
			{
				currentAttack = attackStatesBelow30[attackIndex];
				attackIndex++;
				if (attackIndex >= attackStatesBelow30.Length)
				{
					attackIndex = 0;
				}
			}
			currentHitAnimIndex = ((int) (currentAttack));
			switch (((int) (currentAttack)))
			{
				case ((int) (DeathAttackState.DEATH_ATTACK_EYES)):
				{
					effect1 = weapons[0].effect;
					effect2 = weapons[1].effect;
					// If either eye effect is missing, SetState returns here. No animation plays,
					// and state and previousState stay unchanged.
					if (RuntimeServices.EqualityOperator(effect1, null) || RuntimeServices.EqualityOperator(effect2, null))
					{
						return;
					}
					//Effect
					effect1.SetCurrentRotation(character.rotation);
					effect1.SetCurrentAngle(angleLookingWT);
					effect1.SetTargetsOnlyFromCharacter(components);
					// Each eye effect is aimed from its own start reference on the boss to the
					// opponent's static centre reference.
					effect1.SetCurrentDirection(entityMain.GetCharacterReference(effect1.collidedStartLocation).position, ((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
					effect1.SetOwner(gameObject);
					effect1.SetCriticalChances(chancesToDoCriticalDamage);
					effect2.SetCurrentRotation(character.rotation);
					effect2.SetCurrentAngle(angleLookingWT);
					effect2.SetTargetsOnlyFromCharacter(components);
					effect2.SetCurrentDirection(entityMain.GetCharacterReference(effect2.collidedStartLocation).position, ((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
					effect2.SetOwner(gameObject);
					effect2.SetCriticalChances(chancesToDoCriticalDamage);
				}
				break;
				case ((int) (DeathAttackState.DEATH_ATTACK_HEAL)):
				{
					entityMain.StopGoto();
				}
				break;
				case ((int) (DeathAttackState.DEATH_ATTACK_CAGE)):
				{
					entityMain.StopGoto();
					TurntoCurrentOponent();
				}
				break;
				case ((int) (DeathAttackState.DEATH_ATTACK_SHOUT)):
				{
					//Effect
					shoutEffect.SetCurrentRotation(character.rotation);
					shoutEffect.SetCurrentAngle(angleLookingWT);
					shoutEffect.SetTargetsOnlyFromCharacter(components);
					// While a decoy is active, the shout aims at the opponent's transform raised
					// 0.5 units, instead of at its EntityMain centre reference.
					if (PlayerController.GetPlayerRef().IsDecoyActive())
					{
						shoutEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0,0.5f,0));
					}
					else
					{
						shoutEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
					}
					shoutEffect.SetOwner(gameObject);
					shoutEffect.SetCriticalChances(chancesToDoCriticalDamage);
					// The scream visual appears 0.5 seconds after the shout is set up.
					StartCoroutine(TimedEffect());
				}
				break;
				case ((int) (DeathAttackState.DEATH_ATTACK_MELEE)):
				{
					//Effect
					effect.SetCurrentRotation(character.rotation);
					effect.SetCurrentAngle(angleLookingWT);
					effect.SetTargetsOnlyFromCharacter(components);
					effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
					effect.SetOwner(gameObject);
					effect.SetCriticalChances(chancesToDoCriticalDamage);
				}
				break;
			}
			string anim = attackAnims[((int) currentAttack)];
			PlayAnim(anim);
			entityMain.PlaySoundAtObject(gameObject, attackSounds.GetSoundAtIndex(currentHitAnimIndex));
			basicSetState = false;
		}
		else if (newState == ENEMY_STATE_TELEPORTING_BACK)
		{
			effect1TimeCurrent = 0;
			effect2TimeCurrent = 0;
			// Player attacks stay disabled for the whole teleport back. LateUpdate turns them on
			// again when the boss reappears.
			PlayerController.GetPlayerRef().EnableAttack(false);
			// TimedDestroy only acts when a cage exists, so food is spawned only after a cage
			// attack.
			StartCoroutine(TimedDestroy());
			basicSetState = false;
		}
		previousState = state;
		if (!(basicSetState))
		{
			particlesMove.emit = false;
			// Leaving the attacking state calls DecrementEnemiesHitting for the attacked opponent
			// and then forgets that opponent.
			if (state == ENEMY_STATE_ATTACKING && newState != state)
			{
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}
		else
		{
			base.SetState(newState);
		}
	}
	
	public virtual IEnumerator TimedEffect()
	{
		yield return new WaitForSeconds(0.5f);
		// The scream faces opposite the character's yaw (yaw plus 180) and is destroyed after 2
		// seconds.
		Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_SCREAM, Quaternion.Euler(0,deathTransform.rotation.eulerAngles.y + 180,0), new Vector3(0,0,0), deathTransform.position, false), 2);
	}
	
	public virtual IEnumerator TimedDestroy()
	{
		// Fades the cage's alpha from 1 down by 0.05 every 0.1 seconds, which takes about 20 steps
		// or two seconds. It then destroys the cage and spawns food. If the cage disappears
		// mid-fade, the loop ends and SpawnFood still runs.
		if (cageGO != null)
		{
			// The fade lives in the material's "_Alpha" colour property; only its alpha channel is
			// changed.
			Color color = cageGO.renderer.material.GetColor("_Alpha");
			color.a = 1;
			while (cageGO != null && color.a > 0)
			{
				yield return new WaitForSeconds(0.1f);
				color.a = color.a - 0.05f;
				cageGO.renderer.material.SetColor("_Alpha", color);
			}
			Destroy(cageGO, 0.2f);
			SpawnFood();
		}
	}
	
	public virtual IEnumerator TimedInstantiate()
	{
		// The cage spawns at a fixed rotation and scale with alpha 0. It then fades in by 0.05
		// every 0.1 seconds, reaching full opacity after about two seconds.
		cageGO = (GameObject) Instantiate(cagePrefab, cage.position, Quaternion.Euler(90,354.63f,0));
		cageGO.transform.localScale = new Vector3(1,0.7168586f,1);
		Color color1 = cageGO.renderer.material.GetColor("_Alpha");
		color1.a = 0;
		while (color1.a < 1)
		{
			yield return new WaitForSeconds(0.1f);
			color1.a = color1.a + 0.05f;
			cageGO.renderer.material.SetColor("_Alpha", color1);
		}
	}
	
	public override void LateUpdate()
	{
		// In the ending and final-death states, all per-frame behaviour belongs to the base class.
		if (state == ENEMY_STATE_BOSS_ENDING || state == ENEMY_STATE_DEATH)
		{
			base.LateUpdate();
		} else {
			// This block runs once, and takes the boss's current position at that time as the
			// patrol centre.
			if (!patrolAreaInitialized && ((EntityPatrolAreaCheck) entityMain.GetComponent(typeof(EntityPatrolAreaCheck))) != null)
			{
				patrolAreaInitialized = true;
				EntityPatrolAreaCheck entityPatrolAreaCheck = ((EntityPatrolAreaCheck) entityMain.GetComponent(typeof(EntityPatrolAreaCheck)));
				patrolAreaCenter = entityMain.transform.position;
				if (((EntityPatrolAreaCheck) entityMain.GetComponent(typeof(EntityPatrolAreaCheck))).showArea)
				{
					patrolAreaDisplay = (GameObject) Instantiate(patrolAreaDisplayPrefab);
					patrolAreaDisplay.transform.position = patrolAreaCenter;
					// The display is a flattened disc sized to the diameter. For example, a radius
					// of 5 gives a scale of 10 by 0.01 by 10.
					patrolAreaDisplay.transform.localScale = new Vector3(entityPatrolAreaCheck.GetRadius() * 2, 0.01f, entityPatrolAreaCheck.GetRadius() * 2);
					entityPatrolAreaCheck.SetAreaDisplay(patrolAreaDisplay);
				}
				patrolAreaRadius = entityPatrolAreaCheck.GetRadius();
			}
			// While waiting and not yet activated, the boss starts the fight once its opponent is
			// checkable and the trigger area is off. It then registers as the player's active boss
			// and shows its health.
			if (!(activated) && state == ENEMY_STATE_WAITING)
			{
				UpdateCurrentOponent();
				if (CurrentOponentIsCheckable() && entityMain.TriggerAreaIsOff())
				{
					activated = true;
					PlayerController.GetPlayerRef().SetActiveBoss(this);
					mustShowHealth = true;
				}
			}
			if (state == ENEMY_STATE_DIE)
			{
				// While in the dying state, every EnemyBehaviour with a collider within 30 units
				// takes 10000 damage, repeated each frame until this state ends.
				Collider[] collidersHit = Physics.OverlapSphere(transform.position, 30);
				foreach (Collider colliderHit in collidersHit) {
					EnemyBehaviour enemy = ((EnemyBehaviour) colliderHit.gameObject.GetComponent(typeof(EnemyBehaviour)));
					if (enemy != null)
					{
						enemy.DoDamage(10000);
					}
				}
				if (patrolAreaDisplay != null)
				{
					DestroyObject(patrolAreaDisplay);
				}
				// Moves to the final death state only after the dying animation has finished.
				if (!(entityMain.CurrentAnimIsPlaying()))
				{
					SetState(ENEMY_STATE_DEATH);
				}
			} else {
				// While the player's character is dead, the boss does nothing that frame.
				if (PlayerController.GetPlayerEntity().GetCharacter().IsDead())
				{
					return;
				}
				// When LateUpdateCommon returns true, state handling is skipped for this frame and
				// only the attack and idle-sound timers advance.
				if (LateUpdateCommon())
				{
					IncrementAttackAndDropIdleSoundTimes();
				} else {
					isMoving = entityMain.IsMoving();
					if (state == ENEMY_STATE_BACK_TO_PATROL_AREA)
					{
						backToPatrolAreaCurrentTime += Time.deltaTime;
						// After backToPatrolAreaTime seconds (3 by default), an off-screen boss
						// snaps straight to the patrol centre. An on-screen boss attacks instead
						// if the player is in its attack area.
						if (!(backToPatrolAreaCurrentTime <= backToPatrolAreaTime))
						{
							if (!(IsInCameraView()))
							{
								entityMain.transform.position = patrolAreaCenter;
							} else if (entityMain.PlayerIsInAttackArea())
							{
								SetState(NextAttackingState());
								IncrementAttackAndDropIdleSoundTimes();
								return;
							}
						}
						// Within 1 unit of the centre, the boss re-evaluates its next action. The
						// turn and move calls below still run in this frame.
						if (SymeriaUtils.CheckRange3D(entityMain.transform.position, patrolAreaCenter, 1))
						{
							CalculateNextActionFromDistance();
						}
						Turnto(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
						GotoFromTarget(patrolAreaCenter.x, patrolAreaCenter.z);
						IncrementAttackAndDropIdleSoundTimes();
					} else if (state == ENEMY_STATE_ATTACKING)
					{
						// Attack fires once, on the first frame the animation time passes this
						// attack's damage time. tempHitImpacts then blocks a repeat and hands the
						// remaining frames to AttackUpdate.
						if (!(Convert.ToBoolean(tempHitImpacts)) && !(entityMain.GetCurrentAnimTime() <= hitAnimationsTimeToDamage[currentHitAnimIndex]))
						{
							Attack();
							tempHitImpacts = true;
						}
						if (Convert.ToBoolean(tempHitImpacts))
						{
							AttackUpdate();
						}
					} else if (state == ENEMY_STATE_TELEPORTING_BACK)
					{
						// Example with 0.02 second frames. The first frame drops a teleport
						// effect, and both increments bring effect1 to 0.04. After 0.2 seconds the
						// model is hidden. After 0.8 seconds the boss moves to deathReturn,
						// effect1 resets and effect2 starts. Once effect2 passes 0.8 seconds, the
						// model reappears, the next attack begins and player attacks are
						// re-enabled. The both-zero check cannot fire mid-sequence, because one
						// timer is always positive.
						if (effect1TimeCurrent == 0 && effect2TimeCurrent == 0)
						{
							Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.9f,0), entityMain.transform.position, false), 1);
							effect1TimeCurrent += Time.deltaTime;
						}
						if (!(effect1TimeCurrent <= 0.2f))
						{
							if (((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
							{
								((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
							}
						}
						if (!(effect1TimeCurrent <= 0.8f))
						{
							entityMain.transform.position = deathReturn.position;
							Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), entityMain.transform.position, false), 1);
							effect1TimeCurrent = 0;
							effect2TimeCurrent += Time.deltaTime;
						}
						if (!(effect2TimeCurrent <= 0.8f))
						{
							((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
							TurntoCurrentOponent();
							SetState(NextAttackingState());
							effect2TimeCurrent = 0;
							PlayerController.GetPlayerRef().EnableAttack(true);
						}
						if (!(effect1TimeCurrent <= 0))
						{
							effect1TimeCurrent += Time.deltaTime;
							TurntoCurrentOponent();
						}
						if (!(effect2TimeCurrent <= 0))
						{
							effect2TimeCurrent += Time.deltaTime;
							TurntoCurrentOponent();
						}
					} else {
						base.LateUpdate();
					}
				}
			}
		}
	}
	
	public override void CalculateNextActionFromDistance()
	{
		// If the boss is outside the patrol radius, it heads back; otherwise the base class
		// decides.
		if (!(SymeriaUtils.CheckRange3D(entityMain.transform.position, patrolAreaCenter, patrolAreaRadius)))
		{
			SetState(ENEMY_STATE_BACK_TO_PATROL_AREA);
		} else {
			base.CalculateNextActionFromDistance();
		}
	}
	
	public override void CalculateNextActionAfterHit()
	{
		// After a hit the boss strikes back at once, unless the player is dead, in which case it
		// idles.
		if (!(PlayerController.GetPlayerRef().components.IsDead()))
		{
			SetState(ENEMY_STATE_ATTACKING);
		} else {
			SetState(ENEMY_STATE_IDLE);
		}
	}
	
	public virtual bool IsInCameraView()
	{
		// Counts as in view whenever a decoy is active. Otherwise it asks the opponent's
		// EntityMain whether the boss's position is inside its viewport.
		return (!(PlayerController.GetPlayerRef().IsDecoyActive())) ? (((EntityMain) currentOponent.GetComponent(typeof(EntityMain))).isInViewPort(entityMain.transform.position)) : (true);
	}
	
	public override void Attack()
	{
		DeathAttackState ccurrentAttack = currentAttack;
		if (ccurrentAttack == DeathAttackState.DEATH_ATTACK_EYES)
		{
			EyesAttack();
		} else if (ccurrentAttack == DeathAttackState.DEATH_ATTACK_HEAL)
		{
			// Zeroing both timers lets AttackUpdate's teleport sequence start fresh for this
			// attack.
			effect1TimeCurrent = 0;
			effect2TimeCurrent = 0;
		} else if (ccurrentAttack == DeathAttackState.DEATH_ATTACK_CAGE)
		{
			effect1TimeCurrent = 0;
			effect2TimeCurrent = 0;
			// The cage attack freezes the player: it stops movement, idles the player and gives
			// the animation machine control. TimedReturnControl hands control back later.
			PlayerController.GetPlayerEntity().StopGoto();
			PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_IDLE);
			PlayerController.GetPlayerEntity().animationMachineHasControl = true;
		} else if (ccurrentAttack == DeathAttackState.DEATH_ATTACK_SHOUT)
		{
			entityMain.SendEffect(shoutEffect, false);
			// attacksDone counts each shout, melee and eye attack. The cone visual follows 0.5
			// seconds after the shout.
			attacksDone++;
			StartCoroutine(TimedShoutEffect());
		} else if (ccurrentAttack == DeathAttackState.DEATH_ATTACK_MELEE)
		{
			entityMain.SendEffect(effect, true);
			attacksDone++;
			// The swing visual spawns at the SHOUT node, faces the character's yaw, and is removed
			// after 2 seconds.
			Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_SWING_ATTACK, Quaternion.Euler(0,deathTransform.rotation.eulerAngles.y,0), new Vector3(0,0,0), shoutTransform.position, false), 2);
		}
	}
	
	public virtual IEnumerator TimedShoutEffect()
	{
		yield return new WaitForSeconds(0.5f);
		Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_SCREAM_CONE, Quaternion.Euler(0,deathTransform.rotation.eulerAngles.y,0), new Vector3(0,0.8f,0), shoutTransform.position, false), 2);
	}
	
	public virtual void AttackUpdate()
	{
		// Eye, shout and melee attacks end once the animation has stopped and the opponent is
		// checkable. Until then, AttackUpdate simply runs again next frame. Heal and cage attacks
		// rejoin the rotation through the teleport-back state instead.
		if (currentAttack == DeathAttackState.DEATH_ATTACK_EYES && !(entityMain.CurrentAnimIsPlaying()))
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
				return;
			}
		}
		if (currentAttack == DeathAttackState.DEATH_ATTACK_HEAL)
		{
			// Heal, phase one, runs while Attack_B plays. It uses the same two-timer teleport as
			// the teleport-back state, but lands at deathHeal. It ends with Energy_Recharge, five
			// summoned skeletons and a recharge effect kept in healEffect.
			if (entityMain.GetCurrentAnim() == "Attack_B")
			{
				if (effect1TimeCurrent == 0 && effect2TimeCurrent == 0)
				{
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), entityMain.transform.position, false), 1);
					effect1TimeCurrent += Time.deltaTime;
				}
				if (!(effect1TimeCurrent <= 0.2f))
				{
					if (((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
					{
						((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
					}
				}
				if (!(effect1TimeCurrent <= 0.8f))
				{
					entityMain.transform.position = deathHeal.position;
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), entityMain.transform.position, false), 1);
					effect1TimeCurrent = 0;
					effect2TimeCurrent += Time.deltaTime;
				}
				if (!(effect2TimeCurrent <= 0.8f))
				{
					((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
					TurntoCurrentOponent();
					PlayAnim("Energy_Recharge");
					Summon();
					healEffect = GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_RECHARGE_BOSS, Quaternion.identity, new Vector3(0,2.5f,0.5f), entityMain.transform.position);
					effect2TimeCurrent = 0;
				}
				if (!(effect1TimeCurrent <= 0))
				{
					effect1TimeCurrent += Time.deltaTime;
					TurntoCurrentOponent();
				}
				if (!(effect2TimeCurrent <= 0))
				{
					effect2TimeCurrent += Time.deltaTime;
					TurntoCurrentOponent();
				}
			} else {
				// Once the animation has changed, the boss waits until every summoned skeleton
				// compares null. It then clears the list, removes the recharge effect and
				// teleports back.
				foreach (object skeleton in skeletonsAlive) {
					if (!(RuntimeServices.EqualityOperator(skeleton, null)))
					{
						return;
					}
				}
				skeletonsAlive.Clear();
				Destroy(healEffect);
				SetState(ENEMY_STATE_TELEPORTING_BACK);
			}
		}
		if (currentAttack == DeathAttackState.DEATH_ATTACK_CAGE)
		{
			// Cage, phase one, runs until Playing_Drums starts. The boss, the player and the
			// companion vanish together, move to death, finnInCage and jakeInCage, and then
			// reappear.
			if (entityMain.GetCurrentAnim() != "Playing_Drums")
			{
				if (effect1TimeCurrent == 0 && effect2TimeCurrent == 0)
				{
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), entityMain.transform.position, false), 1);
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), PlayerController.GetPlayerEntity().transform.position, false), 1);
					effect1TimeCurrent += Time.deltaTime;
				}
				if (!(effect1TimeCurrent <= 0.2f))
				{
					// Checking the boss model's active flag makes the three models hide only once.
					if (((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
					{
						((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
						((CharacterAnimator) PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
						((CharacterAnimator) PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
					}
				}
				if (!(effect1TimeCurrent <= 0.8f))
				{
					entityMain.transform.position = death.position;
					PlayerController.GetPlayerEntity().transform.position = finnInCage.position;
					PlayerController.GetPlayerRef().directCompanion.entityMain.transform.position = jakeInCage.position;
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), entityMain.transform.position, false), 1);
					Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), PlayerController.GetPlayerEntity().transform.position, false), 1);
					effect1TimeCurrent = 0;
					effect2TimeCurrent += Time.deltaTime;
				}
				if (!(effect2TimeCurrent <= 0.8f))
				{
					Transform Player = ((CharacterAnimator) PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator;
					Transform JakePlayer = ((CharacterAnimator) PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(CharacterAnimator))).animator;
					((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
					PlayAnim("Playing_Drums");
					Player.gameObject.SetActiveRecursively(true);
					JakePlayer.gameObject.SetActiveRecursively(true);
					// Hides the Mask_1 and LifeGuard children on both player models, then
					// re-equips the active sword and hand.
					Player.Find("Mask_1").active = false;
					Player.Find("LifeGuard").active = false;
					JakePlayer.Find("Mask_1").active = false;
					JakePlayer.Find("LifeGuard").active = false;
					SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());
					HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
					// Which model carries the Ninja_star under the long left-arm path depends on
					// IsFinn: the player's model when true, the companion's otherwise.
					if (PlayerController.GetPlayerRef().IsFinn())
					{
						Player.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
						JakePlayer.Find("Ninja_star").active = false;
					} else {
						Player.Find("Ninja_star").active = false;
						JakePlayer.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
					}
					TurntoCurrentOponent();
					effect2TimeCurrent = 0;
					PlayerController.GetPlayerRef().directCompanion.ClearMovements();
					PlayerController.GetPlayerEntity().PlayAnim("Idle", true);
					StartCoroutine(TimedReturnControl());
					// Spawns five respawnable skeletons at skeletons[0] to skeletons[4], so that
					// array needs at least five entries and skeletonPrefabs at least one.
					for (int i = 0; i < 5; i++)
					{
						Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DEATH_TELEPORT, Quaternion.identity, new Vector3(0,1.2f,0), skeletons[i].position, false), 1);
						GameObject go = (GameObject) Instantiate(skeletonPrefabs[0], skeletons[i].position, Quaternion.identity);
						EnemyBehaviour enemyBehaviour = ((EnemyBehaviour) go.GetComponent(typeof(EnemyBehaviour)));
						enemyBehaviour.SetRespawnable();
						skeletonsAlive.Push(enemyBehaviour);
					}
					StartCoroutine(TimedInstantiate());
				}
				if (!(effect1TimeCurrent <= 0))
				{
					effect1TimeCurrent += Time.deltaTime;
					TurntoCurrentOponent();
				}
				if (!(effect2TimeCurrent <= 0))
				{
					effect2TimeCurrent += Time.deltaTime;
					TurntoCurrentOponent();
				}
			}
			// This also runs in the same frame Playing_Drums starts. The new skeletons are not
			// null then, so it returns until all are gone.
			if (entityMain.GetCurrentAnim() == "Playing_Drums")
			{
				foreach (object skeleton in skeletonsAlive) {
					if (!(RuntimeServices.EqualityOperator(skeleton, null)))
					{
						return;
					}
				}
				skeletonsAlive.Clear();
				SetState(ENEMY_STATE_TELEPORTING_BACK);
			}
		}
		if (currentAttack == DeathAttackState.DEATH_ATTACK_SHOUT && !(entityMain.CurrentAnimIsPlaying()))
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
				return;
			}
		}
		if (currentAttack == DeathAttackState.DEATH_ATTACK_MELEE && !(entityMain.CurrentAnimIsPlaying()))
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
			}
		}
	}
	
	public virtual IEnumerator TimedReturnControl()
	{
		yield return new WaitForSeconds(0.25f);
		// Returns control of the player to normal input, 0.25 seconds after the cage attack began
		// its drumming.
		PlayerController.GetPlayerEntity().animationMachineHasControl = false;
	}
	
	public override void ReceiveHit()
	{
		// Any hit on the boss deactivates the player's active scroll while a mask is on.
		if (PlayerController.GetPlayerRef().HasMaskOn())
		{
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		}
		// The boss only flinches when its animation machine lacks control and it is not attacking.
		// The companion cheers on each flinch.
		if (!(entityMain.animationMachineHasControl) && state != ENEMY_STATE_ATTACKING)
		{
			PlayerController.GetPlayerRef().directCompanion.SetState(CompanionState.CHEER);
			SetState(ENEMY_STATE_HIT);
		}
	}
	
	public override void KnockBack( Vector3 direction )
	{
		if (state != ENEMY_STATE_ATTACKING)
		{
			// Uses Finn's knock-back factor when IsFinn is true, otherwise the companion's.
			// Example: x = 10, direction.x = 1 and factor 2 give knockBackX = 12.
			float factor = (!(PlayerController.GetPlayerRef().IsFinn())) ? (PlayerController.GetPlayerRef().directCompanion.knockBackFactor) : PlayerController.GetPlayerRef().knockBackFactor;
			knockBackX = transform.position.x + direction.x * factor;
			knockBackZ = transform.position.z + direction.z * factor;
			SetState(ENEMY_STATE_KNOCKBACK);
		}
	}
	
	public virtual void EyesAttack()
	{
		// Attaches the eye-fire effect to the head bone at a fixed offset and rotation for 2
		// seconds. It then sends both eye effects and counts one attack.
		Destroy(GlobalEffectManager.Get().AttachCommonEffect2(CommonEffectsEnum.DEATH_EYES_ON_FIRE, new Vector3(-0.0036f,-0.02414f,-0.01947f), Quaternion.Euler(283.69f,81.49143f,194.8122f), head), 2);
		entityMain.SendEffect(effect1);
		entityMain.SendEffect(effect2);
		attacksDone += 1;
	}
	
	public virtual void Summon()
	{
		for(int i = 0; i < 5; i++)
		{
			// Five skeletons spawn in a row at z = 22, with x at 14, 14.5, 15, 15.5 and 16. Each
			// is tied to this boss and gets a recharge effect 1 unit up.
			var go = (GameObject) Instantiate(skeletonPrefab, new Vector3(14 + i * 0.5f, 0, 22), Quaternion.identity);
			((SkeletonFanBehaviour) go.GetComponent(typeof(SkeletonFanBehaviour))).SetBoss(this);
			((EnemyBehaviour) go.GetComponent(typeof(EnemyBehaviour))).SetRespawnable();
			skeletonsAlive.Push(go);
			GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.DEATH_RECHARGE_SKELETONS, new Vector3(0,1,0), go.transform);
		}
	}
	
	public virtual bool Below30()
	{
		// Example: life 250 out of a maximum of 1000 gives 25 percent, so below30 becomes true,
		// and on the first such call attackIndex resets to 0.
		float percent = (components.GetLife() / components.GetMaxHealth()) * 100f;
		bool previousBelow30 = below30;
		below30 = percent < 30f;
		if (below30 != previousBelow30)
		{
			attackIndex = 0;
		}
		return below30;
	}
	
	public virtual void SpawnFood()
	{
		bool raycastEnded = false;
		RaycastHit rayHit = new RaycastHit();
		int i = 0;
		Vector3 dropPosition = PlayerController.GetPlayerRef().transform.position;
		// Makes up to 20 attempts to find terrain under a random point within 3 units of the
		// player.
		while (!(raycastEnded) && i < 20)
		{
			Vector2 randomRange = UnityEngine.Random.insideUnitCircle * 3f;
			var currentRayCastPoint = new Vector3(randomRange.x, 0, randomRange.y);
			// Casts a ray downward for 10 units, against the Terrain layer only. If all 20
			// attempts miss, the food drops at the player's own position.
			if (Physics.Raycast(currentRayCastPoint + dropPosition, -Vector3.up, out rayHit, 10, 1 << (LayerMask.NameToLayer("Terrain") & 31)))
			{
				raycastEnded = true;
				dropPosition = currentRayCastPoint + dropPosition;
			} else {
				i++;
			}
		}
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PICKUP, Quaternion.identity, new Vector3(0,0.5f,0), dropPosition);
		StartCoroutine(TimedInstantiate(dropPosition));
	}
	
	public virtual IEnumerator TimedInstantiate( Vector3 dropPosition )
	{
		// The food appears 0.5 seconds after the pickup effect marks its spot.
		yield return new WaitForSeconds(0.5f);
		Instantiate(foodToInstantiate, dropPosition, Quaternion.identity);
	}
}
