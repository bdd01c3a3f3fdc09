/*
 * Runs a garden witch boss enemy on top of EnemyBehaviour, driven once per frame by LateUpdate.
 * SetState picks the next attack from one of two lists, depending on whether health is under 30
 * percent, then aims that attack's effects and starts its animation. Once the animation passes its
 * damage time, LateUpdate fires Attack once, then calls AttackUpdate every frame. AttackUpdate
 * runs the timed teleport sequences through two shared phase timers, then chains into the next
 * attacking state. The boss also closes the arena gates when the player arrives, is pulled back to
 * its patrol area, and on dying deals heavy damage to nearby enemies.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Boss behaviour whose state fields are shared between SetState, LateUpdate and AttackUpdate, so
/// changing one attack's timing means checking all three.
/// </summary>
[Serializable]
public class GardenWitchBossBehaviour : EnemyBehaviour
{
	/// <summary>
	/// Seconds spent in BACK_TO_PATROL_AREA before LateUpdate either snaps the boss to the patrol
	/// centre while it is off camera, or attacks if the player is in its attack area.
	/// </summary>
	public float backToPatrolAreaTime;
	/// <summary>
	/// Adds Time.deltaTime each frame in BACK_TO_PATROL_AREA and is reset to 0 by SetState on
	/// entering that state.
	/// </summary>
	private float backToPatrolAreaCurrentTime;
	public GameObject patrolAreaDisplayPrefab;
	/// <summary>
	/// Taken from the boss's own position on the first frame an EntityPatrolAreaCheck is found;
	/// patrolAreaSet stops it from being taken again.
	/// </summary>
	private Vector3 patrolAreaCenter;
	private float patrolAreaRadius;
	private GameObject patrolAreaDisplay;
	private bool patrolAreaSet;
	/// <summary>
	/// Set in SetState when attacking starts. Its integer value indexes attackAnims,
	/// hitAnimationsTimeToDamage and the attack sounds.
	/// </summary>
	private GardenWitchAttackState currentAttack;
	/// <summary>
	/// Used for the MAN_BOOBS attack. Its collidedStartLocation is also the start point for aiming
	/// every other effect here.
	/// </summary>
	public Effect effect;
	public Effect meleeEffect;
	public Effect donut1Effect;
	public Effect donut2Effect;
	public Effect donut3Effect;
	public Effect scaryFaceEffect;
	/// <summary>
	/// Attack orders cycled in turn, the first list while health is at or above 30 percent and the
	/// second below it; both share attackIndex.
	/// </summary>
	public GardenWitchAttackState[] attackStatesAbove30;
	public GardenWitchAttackState[] attackStatesBelow30;
	/// <summary>
	/// Next slot in the active attack list. It wraps to 0 at the list's end and is reset to 0 by
	/// Below30 whenever the health band changes.
	/// </summary>
	private int attackIndex;
	/// <summary>
	/// Boss position when a TELEPORT attack starts, used as the return point when no tagged
	/// teleport places exist.
	/// </summary>
	private Vector3 previousPosition;
	private Vector3 nextPosition;
	/// <summary>
	/// Phase timers for teleports. A value of 0 means the phase is idle. Adding one deltaTime makes
	/// it positive and starts the phase, after which it ticks every frame. Phase 1 hides the boss
	/// after 0.2 s and moves it after 0.8 s, which starts phase 2. Phase 2 shows the boss again
	/// after 0.8 s.
	/// </summary>
	private float effect1TimeCurrent;
	private float effect2TimeCurrent;
	/// <summary>
	/// Stops the melee effect from being sent more than once per TELEPORT attack.
	/// </summary>
	private bool meleeHit;
	public Transform finnBoobs;
	public Transform jakeBoobs;
	/// <summary>
	/// Seconds before TimedManBoobsOff turns off the effect that ManBoobsHit turned on.
	/// </summary>
	public float manBoobsTTL;
	/// <summary>
	/// The animator child named SHOUT, looked up in StartInUpdate and used as the spawn point for
	/// the scary face visual.
	/// </summary>
	private Transform scaryFaceTransform;
	private bool below30;
	private bool activated;
	private bool closedDoor;
	public GameObject gates;
	/// <summary>
	/// Positions of TELEPORTING-tagged objects. LateUpdate refills the list while it is empty, so a
	/// scene with none searches again every frame.
	/// </summary>
	private Array teleportingPlaces;
	private Vector3 nextTeleportingPlace;
	private int animStartRepetitions;

	public GardenWitchBossBehaviour() : base()
	{
		// Defaults: 3 s before the patrol-area check, 10 s for the timed effect. The starting
		// attack is replaced the first time the boss enters ATTACKING.
		backToPatrolAreaTime = 3;
		currentAttack = GardenWitchAttackState.WITCH_ATTACK_RANGE;
		manBoobsTTL = 10;
		teleportingPlaces = new Array();
	}

	public override void StartInUpdate()
	{
		base.StartInUpdate();
		// Expects an AnimationMachine component on this object; its animator's SHOUT child is
		// cached once, after base start-up.
		scaryFaceTransform = ((AnimationMachine)gameObject.GetComponent(typeof(AnimationMachine))).animator.transform.Find("SHOUT");
	}

	/// <summary>
	/// Handles HIT, BACK_TO_PATROL_AREA and ATTACKING here and passes every other state to the
	/// base. For the three handled states it turns off move particles, releases the attacked
	/// opponent when leaving ATTACKING, and stores the new state.
	/// </summary>
	public override void SetState(int newState)
	{
		bool passToBase = true;
		if (newState == EnemyBehaviour.ENEMY_STATE_HIT)
		{
			entityMain.StopGoto();
			// Random.Range with int bounds (0, 2) returns 0 or 1, so each hit plays one of the two
			// hit animations with equal chance.
			entityMain.PlayAnim((UnityEngine.Random.Range(0, 2) == 0) ? "Hit_A" : "Hit_B", true);
			passToBase = false;
		}
		else if (newState == EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA)
		{
			backToPatrolAreaCurrentTime = 0;
			// Leaves the move animation running if it is already current, so it does not restart.
			if (entityMain.GetCurrentAnim() != moveAnim)
			{
				PlayAnim(moveAnim);
			}
			SearchFor(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
			passToBase = false;
		}
		else if (newState == EnemyBehaviour.ENEMY_STATE_ATTACKING)
		{
			entityMain.StopGoto();
			TurntoCurrentOponent();
			tempHitImpacts = false;
			attackTimeCurrent = 0;
			// Below30 is called before indexing because it may reset attackIndex to 0 when the
			// band changes, which keeps the index valid for the new list. Example: a list of
			// length 3 with index 2 plays entry 2, moves the index to 3 and wraps it to 0.
			if (!Below30())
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
			// Ties damage timing and sound to the attack by using its enum value as the index.
			currentHitAnimIndex = (int)currentAttack;
			animStartRepetitions = 0;
			switch (currentAttack)
			{
			// Aims three donut effects from the boss's start reference: one straight at the target
			// and two turned to either side by DirectionMinus45 and DirectionPlus45.
			case GardenWitchAttackState.WITCH_ATTACK_RANGE:
				donut1Effect.SetCurrentRotation(character.rotation);
				donut1Effect.SetCurrentAngle(angleLookingWT);
				donut1Effect.SetTargetsOnlyFromCharacter(components);
				// With a decoy active, the effect aims at the opponent's transform raised 0.5
				// units. Otherwise it aims at the opponent's STATIC_CENTER reference.
				if (PlayerController.GetPlayerRef().IsDecoyActive())
				{
					donut1Effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
				}
				else
				{
					donut1Effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
				}
				donut1Effect.SetOwner(gameObject);
				donut1Effect.SetCriticalChances(chancesToDoCriticalDamage);
				donut2Effect.SetCurrentRotation(character.rotation);
				donut2Effect.SetCurrentAngle(angleLookingWT);
				donut2Effect.SetTargetsOnlyFromCharacter(components);
				Vector3 destination = currentOponent.transform.position + new Vector3(0, 0.5f, 0);
				if (!PlayerController.GetPlayerRef().IsDecoyActive())
				{
					destination = ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position;
				}
				// Negating (start minus destination) gives the unit direction from the boss toward
				// the target, which is then turned aside.
				donut2Effect.SetCurrentDirection(DirectionMinus45((entityMain.GetCharacterReference(effect.collidedStartLocation).position - destination).normalized * -1));
				donut2Effect.SetOwner(gameObject);
				donut2Effect.SetCriticalChances(chancesToDoCriticalDamage);
				donut3Effect.SetCurrentRotation(character.rotation);
				donut3Effect.SetCurrentAngle(angleLookingWT);
				donut3Effect.SetTargetsOnlyFromCharacter(components);
				Vector3 destination2 = currentOponent.transform.position + new Vector3(0, 0.5f, 0);
				if (!PlayerController.GetPlayerRef().IsDecoyActive())
				{
					destination2 = ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position;
				}
				donut3Effect.SetCurrentDirection(DirectionPlus45((entityMain.GetCharacterReference(effect.collidedStartLocation).position - destination2).normalized * -1));
				donut3Effect.SetOwner(gameObject);
				donut3Effect.SetCriticalChances(chancesToDoCriticalDamage);
				break;
			// Only records the start position and resets the timers and the melee flag here.
			// Attack does nothing for this attack; AttackUpdate drives it.
			case GardenWitchAttackState.WITCH_ATTACK_TELEPORT:
				entityMain.StopGoto();
				previousPosition = transform.position;
				TurntoCurrentOponent();
				meleeHit = false;
				effect1TimeCurrent = 0;
				effect2TimeCurrent = 0;
				break;
			case GardenWitchAttackState.WITCH_ATTACK_SCARY_FACE:
				scaryFaceEffect.SetCurrentRotation(character.rotation);
				scaryFaceEffect.SetCurrentAngle(angleLookingWT);
				scaryFaceEffect.SetTargetsOnlyFromCharacter(components);
				if (PlayerController.GetPlayerRef().IsDecoyActive())
				{
					scaryFaceEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
				}
				else
				{
					scaryFaceEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
				}
				// This attack gets 10 extra base damage.
				scaryFaceEffect.SetAdditionalBaseDamage(10);
				scaryFaceEffect.SetOwner(gameObject);
				scaryFaceEffect.SetCriticalChances(chancesToDoCriticalDamage);
				break;
			// Freezes the player for the position swap: stops movement, forces idle, gives the
			// animation machine control, disables actions and makes the player invisible.
			// TimedReturnControl undoes each step.
			case GardenWitchAttackState.WITCH_ATTACK_TELEPORT_SWITCH:
				entityMain.StopGoto();
				TurntoCurrentOponent();
				effect1TimeCurrent = 0;
				effect2TimeCurrent = 0;
				PlayerController.GetPlayerEntity().StopGoto();
				PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_IDLE);
				PlayerController.GetPlayerEntity().animationMachineHasControl = true;
				PlayerController.GetPlayerRef().EnableAction(false);
				PlayerController.GetPlayerRef().invisible = true;
				break;
			case GardenWitchAttackState.WITCH_ATTACK_MAN_BOOBS:
				effect.SetCurrentRotation(character.rotation);
				effect.SetCurrentAngle(angleLookingWT);
				effect.SetTargetsOnlyFromCharacter(components);
				if (PlayerController.GetPlayerRef().IsDecoyActive())
				{
					effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
				}
				else
				{
					effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
				}
				effect.SetAdditionalBaseDamage(10);
				effect.SetOwner(gameObject);
				effect.SetCriticalChances(chancesToDoCriticalDamage);
				break;
			}
			// Animation and sound are chosen by the attack's enum value, so the two arrays must
			// follow the enum order.
			string g = attackAnims[(int)currentAttack];
			PlayAnim(g);
			entityMain.PlaySoundAtObject(gameObject, attackSounds.GetSoundAtIndex(currentHitAnimIndex));
			passToBase = false;
		}
		// previousState is recorded for every transition, including those passed to the base.
		previousState = state;
		if (!passToBase)
		{
			particlesMove.emit = false;
			// Leaving ATTACKING for a different state releases the attacked opponent. Moving from
			// ATTACKING into ATTACKING again keeps it.
			if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != state)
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

	/// <summary>
	/// Per-frame driver. End and death states go straight to the base. Otherwise it handles the
	/// one-time arena setup, the DIE handling and the patrol-area return, then either fires or
	/// updates the current attack or defers to the base.
	/// </summary>
	public override void LateUpdate()
	{
		if (teleportingPlaces.length == 0)
		{
			FindPlaces();
		}
		// BOSS_ENDING and DEATH skip all boss logic. Once DIE ends, the boss enters DEATH and
		// stays on this path.
		if (state == EnemyBehaviour.ENEMY_STATE_BOSS_ENDING || state == EnemyBehaviour.ENEMY_STATE_DEATH)
		{
			base.LateUpdate();
			return;
		}
		// One time only: when the waiting boss has a checkable opponent and its trigger area is
		// off, it enables the gates' collider, plays their animation, registers itself as the
		// active boss and shows its health.
		if (!closedDoor && state == EnemyBehaviour.ENEMY_STATE_WAITING)
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable() && entityMain.TriggerAreaIsOff())
			{
				closedDoor = true;
				gates.collider.enabled = true;
				gates.animation.Play();
				PlayerController.GetPlayerRef().SetActiveBoss(this);
				mustShowHealth = true;
			}
		}
		if (!patrolAreaSet && ((EntityPatrolAreaCheck)entityMain.GetComponent(typeof(EntityPatrolAreaCheck))) != null)
		{
			EntityPatrolAreaCheck entityPatrolAreaCheck = (EntityPatrolAreaCheck)entityMain.GetComponent(typeof(EntityPatrolAreaCheck));
			patrolAreaCenter = entityMain.transform.position;
			patrolAreaSet = true;
			if (((EntityPatrolAreaCheck)entityMain.GetComponent(typeof(EntityPatrolAreaCheck))).showArea)
			{
				patrolAreaDisplay = (GameObject)Instantiate(patrolAreaDisplayPrefab);
				patrolAreaDisplay.transform.position = patrolAreaCenter;
				// The display is scaled to the area's diameter on x and z and flattened on y.
				// Example: radius 4 gives a scale of (8, 0.01, 8).
				patrolAreaDisplay.transform.localScale = new Vector3(entityPatrolAreaCheck.GetRadius() * 2, 0.01f, entityPatrolAreaCheck.GetRadius() * 2);
				entityPatrolAreaCheck.SetAreaDisplay(patrolAreaDisplay);
			}
			patrolAreaRadius = entityPatrolAreaCheck.GetRadius();
		}
		// Same condition as the gate closing, latched by its own flag. It registers the boss as
		// active.
		if (!activated && state == EnemyBehaviour.ENEMY_STATE_WAITING)
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable() && entityMain.TriggerAreaIsOff())
			{
				activated = true;
				PlayerController.GetPlayerRef().SetActiveBoss(this);
			}
		}
		// Runs every frame while in DIE. It deals 10000 damage to each other EnemyBehaviour within
		// 30 units, removes the area display and sets the player's teleport position. It moves to
		// DEATH only when the current animation has stopped playing.
		if (state == EnemyBehaviour.ENEMY_STATE_DIE)
		{
			Collider[] nearbyColliders = Physics.OverlapSphere(transform.position, 30);
			for (int i = 0; i < nearbyColliders.Length; i++)
			{
				EnemyBehaviour enemyBehaviour = (EnemyBehaviour)nearbyColliders[i].gameObject.GetComponent(typeof(EnemyBehaviour));
				// Comparing with this object's own EnemyBehaviour keeps the boss from damaging
				// itself.
				if (enemyBehaviour != null && enemyBehaviour != (EnemyBehaviour)GetComponent(typeof(EnemyBehaviour)))
				{
					enemyBehaviour.DoDamage(10000);
				}
			}
			if (patrolAreaDisplay != null)
			{
				UnityEngine.Object.DestroyObject(patrolAreaDisplay);
			}
			PlayerController.GetPlayerRef().SetTeleportPosition(new Vector3(10, 0, 7));
			if (!entityMain.CurrentAnimIsPlaying())
			{
				SetState(EnemyBehaviour.ENEMY_STATE_DEATH);
			}
			return;
		}
		if (PlayerController.GetPlayerEntity().GetCharacter().IsDead())
		{
			return;
		}
		// When the shared base handling takes the frame, only the attack and idle-sound timers
		// still advance.
		if (LateUpdateCommon())
		{
			IncrementAttackAndDropIdleSoundTimes();
			return;
		}
		isMoving = entityMain.IsMoving();
		if (state == EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA)
		{
			// Once the timer passes the limit, an off-camera boss is snapped to the centre. A
			// visible boss attacks at once only if the player is in its attack area; otherwise it
			// keeps walking.
			backToPatrolAreaCurrentTime += Time.deltaTime;
			if (backToPatrolAreaCurrentTime > backToPatrolAreaTime)
			{
				if (!IsInCameraView())
				{
					entityMain.transform.position = patrolAreaCenter;
				}
				else if (entityMain.PlayerIsInAttackArea())
				{
					SetState(NextAttackingState());
					IncrementAttackAndDropIdleSoundTimes();
					return;
				}
			}
			// Within 1 unit of the centre, the normal distance-based choice of action takes over
			// again.
			if (SymeriaUtils.CheckRange3D(entityMain.transform.position, patrolAreaCenter, 1))
			{
				CalculateNextActionFromDistance();
			}
			Turnto(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
			GotoFromTarget(patrolAreaCenter.x, patrolAreaCenter.z);
			IncrementAttackAndDropIdleSoundTimes();
		}
		else
		{
			if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING)
			{
				// tempHitImpacts is cleared in SetState, so Attack fires once per attack, on the
				// first frame the animation time exceeds that attack's damage time. Example: with
				// a damage time of 0.4, a frame at 0.35 waits and a frame at 0.41 fires.
				// AttackUpdate runs only after that frame.
				if (!RuntimeServices.ToBool(tempHitImpacts) && !(entityMain.GetCurrentAnimTime() <= hitAnimationsTimeToDamage[currentHitAnimIndex]))
				{
					Attack();
					tempHitImpacts = true;
				}
				if (RuntimeServices.ToBool(tempHitImpacts))
				{
					AttackUpdate();
				}
			}
			else
			{
				base.LateUpdate();
			}
		}
	}

	/// <summary>
	/// Keeps the boss on a leash: outside the patrol radius around the centre it heads back; inside
	/// it the base chooses.
	/// </summary>
	public override void CalculateNextActionFromDistance()
	{
		if (!SymeriaUtils.CheckRange3D(this.entityMain.transform.position, this.patrolAreaCenter, this.patrolAreaRadius))
		{
			SetState(EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA);
		}
		else
		{
			base.CalculateNextActionFromDistance();
		}
	}

	/// <summary>
	/// After a hit, the boss counterattacks at once while the player is alive and goes idle
	/// otherwise.
	/// </summary>
	public override void CalculateNextActionAfterHit()
	{
		if (!PlayerController.GetPlayerRef().components.IsDead())
		{
			SetState(EnemyBehaviour.ENEMY_STATE_ATTACKING);
		}
		else
		{
			SetState(EnemyBehaviour.ENEMY_STATE_IDLE);
		}
	}

	/// <summary>
	/// With a decoy active this always returns true, so the patrol return never snaps the boss
	/// while a decoy is out. Otherwise it asks the opponent's EntityMain whether the boss's
	/// position is inside its viewport.
	/// </summary>
	public virtual bool IsInCameraView()
	{
		if (!PlayerController.GetPlayerRef().IsDecoyActive())
		{
			return ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).isInViewPort(entityMain.transform.position);
		}
		return true;
	}

	/// <summary>
	/// Sends the effects prepared in SetState. RANGE counts three attacks, one per donut. Both
	/// teleport attacks send nothing here, because AttackUpdate handles them.
	/// </summary>
	public override void Attack()
	{
		switch (currentAttack)
		{
		case GardenWitchAttackState.WITCH_ATTACK_RANGE:
			entityMain.SendEffect(donut1Effect, false);
			attacksDone++;
			entityMain.SendEffect(donut2Effect, false);
			attacksDone++;
			entityMain.SendEffect(donut3Effect, false);
			attacksDone++;
			break;
		case GardenWitchAttackState.WITCH_ATTACK_TELEPORT:
			break;
		case GardenWitchAttackState.WITCH_ATTACK_SCARY_FACE:
			entityMain.SendEffect(scaryFaceEffect, false);
			attacksDone++;
			// The scary face visual faces the animator's yaw only, spawns at the SHOUT child and
			// is destroyed after 2 seconds.
			UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_SCARY_FACE, Quaternion.Euler(0, ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.transform.rotation.eulerAngles.y, 0), new Vector3(0, 0.8f, 0), scaryFaceTransform.position, false), 2);
			break;
		case GardenWitchAttackState.WITCH_ATTACK_TELEPORT_SWITCH:
			break;
		case GardenWitchAttackState.WITCH_ATTACK_MAN_BOOBS:
			// SendEffect receives a ManBoobsHitCallable; its Call runs ManBoobsHit on this boss.
			entityMain.SendEffect(effect, null, false, new ManBoobsHitCallable(this));
			attacksDone++;
			break;
		}
	}

	/// <summary>
	/// Waits manBoobsTTL seconds, then turns the effect off.
	/// </summary>
	public virtual IEnumerator TimedManBoobsOff()
	{
		yield return new WaitForSeconds(manBoobsTTL);
		PlayerController.GetPlayerRef().ManBoobsOn(false, null, null);
	}

	/// <summary>
	/// Each call starts its own timer coroutine, and the first one to finish turns the effect off.
	/// </summary>
	public virtual void ManBoobsHit()
	{
		PlayerController.GetPlayerRef().ManBoobsOn(true, finnBoobs, jakeBoobs);
		StartCoroutine(TimedManBoobsOff());
	}

	/// <summary>
	/// Runs every frame after Attack has fired. RANGE, SCARY_FACE and MAN_BOOBS wait for their
	/// animation to end. TELEPORT hides the boss, moves it next to the opponent, melees, then
	/// teleports away. TELEPORT_SWITCH swaps the boss and player positions. Each ends by entering
	/// the next attacking state.
	/// </summary>
	public virtual void AttackUpdate()
	{
		if (currentAttack == GardenWitchAttackState.WITCH_ATTACK_RANGE && !entityMain.CurrentAnimIsPlaying())
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
				return;
			}
		}
		if (currentAttack == GardenWitchAttackState.WITCH_ATTACK_TELEPORT)
		{
			if (entityMain.GetCurrentAnim() == "Teleport")
			{
				// Past 0.65 s of the Teleport animation, with phase 1 idle, the boss picks a
				// landing point. It tries random points within 1.6 units of the opponent at the
				// boss's height. A point is accepted only if a sphere of 1.1 times the controller
				// radius touches exactly one collider, and that collider is one of the named floor
				// colliders. After 11 attempts it uses the companion's position instead.
				if (!(entityMain.GetCurrentAnimTime() <= 0.65f) && effect1TimeCurrent == 0)
				{
					bool placeFound = false;
					int tries = 0;
					while (!placeFound)
					{
						Vector2 offset = UnityEngine.Random.insideUnitCircle * 1.6f;
						this.nextPosition = currentOponent.transform.position - new Vector3(offset.x, entityMain.transform.position.y, offset.y);
						this.nextPosition.y = entityMain.transform.position.y;
						float checkRadius = ((CharacterController)transform.GetComponent(typeof(CharacterController))).radius * 1.1f;
						Collider[] colliders = Physics.OverlapSphere(this.nextPosition, checkRadius);
						if (colliders.Length == 1 && (colliders[0].gameObject.name.Equals("garden_room_col") || colliders[0].gameObject.name.Equals("floor_col") || colliders[0].gameObject.name.Equals("floor") || colliders[0].gameObject.name.Equals("col_floor")))
						{
							placeFound = true;
						}
						tries++;
						if (tries > 10)
						{
							placeFound = true;
							tries = 0;
							this.nextPosition = PlayerController.GetPlayerRef().directCompanion.transform.position;
						}
					}
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
					// Adding deltaTime makes the timer non-zero, which starts phase 1 and stops
					// the landing point from being picked again on later frames.
					effect1TimeCurrent += Time.deltaTime;
				}
				// While hidden, canBeHit is false, so DoDamage ignores all damage.
				if (!(effect1TimeCurrent <= 0.2f) && ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
				{
					((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
					canBeHit = false;
				}
				if (!(effect1TimeCurrent <= 0.8f))
				{
					entityMain.transform.position = this.nextPosition;
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
					effect1TimeCurrent = 0;
					effect2TimeCurrent += Time.deltaTime;
				}
				// End of phase 2: the boss reappears and switches to Melee. This replaces the
				// Teleport animation, so the block above stops running.
				if (!(effect2TimeCurrent <= 0.8f))
				{
					((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
					canBeHit = true;
					TurntoCurrentOponent();
					PlayAnim("Melee");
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
			}
			// The melee effect is sent at most once, after 0.8 s of the Melee animation, and only
			// if the player is within 1.6 units.
			if (entityMain.GetCurrentAnim() == "Melee" && !(entityMain.GetCurrentAnimTime() <= 0.8f) && !meleeHit && EntityManager.getManager().PlayerIsInRange3D(transform.position, 1.6f))
			{
				MeleeAttack();
				meleeHit = true;
			}
			// After Melee ends, the same two-phase timing teleports the boss away, to a random
			// tagged place or back to its start position. It then moves on to the next attack.
			if (entityMain.GetCurrentAnim() == "Melee" && !entityMain.CurrentAnimIsPlaying())
			{
				if (effect1TimeCurrent == 0)
				{
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
					effect1TimeCurrent += Time.deltaTime;
				}
				if (!(effect1TimeCurrent <= 0.2f) && ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
				{
					((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
					canBeHit = false;
				}
				if (!(effect1TimeCurrent <= 0.8f))
				{
					if (this.teleportingPlaces.Count != 0)
					{
						int index = UnityEngine.Random.Range(0, this.teleportingPlaces.Count);
						this.nextTeleportingPlace = (Vector3)this.teleportingPlaces[index];
					}
					else
					{
						this.nextTeleportingPlace = this.previousPosition;
					}
					entityMain.transform.position = this.nextTeleportingPlace;
					UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
					effect1TimeCurrent = 0;
					effect2TimeCurrent += Time.deltaTime;
				}
				if (!(effect2TimeCurrent <= 0.8f))
				{
					((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
					canBeHit = true;
					effect2TimeCurrent = 0;
					SetState(NextAttackingState());
				}
				if (!(effect1TimeCurrent <= 0))
				{
					TurntoCurrentOponent();
					effect1TimeCurrent += Time.deltaTime;
				}
				if (!(effect2TimeCurrent <= 0))
				{
					effect2TimeCurrent += Time.deltaTime;
					TurntoCurrentOponent();
				}
			}
		}
		// Starts when the Teleport animation is past 0.65 s, using the same phase timing. Effects
		// appear at both ends, and after 0.2 s the boss, player and companion models are hidden.
		if (currentAttack == GardenWitchAttackState.WITCH_ATTACK_TELEPORT_SWITCH && entityMain.GetCurrentAnim() == "Teleport")
		{
			if (!(entityMain.GetCurrentAnimTime() <= 0.65f) && effect1TimeCurrent == 0)
			{
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), PlayerController.GetPlayerEntity().transform.position, false), 1);
				effect1TimeCurrent += Time.deltaTime;
			}
			if (!(effect1TimeCurrent <= 0.2f) && ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.active)
			{
				((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
				canBeHit = false;
				((CharacterAnimator)PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
				((CharacterAnimator)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
			}
			if (!(effect1TimeCurrent <= 0.8f))
			{
				Vector3 position = entityMain.transform.position;
				// The companion is placed at its old offset from the player, applied from the
				// player's new position. Example: boss (0,0,0), player (5,0,0), companion (4,0,1)
				// gives an offset of (1,0,-1). The boss moves to (5,0,0), the player to (0,0,0)
				// and the companion to (1,0,-1), on the opposite side of the player.
				Vector3 companionOffset = PlayerController.GetPlayerEntity().transform.position - PlayerController.GetPlayerRef().directCompanion.entityMain.transform.position;
				entityMain.transform.position = PlayerController.GetPlayerEntity().transform.position;
				PlayerController.GetPlayerEntity().transform.position = position;
				PlayerController.GetPlayerRef().directCompanion.entityMain.transform.position = position + companionOffset;
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), entityMain.transform.position, false), 1);
				UnityEngine.Object.Destroy(GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.GARDEN_WITCH_TELEPORT, Quaternion.identity, new Vector3(0, 0.7f, 0), PlayerController.GetPlayerEntity().transform.position, false), 1);
				effect1TimeCurrent = 0;
				effect2TimeCurrent += Time.deltaTime;
			}
			if (!(effect2TimeCurrent <= 0.8f))
			{
				Transform playerAnimator = ((CharacterAnimator)PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator;
				Transform companionAnimator = ((CharacterAnimator)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(CharacterAnimator))).animator;
				((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(true);
				canBeHit = true;
				// SetActiveRecursively(true) also turns on every child, so the companion is shown
				// only when the player is not armored. Without armored or man-boobs states, mask,
				// lifeguard and ninja star children are hidden again and the sword and hand
				// equipment are reapplied.
				playerAnimator.gameObject.SetActiveRecursively(true);
				if (!PlayerController.GetPlayerRef().IsArmored())
				{
					companionAnimator.gameObject.SetActiveRecursively(true);
				}
				if (!PlayerController.GetPlayerRef().IsManBoobsOn() && !PlayerController.GetPlayerRef().IsArmored())
				{
					playerAnimator.transform.Find("Mask_1").active = false;
					playerAnimator.transform.Find("LifeGuard").active = false;
					companionAnimator.transform.Find("Mask_1").active = false;
					companionAnimator.transform.Find("LifeGuard").active = false;
					SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());
					HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
					if (PlayerController.GetPlayerRef().IsFinn())
					{
						playerAnimator.transform.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
						companionAnimator.transform.Find("Ninja_star").active = false;
					}
					else
					{
						playerAnimator.transform.Find("Ninja_star").active = false;
						companionAnimator.transform.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
					}
				}
				TurntoCurrentOponent();
				effect2TimeCurrent = 0;
				SetState(NextAttackingState());
				PlayerController.GetPlayerRef().directCompanion.ClearMovements();
				PlayerController.GetPlayerEntity().PlayAnim("Idle", true);
				// The player stays frozen for 0.25 s more before TimedReturnControl restores
				// control.
				StartCoroutine(TimedReturnControl());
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
		// SCARY_FACE and MAN_BOOBS both wait for their animation to end and need a checkable
		// opponent before moving on.
		if (currentAttack == GardenWitchAttackState.WITCH_ATTACK_SCARY_FACE && !entityMain.CurrentAnimIsPlaying())
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
				return;
			}
		}
		if (currentAttack == GardenWitchAttackState.WITCH_ATTACK_MAN_BOOBS && !entityMain.CurrentAnimIsPlaying())
		{
			UpdateCurrentOponent();
			if (CurrentOponentIsCheckable())
			{
				SetState(NextAttackingState());
			}
		}
	}

	/// <summary>
	/// Undoes the player freeze from TELEPORT_SWITCH: gives control back from the animation
	/// machine, re-enables actions and clears invisibility.
	/// </summary>
	public virtual IEnumerator TimedReturnControl()
	{
		yield return new WaitForSeconds(0.25f);
		PlayerController.GetPlayerEntity().animationMachineHasControl = false;
		PlayerController.GetPlayerRef().EnableAction(true);
		PlayerController.GetPlayerRef().invisible = false;
	}

	/// <summary>
	/// A hit ends the player's active scroll if a mask is on. The boss enters HIT, and the
	/// companion cheers, only when its animation machine lacks control and it is not attacking, so
	/// attacks are never interrupted.
	/// </summary>
	public override void ReceiveHit()
	{
		if (PlayerController.GetPlayerRef().HasMaskOn())
		{
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		}
		if (!entityMain.animationMachineHasControl && state != EnemyBehaviour.ENEMY_STATE_ATTACKING)
		{
			PlayerController.GetPlayerRef().directCompanion.SetState(CompanionState.CHEER);
			SetState(EnemyBehaviour.ENEMY_STATE_HIT);
		}
	}

	public override void KnockBack(Vector3 direction)
	{
		if (state != EnemyBehaviour.ENEMY_STATE_ATTACKING)
		{
			// The push distance uses the player's knockBackFactor when playing Finn and the
			// companion's otherwise. Example: boss at x = 3, direction x = 1, factor 2 gives
			// knockBackX = 5.
			float factor = ((!PlayerController.GetPlayerRef().IsFinn()) ? PlayerController.GetPlayerRef().directCompanion.knockBackFactor : PlayerController.GetPlayerRef().knockBackFactor);
			this.knockBackX = transform.position.x + direction.x * factor;
			this.knockBackZ = transform.position.z + direction.z * factor;
			SetState(EnemyBehaviour.ENEMY_STATE_KNOCKBACK);
		}
	}

	/// <summary>
	/// Aims and sends the melee effect the same way as the other effects, with no extra base
	/// damage.
	/// </summary>
	public virtual void MeleeAttack()
	{
		meleeEffect.SetCurrentRotation(character.rotation);
		meleeEffect.SetCurrentAngle(angleLookingWT);
		meleeEffect.SetTargetsOnlyFromCharacter(components);
		if (PlayerController.GetPlayerRef().IsDecoyActive())
		{
			meleeEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
		}
		else
		{
			meleeEffect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
		}
		meleeEffect.SetAdditionalBaseDamage(0);
		meleeEffect.SetOwner(gameObject);
		meleeEffect.SetCriticalChances(chancesToDoCriticalDamage);
		entityMain.SendEffect(meleeEffect, false);
	}

	/// <summary>
	/// Nudges a direction toward one side by fixed amounts, not by a true 45 degree turn, and
	/// returns it unnormalised with y set to 0. Axis-aligned input shifts by 0.5 and diagonal input
	/// by 0.25 on each axis. Example: (0,0,1) gives (0.5,0,1), and (0.7,0,0.7) gives (0.95,0,0.45).
	/// A zero direction gives the zero vector.
	/// </summary>
	private Vector3 DirectionPlus45(Vector3 direction)
	{
		Vector3 shifted = default(Vector3);
		if (IsSimilar(direction.x) && direction.z > 0)
		{
			shifted = new Vector3(direction.x + 0.5f, direction.y, direction.z);
		}
		else if (IsSimilar(direction.x) && direction.z < 0)
		{
			shifted = new Vector3(direction.x - 0.5f, direction.y, direction.z);
		}
		else if (IsSimilar(direction.z) && direction.x > 0)
		{
			shifted = new Vector3(direction.x, direction.y, direction.z - 0.5f);
		}
		else if (IsSimilar(direction.z) && direction.x < 0)
		{
			shifted = new Vector3(direction.x, direction.y, direction.z + 0.5f);
		}
		else
		{
			if (direction.x > 0 && direction.z > 0)
			{
				shifted = new Vector3(direction.x + 0.25f, direction.y, direction.z - 0.25f);
			}
			if (direction.x > 0 && direction.z < 0)
			{
				shifted = new Vector3(direction.x - 0.25f, direction.y, direction.z - 0.25f);
			}
			if (direction.x < 0 && direction.z < 0)
			{
				shifted = new Vector3(direction.x - 0.25f, direction.y, direction.z + 0.25f);
			}
			if (direction.x < 0 && direction.z > 0)
			{
				shifted = new Vector3(direction.x + 0.25f, direction.y, direction.z + 0.25f);
			}
		}
		return new Vector3(shifted.x, 0.0f, shifted.z);
	}

	/// <summary>
	/// Mirror of DirectionPlus45, turning the other way. Example: (0,0,1) gives (-0.5,0,1), and
	/// (0.7,0,0.7) gives (0.45,0,0.95).
	/// </summary>
	private Vector3 DirectionMinus45(Vector3 direction)
	{
		Vector3 shifted = default(Vector3);
		if (IsSimilar(direction.x) && direction.z > 0)
		{
			shifted = new Vector3(direction.x - 0.5f, direction.y, direction.z);
		}
		else if (IsSimilar(direction.x) && direction.z < 0)
		{
			shifted = new Vector3(direction.x + 0.5f, direction.y, direction.z);
		}
		else if (IsSimilar(direction.z) && direction.x > 0)
		{
			shifted = new Vector3(direction.x, direction.y, direction.z + 0.5f);
		}
		else if (IsSimilar(direction.z) && direction.x < 0)
		{
			shifted = new Vector3(direction.x, direction.y, direction.z - 0.5f);
		}
		else
		{
			if (direction.x > 0 && direction.z > 0)
			{
				shifted = new Vector3(direction.x - 0.25f, direction.y, direction.z + 0.25f);
			}
			if (direction.x > 0 && direction.z < 0)
			{
				shifted = new Vector3(direction.x + 0.25f, direction.y, direction.z + 0.25f);
			}
			if (direction.x < 0 && direction.z < 0)
			{
				shifted = new Vector3(direction.x + 0.25f, direction.y, direction.z - 0.25f);
			}
			if (direction.x < 0 && direction.z > 0)
			{
				shifted = new Vector3(direction.x - 0.25f, direction.y, direction.z - 0.25f);
			}
		}
		return new Vector3(shifted.x, 0.0f, shifted.z);
	}

	/// <summary>
	/// True only when the value lies strictly between -0.001 and 0.001. Example: 0.0005 gives true
	/// and 0.002 gives false.
	/// </summary>
	private bool IsSimilar(float axeValue)
	{
		bool similar = axeValue < 0.001f;
		if (axeValue < 0.001f)
		{
			similar = axeValue > -0.001f;
		}
		return similar;
	}

	/// <summary>
	/// Computes life as a percentage of max health, caches the result and resets attackIndex
	/// whenever it crosses 30 in either direction. Example: life 29 of 100 gives 29, which is below
	/// 30.
	/// </summary>
	public virtual bool Below30()
	{
		float healthPercent = components.GetLife() / components.GetMaxHealth() * 100;
		bool wasBelow30 = below30;
		below30 = healthPercent < 30;
		if (below30 != wasBelow30)
		{
			attackIndex = 0;
		}
		return below30;
	}

	/// <summary>
	/// Replaces the list with the current positions of all objects tagged TELEPORTING. Objects
	/// moved later are not tracked.
	/// </summary>
	public virtual void FindPlaces()
	{
		this.teleportingPlaces = new Array();
		GameObject[] places = GameObject.FindGameObjectsWithTag("TELEPORTING");
		foreach (GameObject place in places)
		{
			teleportingPlaces.Add(place.transform.position);
		}
	}

	/// <summary>
	/// All damage is dropped while canBeHit is false, during the hidden phases of the teleport
	/// attacks.
	/// </summary>
	public override void DoDamage(float damage)
	{
		if (canBeHit)
		{
			components.AddOrSustractHP(-damage);
		}
	}

	/// <summary>
	/// Wraps ManBoobsHit for the SendEffect call in Attack. Call ignores its arguments and returns
	/// null.
	/// </summary>
	private sealed class ManBoobsHitCallable : Boo.Lang.ICallable
	{
		private readonly GardenWitchBossBehaviour owner;

		public ManBoobsHitCallable(GardenWitchBossBehaviour owner)
		{
			this.owner = owner;
		}

		public object Call(object[] args)
		{
			owner.ManBoobsHit();
			return null;
		}
	}
}
