/*
 * Drives an AI companion that can follow and fight beside the player, idle and move on its own, or
 * take keyboard control in freedom mode. Initialize builds the particle effects and sets the START
 * state, so the first LateUpdate runs StartInUpdate. From then on LateUpdate advances a state
 * machine each frame, using timers, distances to the player and the nearest enemy. Every
 * transition goes through SetState, which sets the new state's animation, timers and
 * workingWithPlayer before it stores the state, so its cases can still read the old one. stateTime
 * and stateTimeEnd are shared by all timed states, and playerMovements holds the trail of player
 * positions that CalculateNewCircuit follows when the companion falls behind.
 */
#pragma warning disable 109
using System;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityRenderArea))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(AnimationMachine))]
[RequireComponent(typeof(EntityAttackAreaCheck))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
public class NEPTRBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set when StopWorkingWithPlayer or FreeStop cannot act yet; Initialize consumes it by
	/// clearing workingWithPlayer.
	/// </summary>
	private bool needSetIdle;
	[NonSerialized]
	private static int COMPANION_STATE_CLOSE_TO_PLAYER_FIRST = 2;
	[NonSerialized]
	private static int COMPANION_STATE_CLOSE_TO_PLAYER_LAST = 6;
	[NonSerialized]
	private static int COMPANION_STATE_FREE_FIRST = 14;
	[NonSerialized]
	private static int COMPANION_STATE_FREE_LAST = 15;
	public Companion components;
	public Texture portraitImage;
	public bool workingWithPlayer;
	public CompanionMode currentMode;
	public GameObject respawnParticlesPos;
	public int chancesToDoCriticalDamage = 10;
	public string idleAnim = "idle";
	public string moveAnim = "run";
	public string deathAnim = "death";
	public string[] attackAnims;
	/// <summary>
	/// Normalised animation time after which an attack animation deals its single hit, checked
	/// against GetCurrentAnimTime in LateUpdate.
	/// </summary>
	public float hitAnimationsTimeToDamage = 0.55000001f;
	public RangeFloat timeToTalkWhenResting;
	public TalkOnAirSystem talkWhenResting;
	public TalkOnAirSystem talkWhenPassiveModeTurnsOn;
	public TalkOnAirSystem talkWhenAggressiveModeTurnsOn;
	public TalkOnAirSystem talkWhenAttack;
	public TalkOnAirSystem talkWhenBeingHurt;
	public TalkOnAirSystem talkWhenDie;
	public TalkOnAirSystem talkWhenRespawn;
	public GameObject[] teleportDesapparitionPSPrefabs;
	public GameObject[] teleportApparitionPSPrefabs;
	public GameObject[] deadDisapparationPSPrefabs;
	/// <summary>
	/// Size used when gotoPlaces is built in Initialize, and therefore the divisor base in
	/// CalculateNewMoveSpeed.
	/// </summary>
	public int maxGotoPlacesQuantity = 4;
	public float targetDistanceToCalculateNextPlace = 1;
	public int maxSpeedToGetBackClose = 15;
	/// <summary>
	/// Width in degrees of the arc behind the player where GetWanderPos picks points; 180 covers
	/// the half circle behind.
	/// </summary>
	public float wanderingRandomArcSizeFromPlayer = 180;
	public float wanderSpeed = (float)(3.75);
	public RangeFloat timeResting;
	public RangeFloat timeToTeleportWhenFarFromPlayer;
	public RangeFloat timeCloseFromFarToGroup;
	public RangeFloat timeToRegroupWhenPlayerMoves;
	public RangeFloat timeTryingToAttackEnemy;
	public RangeFloat timeAttackFrustration;
	public RangeFloat timeDeadCorpseToDissapear;
	public RangeFloat timeDeadDissapearedToRespawn;
	public RangeFloat timeWanderingOff;
	public CompanionSide side;
	/// <summary>
	/// Planar distance from the player beyond which CalculateNewCircuit switches from standing
	/// still to following the recorded trail.
	/// </summary>
	public float distanceFromPlayer = 2;
	public bool DEBUG_NEW_PLACE;
	public bool DEBUG_TELEPORT_PART_SYS;
	public EntityMain entityMain;
	public Transform character;
	private new ParticleEmitter particlesMove;
	public CompanionState state;
	private CompanionMode previousMode;
	private GameObject playerReference;
	private float stateTime;
	/// <summary>
	/// End time for whichever timed state is active; SetState draws a new random value on entering
	/// WAIT, GROUP_WAIT, WANDERING_OFF, GO_TO_ENEMY_TARGET, ATTACK_FRUSTRATION and the two death
	/// states.
	/// </summary>
	private float stateTimeEnd;
	private float restingTimeToTalk;
	private float restingTimeToTalkEnd;
	private float followPlayerTimeFar;
	private float followPlayerTimeInCloseArea;
	private float timeCloseFromFarToGroupCurrent;
	private float timeToTeleportWhenFarFromPlayerCurrent;
	private UnityScript.Lang.Array gotoPlaces;
	private int gotoPlaceIndexCurrent;
	private int gotoPlaceIndexNext;
	private int gotoPlaceIndexCurrentNew;
	private float gotoPlaceTimeCurrent;
	/// <summary>
	/// Point the companion walks to in GotoPlace; CalculateNewCircuit sets it to a trail point, the
	/// player or the companion's own position.
	/// </summary>
	public Vector3 previousPlacePos;
	/// <summary>
	/// Yaw in degrees last set through Turn or copied from the player; Attack passes it to the
	/// weapon effect and PlayerHasMoved compares it with the player's yaw.
	/// </summary>
	private float angleLooking;
	/// <summary>
	/// Makes sure each attack animation deals damage once: it is cleared when an attack state
	/// starts and set right after the hit is sent.
	/// </summary>
	private bool tempHitImpacts;
	private int currentAnimHitIndex;
	private float playerAngleLookingPrevWhenClose;
	/// <summary>
	/// Snapshot of the player's position used by PlayerHasMoved, and the reference for deciding
	/// whether a new trail point goes into playerMovements.
	/// </summary>
	private Vector3 playerPosPrevWhenClose;
	private Transform[] teleportDesapparitionPS;
	private Transform[] teleportApparitionPS;
	private Transform[] deadDisapparationPS;
	private GameObject enemyTarget;
	private ShockOn prevShock;
	private int prevHealth;
	private float debugTime = (float)(0.89999998);
	private bool debugGotoRight;
	private float originalSpeed;
	private float followingSpeed;
	private bool hasToUpdateAnimatorMeshes;
	/// <summary>
	/// Trail of player positions, oldest first, read and popped by CalculateNewCircuit.
	/// </summary>
	private PlayerMovements playerMovements = new PlayerMovements();
	public bool freedomMode;
	private bool swapped;
	private float fallingTime;
	private bool isOnAir;
	public new float fallingTotalTime = 6;
	/// <summary>
	/// Units per second that the FALL state lowers the transform.
	/// </summary>
	public new float fallingVelocity = 0.6f;
	private bool initialized;
	public float attackCooldownTime = 1;
	/// <summary>
	/// Grows only while in FOLLOW_PLAYER and resets when an attack starts, so attacks from that
	/// state are at least attackCooldownTime seconds apart.
	/// </summary>
	private float attackCooldownCurrentTime;
	public virtual void CompanionBehaviour()
	{
		needSetIdle = false;
	}
	public virtual void Start()
	{
		Initialize();
	}
	public virtual void Initialize()
	{
		// entityMain must be fetched first, because the later steps and the SetState call at the
		// end rely on it.
		entityMain = (EntityMain)GetComponent(typeof(EntityMain));
		// Builds gotoPlaces with maxGotoPlacesQuantity entries; GotoPlaceDirectly and
		// CalculateNewMoveSpeed read its length.
		gotoPlaces = new UnityScript.Lang.Array(new UnityScript.Lang.Array[maxGotoPlacesQuantity]);
		Transform commonAtts = transform.Find("EntityCommonAtts");
		character = commonAtts.transform.Find("Character");
		// The move particles live under EntityCommonAtts/Character/MoveParticles; Initialize fails
		// if that path is absent.
		particlesMove = (ParticleEmitter)character.Find("MoveParticles").GetComponent(typeof(ParticleEmitter));
		Transform specificArray = transform.Find("SpecificParticleSystems");
		teleportDesapparitionPS = new Transform[teleportDesapparitionPSPrefabs.Length];
		int i = 0;
		GameObject geralObject;
		// Each teleport-out prefab is instantiated, parented to its anchor under
		// SpecificParticleSystems and given emit = false, so it only bursts when Teleport or the
		// debug loop calls Emit; the next two loops do the same for the teleport-in and death
		// effects.
		for (; i < teleportDesapparitionPS.Length; i++)
		{
			geralObject = (GameObject)UnityEngine.Object.Instantiate(teleportDesapparitionPSPrefabs[i], transform.position, transform.rotation);
			teleportDesapparitionPS[i] = geralObject.transform;
			teleportDesapparitionPS[i].parent = specificArray.Find("TeleportDesapparition");
			teleportDesapparitionPS[i].position = specificArray.Find("TeleportDesapparition").position;
			((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;
		}
		teleportApparitionPS = new Transform[teleportApparitionPSPrefabs.Length];
		i = 0;
		for (; i < teleportApparitionPS.Length; i++)
		{
			geralObject = (GameObject)UnityEngine.Object.Instantiate(teleportApparitionPSPrefabs[i], transform.position, transform.rotation);
			teleportApparitionPS[i] = geralObject.transform;
			teleportApparitionPS[i].parent = specificArray.Find("TeleportApparition");
			teleportApparitionPS[i].position = specificArray.Find("TeleportApparition").position;
			((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;
		}
		deadDisapparationPS = new Transform[deadDisapparationPSPrefabs.Length];
		i = 0;
		for (; i < deadDisapparationPS.Length; i++)
		{
			geralObject = (GameObject)UnityEngine.Object.Instantiate(deadDisapparationPSPrefabs[i], transform.position, transform.rotation);
			deadDisapparationPS[i] = geralObject.transform;
			deadDisapparationPS[i].parent = specificArray.Find("DeadDisapparation");
			deadDisapparationPS[i].position = specificArray.Find("DeadDisapparation").position;
			((ParticleEmitter)deadDisapparationPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;
		}
		// A stop request that came before the entity could take it is applied here by dropping out
		// of player mode.
		if (needSetIdle)
		{
			workingWithPlayer = false;
			needSetIdle = false;
		}
		// Syncing previousMode stops LateUpdate from playing a mode-change line on the first
		// frame.
		previousMode = currentMode;
		talkWhenResting.Start();
		talkWhenAttack.Start();
		talkWhenBeingHurt.Start();
		talkWhenDie.Start();
		talkWhenRespawn.Start();
		restingTimeToTalk = 0;
		// First delay before a resting line, drawn from timeToTalkWhenResting; LateUpdate counts
		// restingTimeToTalk up to it.
		restingTimeToTalkEnd = timeToTalkWhenResting.GetRandomVal();
		prevShock = ShockOn.NONE;
		UpdateAnimatorMeshes();
		GameObject player = PlayerController.getPlayer();
		if (player != null)
		{
			PlayerController player_controller_script = (PlayerController)player.GetComponent(typeof(PlayerController));
		}
		SetPlayerReference(player);
		// START only stops the move particles in SetState; the first LateUpdate then calls
		// StartInUpdate.
		SetState(CompanionState.START);
	}
	public virtual void OnLevelWasLoaded()
	{
		// The companion survives scene loads through DontDestroyOnLoad in Awake, so after each
		// load it is placed near the player again, without the vanish burst.
		Teleport(false);
	}
	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
	public virtual void UpdateAnimatorMeshes()
	{
		// Only sets a flag; the next LateUpdate outside START resets the equipper to its defaults
		// and puts the current weapon mesh on.
		hasToUpdateAnimatorMeshes = true;
	}
	public virtual void AddToManager()
	{
		((EntityManager)EntityManager.getManager().GetComponent(typeof(EntityManager))).AddCompanion(gameObject);
	}
	public virtual void StartInUpdate()
	{
		// Called once from LateUpdate while in START; the components are set up with the equipped
		// weapon before any stats are read from them.
		components.Initialize(components.inventory.weapon);
		// originalSpeed is the base speed that SetState restores after wandering and that
		// CalculateNewMoveSpeed scales up from.
		originalSpeed = components.GetOriginStats().move.speed;
		prevHealth = (int)components.GetFinalLife();
		entityMain.SetManager((EntityManager)EntityManager.getManager().GetComponent(typeof(EntityManager)));
		// Picks the first real state: the mode-driven one when working with the player, otherwise
		// FREE_IDLE.
		if (workingWithPlayer)
		{
			SetStateFromCurrentMode();
		}
		else
		{
			SetState(CompanionState.FREE_IDLE);
		}
		initialized = true;
		((EntityGoto)this.GetComponent(typeof(EntityGoto))).defaultSpeed = PlayerController.GetPlayerEntity().GetCharacter().GetOriginMoveSpeed();
	}
	public virtual void SetState(CompanionState newState)
	{
		// While the teleport-effect debug flag is on, no transition happens at all and even the
		// state field keeps its value.
		if (DEBUG_TELEPORT_PART_SYS)
		{
			return;
		}
		if (newState == CompanionState.START)
		{
			particlesMove.emit = false;
		}
		else
		{
			// Keeps workingWithPlayer in step with the target state: a state in the free range
			// clears it, any other state except START sets it.
			if (IsAFreeState(newState))
			{
				if (workingWithPlayer)
				{
					workingWithPlayer = false;
				}
			}
			else
			{
				if (!workingWithPlayer)
				{
					workingWithPlayer = true;
				}
			}
			// Wandering-on sets the speed to wanderSpeed, so any transition out of a wandering-on
			// state first puts originalSpeed back.
			if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_ON)
			{
				components.SetOriginMoveSpeed(originalSpeed);
			}
			switch (newState)
			{
			case CompanionState.WAIT:
				stateTime = 0;
				PlayAnim(idleAnim);
				stateTimeEnd = timeResting.GetRandomVal();
				particlesMove.emit = false;
				break;
			case CompanionState.CLOSE_TO_PLAYER_GROUP_WAIT:
				entityMain.StopGoto();
				PlayAnim(idleAnim);
				// Takes the player's position and yaw when the wait starts, so later checks can
				// see whether the player moved.
				playerPosPrevWhenClose = playerReference.transform.position;
				angleLooking = playerReference.transform.rotation.eulerAngles.y;
				stateTime = 0;
				stateTimeEnd = timeToRegroupWhenPlayerMoves.GetRandomVal();
				particlesMove.emit = false;
				break;
			case CompanionState.CLOSE_TO_PLAYER_GROUP:
				Group();
				if (!entityMain.IsSwimming())
				{
					PlayAnim(moveAnim);
				}
				else
				{
					PlayAnim(idleAnim);
				}
				break;
			case CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF:
				entityMain.StopGoto();
				// Faces the player's direction, which also stores the player's yaw in angleLooking
				// for PlayerHasMoved.
				TurnLikePlayer();
				PlayAnim(idleAnim);
				playerPosPrevWhenClose = playerReference.transform.position;
				playerAngleLookingPrevWhenClose = playerReference.transform.rotation.eulerAngles.y;
				stateTime = 0;
				stateTimeEnd = timeWanderingOff.GetRandomVal();
				particlesMove.emit = false;
				break;
			case CompanionState.CLOSE_TO_PLAYER_WANDERING_ON:
				Wander();
				if (!entityMain.IsSwimming())
				{
					PlayAnim(moveAnim);
				}
				else
				{
					PlayAnim(idleAnim);
				}
				components.SetOriginMoveSpeed(wanderSpeed);
				break;
			case CompanionState.FOLLOW_PLAYER:
				// Following picks its target from the trail at once and starts moving the same
				// frame.
				CalculateNewCircuit();
				playerPosPrevWhenClose = playerReference.transform.position;
				angleLooking = playerReference.transform.rotation.eulerAngles.y;
				this.GotoPlace();
				break;
			case CompanionState.GO_TO_ENEMY_TARGET:
				TurnFromPos(enemyTarget.transform.position.x, enemyTarget.transform.position.z);
				entityMain.GotoPlace(enemyTarget.transform.position.x, enemyTarget.transform.position.z);
				PlayAnim(moveAnim);
				stateTime = 0;
				stateTimeEnd = timeTryingToAttackEnemy.GetRandomVal();
				break;
			case CompanionState.ATTACK_ENEMY_TARGET:
				entityMain.StopGoto();
				tempHitImpacts = false;
				// Since state still holds the old value here, a repeated attack steps through
				// attackAnims in a cycle; with three animations, back-to-back attacks play 0, 1,
				// 2, 0.
				if (state != CompanionState.ATTACK_ENEMY_TARGET)
				{
					currentAnimHitIndex = 0;
				}
				else
				{
					currentAnimHitIndex++;
					if (currentAnimHitIndex >= attackAnims.Length)
					{
						currentAnimHitIndex = 0;
					}
				}
				// Forced, so the same clip restarts even if it is already the current animation.
				PlayAnim(attackAnims[currentAnimHitIndex], true);
				TurnFromPos(enemyTarget.transform.position.x, enemyTarget.transform.position.z);
				particlesMove.emit = false;
				talkWhenAttack.CheckAndTalk(gameObject);
				break;
			case CompanionState.FREE_ATTACK:
				entityMain.StopGoto();
				tempHitImpacts = false;
				if (state != CompanionState.FREE_ATTACK)
				{
					currentAnimHitIndex = 0;
				}
				else
				{
					currentAnimHitIndex++;
					if (currentAnimHitIndex >= attackAnims.Length)
					{
						currentAnimHitIndex = 0;
					}
				}
				// The free attack clip depends only on the swapped toggle; Swap also changes how
				// LateUpdate decides the attack has finished.
				if (!swapped)
				{
					PlayAnim("Attack_B", true);
				}
				else
				{
					PlayAnim("Attack_C", true);
				}
				particlesMove.emit = false;
				break;
			case CompanionState.ATTACK_FRUSTRATION:
				entityMain.StopGoto();
				PlayAnim(idleAnim);
				stateTime = 0;
				stateTimeEnd = timeAttackFrustration.GetRandomVal();
				// Also draws how long the companion may stay far from the player in this state
				// before LateUpdate teleports it.
				timeToTeleportWhenFarFromPlayerCurrent = timeToTeleportWhenFarFromPlayer.GetRandomVal();
				particlesMove.emit = false;
				break;
			case CompanionState.DYING:
				entityMain.StopGoto();
				PlayAnim(deathAnim);
				// Collision is turned off for the corpse and turned on again only by Respawn.
				entityMain.TurnOffCollisionCheck();
				particlesMove.emit = false;
				talkWhenDie.CheckAndTalk(gameObject);
				break;
			case CompanionState.DEAD_WAITING_TO_DISSAPEAR:
				stateTime = 0;
				stateTimeEnd = timeDeadCorpseToDissapear.GetRandomVal();
				break;
			case CompanionState.DISSAPEAR_WAITING_TO_RESPAWN:
				stateTime = 0;
				stateTimeEnd = timeDeadDissapearedToRespawn.GetRandomVal();
				// The animator stays off while the companion is hidden; Respawn turns it back on.
				entityMain.DeactivateAnimator();
				break;
			case CompanionState.FREE_IDLE:
				entityMain.StopGoto();
				PlayAnim(idleAnim);
				particlesMove.emit = false;
				break;
			case CompanionState.FREE_GOTO_PLACE:
				PlayAnim(moveAnim);
				break;
			case CompanionState.FALL:
				// LateUpdate counts fallingTime up to fallingTotalTime while lowering the
				// transform.
				fallingTime = 0;
				PlayAnim("Fall_Loop");
				break;
			default:
				particlesMove.emit = false;
				break;
			}
		}
		// The new state is stored only after the switch, which is why the cases above can still
		// test the previous state.
		state = newState;
	}
	public virtual void ResetState()
	{
		// Re-entering the current state reruns its setup: timers are drawn again and an attack
		// state moves to its next animation.
		SetState(state);
	}
	public virtual CompanionState GetState()
	{
		return state;
	}
	public virtual void SetRandomWanderState()
	{
		// Toggles between the two wandering states, and any state that is not wandering-off goes
		// to wandering-off, so Teleport always lands the companion in a pause first.
		if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF)
		{
			SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_ON);
		}
		else
		{
			SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF);
		}
	}
	public virtual void SetStateFromCurrentMode()
	{
		// Passive mode chooses from the distance to the player only; aggressive mode first looks
		// for the closest enemy and only falls back to distance when none is found.
		switch (currentMode)
		{
		case CompanionMode.Passive:
			SetStateFromCloseEntityDistance();
			break;
		case CompanionMode.Aggressive:
			SetStateFromCloseEnemies(GetClosestEnemy());
			break;
		default:
			print("WARNING!!! Unknow companion mode assigned (" + currentMode + ")");
			break;
		}
	}
	public virtual void SetStateFromCloseEntityDistance()
	{
		SetStateFromCloseEntityDistance(7, 7);
	}
	public virtual void SetStateFromCloseEntityDistance(int stateWhenClose)
	{
		SetStateFromCloseEntityDistance(7, 7);
	}
	public virtual void SetStateFromCloseEntityDistance(int stateWhenClose, int stateWhenFar)
	{
		// The player's close-entity area decides which of the two given values is cast to
		// CompanionState and entered.
		if (entityMain.IsInCloseEntityArea(playerReference))
		{
			SetState((CompanionState)stateWhenClose);
		}
		else
		{
			SetState((CompanionState)stateWhenFar);
		}
	}
	public virtual void SetStateFromCloseEnemies(GameObject enemyToAttack)
	{
		// No enemy means the stored target is cleared and the companion behaves as in passive
		// mode.
		if (enemyToAttack == null)
		{
			ResetTargetEnemy();
			SetStateFromCloseEntityDistance();
		}
		else
		{
			SetTargetEnemy(enemyToAttack);
			SetStateFromTargetEnemy();
		}
	}
	public virtual void ResetTargetEnemy()
	{
		SetTargetEnemy(null);
	}
	public virtual void SetTargetEnemy(GameObject enemy)
	{
		enemyTarget = enemy;
	}
	public virtual void SetStateFromTargetEnemy()
	{
		// Attack if the target can be hit from here; otherwise walk toward it, or fall back to
		// distance when the target is gone.
		if (CanAttackEnemyTarget(enemyTarget))
		{
			SetState(CompanionState.ATTACK_ENEMY_TARGET);
		}
		else
		{
			if (enemyTarget == null)
			{
				ResetTargetEnemy();
				SetStateFromCloseEntityDistance();
			}
			else
			{
				SetState(CompanionState.GO_TO_ENEMY_TARGET);
			}
		}
	}
	public virtual bool CanAttackEnemyTarget(GameObject enemyToAttack)
	{
		// True only when the target exists, its EntityMain reports it alive and the companion's
		// attack area overlaps it; any failing step yields false.
		return ((enemyToAttack != null) ? ((((EntityMain)enemyToAttack.GetComponent(typeof(EntityMain))).IsAlive()) ? ((entityMain.AttackAreaCollidesWithEntity(enemyToAttack)) ? 1 : 0) : 0) : 0) != 0;
	}
	public virtual GameObject GetClosestEnemy()
	{
		// Searches around the companion within twice the radius of its own attack-area check.
		return entityMain.GetClosestEnemyInArea(transform.position, ((EntityAttackAreaCheck)this.GetComponent(typeof(EntityAttackAreaCheck))).GetRadius() * 2);
	}
	public virtual bool GotoToEnemyIfThereIsOne()
	{
		// Returns true only when a target was found and a state change was made, so callers can
		// stop the rest of their frame.
		GameObject closestEnemy = GetClosestEnemy();
		if (closestEnemy != null)
		{
			SetStateFromCloseEnemies(closestEnemy);
			return true;
		}
		return false;
	}
	public virtual void LateUpdate()
	{
		// The target is refreshed every frame before any state logic runs, so every attack check
		// below sees the nearest enemy of this frame.
		enemyTarget = GetClosestEnemy();
		// Freedom mode skips the state machine and reads input, except while FREE_ATTACK is
		// playing, which the state machine below then handles.
		if (freedomMode && state != CompanionState.FREE_ATTACK)
		{
			CheckMovement();
			CheckAttack();
		}
		else
		{
			// A new trail point is added only when the player's x and z both differ from the last
			// stored close position.
			if (playerReference != null && playerPosPrevWhenClose.x != playerReference.transform.position.x && playerPosPrevWhenClose.z != playerReference.transform.position.z)
			{
				playerMovements.Add(playerReference.transform.position);
			}
			CompanionState stateBeforeDeathChecks;
			ShockOn shock;
			CompanionState stateBeforeGroupChecks;
			CompanionState stateBeforeActionChecks;
			if (state == CompanionState.START)
			{
				StartInUpdate();
			}
			else
			{
				// Applies a refresh requested through UpdateAnimatorMeshes: the equipper is reset
				// to defaults, then the weapon mesh from the inventory is set.
				if (hasToUpdateAnimatorMeshes)
				{
					hasToUpdateAnimatorMeshes = false;
					CharacterAnimator animated_character = (CharacterAnimator)gameObject.GetComponentInChildren(typeof(CharacterAnimator));
					if (animated_character != null)
					{
						Transform animator = animated_character.getAnimator();
						if (animator != null)
						{
							CharacterEquiper character_equiper_script = (CharacterEquiper)animator.GetComponentInChildren(typeof(CharacterEquiper));
							if (character_equiper_script != null)
							{
								character_equiper_script.setDefault();
								character_equiper_script.setWeapon(components.inventory.weapon.meshID);
							}
						}
					}
				}
				if (DEBUG_TELEPORT_PART_SYS)
				{
					UpdateDebugParticleSystem();
				}
				else
				{
					bool updateDone;
					updateDone = false;
					// Death-related states are handled first and end the frame, so none of the
					// checks below (shock, mode, attacks) run while dead.
					stateBeforeDeathChecks = state;
					if (stateBeforeDeathChecks == CompanionState.DYING)
					{
						// The corpse phase starts once the death animation stops playing.
						if (!entityMain.CurrentAnimIsPlaying())
						{
							SetState(CompanionState.DEAD_WAITING_TO_DISSAPEAR);
						}
						updateDone = true;
					}
					else
					{
						if (stateBeforeDeathChecks == CompanionState.DEAD_WAITING_TO_DISSAPEAR)
						{
							if (UpdateStateTime())
							{
								SetState(CompanionState.DISSAPEAR_WAITING_TO_RESPAWN);
							}
							updateDone = true;
						}
						else
						{
							if (stateBeforeDeathChecks == CompanionState.DISSAPEAR_WAITING_TO_RESPAWN)
							{
								// The respawn timer only advances while the player exists and is
								// alive; && short-circuits, so UpdateStateTime is not called
								// otherwise.
								if ((bool)playerReference && (bool)(EntityMain)playerReference.GetComponent(typeof(EntityMain)) && ((EntityMain)playerReference.GetComponent(typeof(EntityMain))).IsAlive() && UpdateStateTime())
								{
									Respawn();
								}
								updateDone = true;
							}
						}
					}
					if (updateDone)
					{
						return;
					}
					switch (state)
					{
					case CompanionState.FALL:
						fallingTime += Time.deltaTime;
						transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * fallingVelocity, transform.position.z);
						if (fallingTime > fallingTotalTime)
						{
							// Once the fall lasts longer than fallingTotalTime seconds the entity
							// is placed at the teleport position for the previous map index, or
							// for level 0 on level 0, where FallBelow keeps it.
							entityMain.FallBelow(PlayerController.GetPlayerRef().GetTeleportPosition(Mathf.Max(QuestSystem.mapID - 1, 0)));
						}
						return;
					}
					// Handles a mismatch between the flag and the state: a companion flagged for
					// the player but in a free state gets a mode-driven state, and a free
					// companion in any other state is sent to FREE_IDLE; free companions do
					// nothing more this frame.
					if (workingWithPlayer)
					{
						if (IsAFreeState(state))
						{
							SetStateFromCurrentMode();
							return;
						}
					}
					else
					{
						if (!IsAFreeState(state))
						{
							SetState(CompanionState.FREE_IDLE);
						}
						return;
					}
					// Any drop in life since the last frame triggers the hurt line; prevHealth
					// then takes the new value, truncated to int.
					if (prevHealth > components.GetFinalLife())
					{
						talkWhenBeingHurt.CheckAndTalk(gameObject);
					}
					prevHealth = (int)components.GetFinalLife();
					components.Update();
					shock = components.GetCurrentShock();
					// On the frame a shock ends, the companion picks a fresh state; when a shock
					// starts, only the move particles stop.
					if (prevShock != shock)
					{
						if (shock == ShockOn.NONE)
						{
							if (workingWithPlayer)
							{
								SetStateFromCurrentMode();
							}
							else
							{
								SetState(CompanionState.FREE_IDLE);
							}
						}
						else
						{
							particlesMove.emit = false;
						}
						prevShock = shock;
					}
					// Angled movement is stopped unless the shock is a knockback.
					if (shock != ShockOn.KNOCKBACK && entityMain.IsMovingInAngle())
					{
						entityMain.StopGotoAngle();
					}
					// Any shock other than SPEED_CHANGE freezes all further behaviour until it
					// ends.
					if (prevShock != ShockOn.NONE && prevShock != ShockOn.SPEED_CHANGE)
					{
						return;
					}
					// A mode switch plays the line for the new mode once, then previousMode
					// catches up.
					if (currentMode != previousMode)
					{
						if (currentMode == CompanionMode.Passive)
						{
							talkWhenPassiveModeTurnsOn.CheckAndTalk(gameObject);
						}
						else
						{
							talkWhenAggressiveModeTurnsOn.CheckAndTalk(gameObject);
						}
					}
					previousMode = currentMode;
					// Resting talk runs for states in the close-to-player range; after each line
					// the timer restarts with a new random delay.
					if ((int)state >= NEPTRBehaviour.COMPANION_STATE_CLOSE_TO_PLAYER_FIRST && (int)state <= NEPTRBehaviour.COMPANION_STATE_CLOSE_TO_PLAYER_LAST)
					{
						restingTimeToTalk += Time.deltaTime;
						if (restingTimeToTalk >= restingTimeToTalkEnd)
						{
							talkWhenResting.CheckAndTalk(gameObject);
							restingTimeToTalk = 0;
							restingTimeToTalkEnd = timeToTalkWhenResting.GetRandomVal();
						}
						updateDone = false;
						stateBeforeGroupChecks = state;
						// After the regroup wait times out, the state is chosen again from the
						// distance to the player.
						if (stateBeforeGroupChecks == CompanionState.CLOSE_TO_PLAYER_GROUP_WAIT)
						{
							if (UpdateStateTime())
							{
								SetStateFromCloseEntityDistance(3);
							}
						}
						else
						{
							if (stateBeforeGroupChecks == CompanionState.CLOSE_TO_PLAYER_GROUP)
							{
								// Leaving the player's close area starts following; otherwise an
								// aggressive companion looks for enemies, and once it has stopped
								// moving it begins wandering.
								if (!entityMain.IsInCloseEntityArea(playerReference))
								{
									SetState(CompanionState.FOLLOW_PLAYER);
									updateDone = true;
								}
								else
								{
									if (currentMode == CompanionMode.Aggressive && GotoToEnemyIfThereIsOne())
									{
									}
									else
									{
										if (!entityMain.IsMoving())
										{
											SetRandomWanderState();
											updateDone = true;
										}
									}
								}
							}
						}
						if (updateDone)
						{
							return;
						}
					}
					if (CurrentStateIsWandering())
					{
						// Wandering ends in WAIT once the companion is outside the companions'
						// attack area around the player.
						if (!entityMain.IsInCompanionsAttackArea(playerReference))
						{
							SetState(CompanionState.WAIT);
						}
						else
						{
							if (currentMode == CompanionMode.Aggressive && GotoToEnemyIfThereIsOne())
							{
								return;
							}
							if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF)
							{
								// While pausing, any change in the player's position or yaw breaks
								// the pause; the snapshot is refreshed each frame, so the test
								// compares one frame with the next.
								if (PlayerHasMoved())
								{
									SetStateFromCurrentMode();
								}
								else
								{
									if (UpdateStateTime())
									{
										SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_ON);
									}
									else
									{
										playerPosPrevWhenClose = playerReference.transform.position;
										playerAngleLookingPrevWhenClose = playerReference.transform.rotation.eulerAngles.y;
									}
								}
							}
							else
							{
								// Wandering-on lasts until the companion reaches its point, then
								// it pauses again.
								if (!entityMain.IsMoving())
								{
									SetRandomWanderState();
								}
							}
						}
					}
					else
					{
						stateBeforeActionChecks = state;
						if (stateBeforeActionChecks == CompanionState.WAIT)
						{
							if (UpdateStateTime())
							{
								SetStateFromCurrentMode();
							}
						}
						else
						{
							if (stateBeforeActionChecks == CompanionState.FOLLOW_PLAYER)
							{
								attackCooldownCurrentTime += Time.deltaTime;
								// An attack can start from following only after the cooldown and
								// with a reachable live target; otherwise the trail is
								// recalculated and the move speed is set to 20 for this frame.
								if (attackCooldownCurrentTime > attackCooldownTime && CanAttackEnemyTarget(enemyTarget))
								{
									SetState(CompanionState.ATTACK_ENEMY_TARGET);
									attackCooldownCurrentTime = 0;
								}
								else
								{
									playerPosPrevWhenClose = playerReference.transform.position;
									angleLooking = playerReference.transform.rotation.eulerAngles.y;
									components.SetOriginMoveSpeed(20);
									CalculateNewCircuit();
									this.GotoPlace();
								}
							}
							else
							{
								if (stateBeforeActionChecks == CompanionState.GO_TO_ENEMY_TARGET)
								{
									// Gives up chasing when outside the companions' attack area
									// around the player, turns frustrated when the chase timer
									// ends, and otherwise steers toward the enemy's current
									// position each frame.
									if (!entityMain.IsInCompanionsAttackArea(playerReference))
									{
										SetState(CompanionState.FOLLOW_PLAYER);
									}
									else
									{
										if (UpdateStateTime())
										{
											SetState(CompanionState.ATTACK_FRUSTRATION);
										}
										else if (enemyTarget == null)
										{
											SetStateFromCurrentMode();
										}
										else
										{
											TurnFromPos(enemyTarget.transform.position.x, enemyTarget.transform.position.z);
											entityMain.GotoPlace(enemyTarget.transform.position.x, enemyTarget.transform.position.z);
										}
									}
								}
								else
								{
									if (stateBeforeActionChecks == CompanionState.ATTACK_ENEMY_TARGET)
									{
										// The hit lands once, on the first frame the animation
										// passes hitAnimationsTimeToDamage; the state returns to
										// following when the animation ends.
										if (!tempHitImpacts && entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage)
										{
											Attack();
											tempHitImpacts = true;
										}
										if (!entityMain.CurrentAnimIsPlaying())
										{
											SetState(CompanionState.FOLLOW_PLAYER);
										}
									}
									else
									{
										if (stateBeforeActionChecks == CompanionState.FREE_ATTACK)
										{
											if (!tempHitImpacts && entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage)
											{
												FreeAttack();
												tempHitImpacts = true;
											}
											// Unswapped, the free attack lasts until its animation
											// stops; swapped, it ends when the animation time
											// passes 0.7.
											if ((!swapped && !entityMain.CurrentAnimIsPlaying()) || (swapped && entityMain.GetCurrentAnimTime() > (float)(0.7)))
											{
												SetState(CompanionState.FREE_GOTO_PLACE);
											}
										}
										else
										{
											if (stateBeforeActionChecks == CompanionState.ATTACK_FRUSTRATION)
											{
												// Time spent outside the companions' attack area
												// around the player adds up, and time inside resets
												// it; reaching the limit teleports the companion and
												// ends the frame.
												if (entityMain.IsInCompanionsAttackArea(playerReference))
												{
													if (followPlayerTimeFar != 0)
													{
														followPlayerTimeFar = 0;
													}
												}
												else
												{
													followPlayerTimeFar += Time.deltaTime;
													if (followPlayerTimeFar >= timeToTeleportWhenFarFromPlayerCurrent)
													{
														Teleport(true);
														return;
													}
												}
												// A frustrated companion still attacks at once if
												// the target becomes reachable, otherwise it waits
												// out the timer.
												if (CanAttackEnemyTarget(enemyTarget))
												{
													SetState(CompanionState.ATTACK_ENEMY_TARGET);
												}
												else
												{
													if (UpdateStateTime())
													{
														SetStateFromCurrentMode();
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	public virtual bool CurrentStateIsWandering()
	{
		// True for either wandering state.
		bool ret = state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF;
		if (!ret)
		{
			ret = state == CompanionState.CLOSE_TO_PLAYER_WANDERING_ON;
		}
		return ret;
	}
	public virtual bool UpdateStateTime()
	{
		return UpdateStateTime(stateTimeEnd);
	}
	public virtual bool UpdateStateTime(float timeEnd)
	{
		bool ret;
		// Adds frame time until the end is reached and then stays true without counting further.
		// For example, with timeEnd 2 at 60 frames per second it turns true after about 120
		// frames.
		if (stateTime >= timeEnd)
		{
			ret = true;
		}
		else
		{
			stateTime += Time.deltaTime;
			ret = stateTime >= timeEnd;
		}
		return ret;
	}
	public virtual void ResetGotoPlaceCircuit()
	{
		gotoPlaceIndexCurrent = 0;
		gotoPlaceIndexNext = 0;
	}
	public virtual void CalculateNewCircuit()
	{
		// While swimming, entering or leaving a pool, or in the air, the animation follows that
		// situation instead of walking.
		if (entityMain.IsSwimming() || entityMain.IsEnteringPool() || entityMain.IsLeavingPool() || isOnAir)
		{
			if (entityMain.IsSwimming())
			{
				PlayAnim(idleAnim);
			}
			else
			{
				if (isOnAir && !entityMain.IsEnteringPool() && !PlayerController.GetPlayerRef().IsLadyOn())
				{
					// Fly_Glide plays whenever the current animation is neither Fly nor Fly_Glide,
					// or has stopped; a Fly or Fly_Glide that is still playing is left alone.
					if ((entityMain.GetCurrentAnim() == "Fly" && !entityMain.CurrentAnimIsPlaying()) || ((entityMain.GetCurrentAnim() != "Fly_Glide" && entityMain.GetCurrentAnim() != "Fly") || !entityMain.CurrentAnimIsPlaying()))
					{
						PlayAnim("Fly_Glide");
					}
				}
			}
		}
		else
		{
			// Runs while the target differs from the player's exact position, and turns idle once
			// within 1 unit of a target that is the player's position.
			if (previousPlacePos != playerReference.transform.position)
			{
				PlayAnim(moveAnim);
			}
			else
			{
				if (SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z, previousPlacePos.x, previousPlacePos.z, 1))
				{
					PlayAnim(idleAnim);
				}
			}
		}
		// When the x/z check against distanceFromPlayer fails, the oldest trail point is the
		// target; reaching it within 1 unit pops it and moves on to the next point, and an empty
		// trail means heading straight for the player.
		if (!SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z, playerReference.transform.position.x, playerReference.transform.position.z, distanceFromPlayer))
		{
			if (playerMovements.Length() > 0)
			{
				previousPlacePos = playerMovements.GetPosition(0);
				if (SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z, previousPlacePos.x, previousPlacePos.z, 1))
				{
					playerMovements.Pop();
					if (playerMovements.Length() > 0)
					{
						previousPlacePos = playerMovements.GetPosition(0);
					}
				}
			}
			else
			{
				previousPlacePos = playerReference.transform.position;
			}
		}
		else
		{
			RaycastHit hit;
			hit = default(RaycastHit);
			// A sphere 1.2 times the controller radius is cast toward the player; if the first
			// collider hit is not named "Colision", the trail is reset to the player's current
			// position alone.
			float radius = ((CharacterController)transform.GetComponent(typeof(CharacterController))).radius * (float)(1.2);
			if (Physics.SphereCast(entityMain.transform.position, radius, playerReference.transform.position - entityMain.transform.position, out hit))
			{
				if (hit.collider.gameObject.name != "Colision")
				{
					playerMovements.Clear();
					playerMovements.Add(playerReference.transform.position);
				}
			}
			// Targeting its own position keeps the companion in place while it is close enough.
			previousPlacePos = entityMain.transform.position;
			if (entityMain.IsSwimming() || entityMain.IsEnteringPool() || entityMain.IsLeavingPool() || isOnAir)
			{
				if (entityMain.IsSwimming())
				{
					PlayAnim(idleAnim);
				}
				if (isOnAir && !PlayerController.GetPlayerRef().IsLadyOn())
				{
					if ((entityMain.GetCurrentAnim() == "Fly" && !entityMain.CurrentAnimIsPlaying()) || ((entityMain.GetCurrentAnim() != "Fly_Glide" && entityMain.GetCurrentAnim() != "Fly") || !entityMain.CurrentAnimIsPlaying()))
					{
						PlayAnim("Fly_Glide");
					}
				}
			}
			else
			{
				PlayAnim(idleAnim);
			}
		}
	}
	public virtual void ClearMovements()
	{
		playerMovements.Clear();
	}
	public virtual void CalculateNewMoveSpeed()
	{
		// Interpolates from originalSpeed toward maxSpeedToGetBackClose by how far
		// gotoPlaceIndexCurrentNew is ahead of gotoPlaceIndexCurrent. For example, with
		// originalSpeed 5, max 15, a gap of 1 and a length of 4: 5 + 10 * 1 / 3 ≈ 8.33.
		components.SetOriginMoveSpeed(originalSpeed + ((maxSpeedToGetBackClose - originalSpeed) * (gotoPlaceIndexCurrentNew - gotoPlaceIndexCurrent) / (gotoPlaces.length - 1)));
	}
	public virtual float GetMoveSpeed()
	{
		return originalSpeed;
	}
	public virtual bool GotoPlaceDirectly()
	{
		// True when gotoPlaces is null or has no entries.
		bool ret = gotoPlaces == null;
		if (!ret)
		{
			ret = gotoPlaces.length <= 0;
		}
		return ret;
	}
	public virtual void GotoPlace()
	{
		entityMain.GotoPlace(previousPlacePos.x, previousPlacePos.z);
		if (entityMain.IsMoving())
		{
			// Only turns toward the target when GotoPlace actually started movement.
			entityMain.TurnFromPos(previousPlacePos, false);
		}
	}
	public virtual void PlayAnim(string anim)
	{
		PlayAnim(anim, false);
	}
	public virtual void PlayAnim(string anim, bool forced)
	{
		// Unless forced, asking for the clip that is already current does nothing, so calling it
		// every frame does not restart the animation.
		if (!forced && entityMain.GetCurrentAnim() == anim)
		{
			return;
		}
		entityMain.PlayAnim(anim, false);
	}
	public virtual void SetPlayerReference(GameObject playerRef)
	{
		playerReference = playerRef;
	}
	public virtual void SetAngleLooking(float angle)
	{
		angleLooking = angle;
	}
	public virtual float GetAngleLooking()
	{
		return angleLooking;
	}
	public virtual void TurnFromPos(float posX, float posZ)
	{
		// Yaw in degrees with 0 along +z and 90 along +x; a target 1 unit along +x gives Atan2(1,
		// 0) = 90.
		Turn(Mathf.Atan2(posX - transform.position.x, posZ - transform.position.z) * 180f / Mathf.PI);
	}
	public virtual void Turn(float angle)
	{
		// Stores the angle as well, so Attack and PlayerHasMoved see the direction last turned to.
		SetAngleLooking(angle);
		entityMain.Turn(angle, false);
	}
	public virtual void TurnLikePlayer()
	{
		Turn(playerReference.transform.rotation.eulerAngles.y);
	}
	public virtual void Group()
	{
		Vector3 pos = GetGroupPos();
		TurnFromPos(pos.x, pos.z);
		entityMain.GotoPlace(pos.x, pos.z);
	}
	public virtual Vector3 GetGroupPos()
	{
		// Starts from the player's yaw, adds the offset for side, then a random spread of ±45
		// degrees. Sides not listed add nothing.
		float angle = playerReference.transform.rotation.eulerAngles.y;
		switch (side)
		{
		case CompanionSide.RightFront:
			angle += 45;
			break;
		case CompanionSide.Right:
			angle += 90;
			break;
		case CompanionSide.RightBack:
			angle += 135;
			break;
		case CompanionSide.Back:
			angle += 180;
			break;
		case CompanionSide.LeftBack:
			angle += 225;
			break;
		case CompanionSide.Left:
			angle += 270;
			break;
		case CompanionSide.LeftFront:
			angle += 315;
			break;
		}
		angle += UnityEngine.Random.Range(-45f, 45f);
		// Brings angles above 180 down by 360; for example yaw 350 on Back with no spread gives
		// 530, then 170.
		for (; angle > 180; angle -= 360)
		{
		}
		angle = angle * Mathf.PI / 180f;
		// The distance is random between a quarter and seven eighths of the player's close-entity
		// radius, and sin/cos place it so that angle 0 lies along +z from the player.
		float rand = UnityEngine.Random.Range(((EntityMain)playerReference.GetComponent(typeof(EntityMain))).GetCloseEntityAreaRadius() * 0.25f, ((EntityMain)playerReference.GetComponent(typeof(EntityMain))).GetCloseEntityAreaRadius() * 0.875f);
		Vector3 retPos = playerReference.transform.position;
		retPos.x += Mathf.Sin(angle) * rand;
		retPos.z += Mathf.Cos(angle) * rand;
		return retPos;
	}
	public virtual void SetPosFromGroup()
	{
		Vector3 pos = GetGroupPos();
		Debug.Log("SetPosFromGroup(): " + pos);
		// Lifted 0.3 before AreaScript.getLocation is given the point together with the collision
		// capsule's radius, height, step offset and center.
		pos.y += (float)(0.3);
		transform.position = AreaScript.getLocation(pos, entityMain.GetCollisionAreaRadius(), entityMain.GetCollisionAreaHeight(), entityMain.GetCollisionAreaStepOffset(), entityMain.GetCollisionAreaCenter());
	}
	public virtual void Wander()
	{
		Vector3 pos = GetWanderPos();
		TurnFromPos(pos.x, pos.z);
		entityMain.GotoPlace(pos.x, pos.z);
	}
	public virtual Vector3 GetWanderPos()
	{
		// The arc is centred directly behind the player. With yaw 0 and an arc of 180: -270
		// becomes 90, then a random 0 to 180 gives 90 to 270, and values above 180 wrap to the
		// negative side.
		float angle = playerReference.transform.rotation.eulerAngles.y - wanderingRandomArcSizeFromPlayer * (float)(0.5) - 180f;
		for (; angle < -180; angle += 360)
		{
		}
		angle += UnityEngine.Random.Range(0, wanderingRandomArcSizeFromPlayer);
		for (; angle > 180; angle -= 360)
		{
		}
		angle = angle * Mathf.PI / 180f;
		float rand = UnityEngine.Random.Range(((EntityMain)playerReference.GetComponent(typeof(EntityMain))).GetCloseEntityAreaRadius() * 0.25f, ((EntityMain)playerReference.GetComponent(typeof(EntityMain))).GetCloseEntityAreaRadius() * 0.875f);
		Vector3 retPos = playerReference.transform.position;
		retPos.x += Mathf.Sin(angle) * rand;
		retPos.z += Mathf.Cos(angle) * rand;
		return retPos;
	}
	public virtual bool PlayerHasMoved()
	{
		// True when x, z or the yaw differs; the yaw is compared with angleLooking, not with
		// playerAngleLookingPrevWhenClose.
		return ((playerPosPrevWhenClose.x != playerReference.transform.position.x || playerPosPrevWhenClose.z != playerReference.transform.position.z || angleLooking != playerReference.transform.rotation.eulerAngles.y) ? 1 : 0) != 0;
	}
	public virtual void Teleport(bool dropDissapearEffect)
	{
		// Makes sure the object is active before it is moved.
		gameObject.active = true;
		if (workingWithPlayer)
		{
			int i;
			i = default(int);
			// The vanish burst plays at the old position before the move; the appear burst always
			// plays after it. Each emitter gets a random count based on its minEmission and
			// maxEmission.
			if (dropDissapearEffect)
			{
				i = 0;
				for (; i < teleportDesapparitionPS.Length; i++)
				{
					((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
				}
			}
			SetPosFromGroup();
			i = 0;
			for (; i < teleportApparitionPS.Length; i++)
			{
				((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
			}
			// Always ends in wandering-off, a pause beside the player, since a teleported
			// companion is never in wandering-off at this point.
			SetRandomWanderState();
		}
		else
		{
			// A free companion is not moved, only set to idle.
			SetState(CompanionState.FREE_IDLE);
		}
	}
	public virtual void Respawn()
	{
		// Undoes what dying turned off: life is refilled, the animator and collision checks come
		// back, the default animator is set and a mesh refresh is flagged before the companion
		// teleports next to the player.
		components.ReplenishLife();
		entityMain.ActivateAnimator();
		entityMain.TurnOnCollisionCheck();
		entityMain.SetDefaultAnimator();
		UpdateAnimatorMeshes();
		talkWhenRespawn.CheckAndTalk(gameObject);
		Teleport(false);
	}
	public virtual void Attack()
	{
		// Without a target or a weapon effect the hit is skipped.
		if (enemyTarget == null)
		{
			return;
		}
		Effect effect = components.inventory.weapon.effect;
		if (effect == null)
		{
			return;
		}
		effect.SetCurrentRotation(character.rotation);
		effect.SetCurrentAngle(angleLooking);
		effect.SetTargetsOnlyFromCharacter(components);
		// Aims at the enemy's static center lowered by 0.3, from the reference point that the
		// effect names as its start.
		Vector3 target_chest = ((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position;
		target_chest.y -= (float)(0.3);
		effect.SetCurrentDirection(entityMain.GetCharacterReference(effect.collidedStartLocation).position, target_chest);
		// Bonus damage comes from the main attribute with this weapon, truncated to int.
		effect.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		effect.SetOwner(gameObject);
		effect.SetCriticalChances(chancesToDoCriticalDamage);
		entityMain.SendEffect(effect);
	}
	public virtual void IncreaseAtts(int levelInc, bool dropFeedback)
	{
		int i = 0;
		int j;
		// Raises the level one step at a time; on each odd level reached, the first DAMAGE_BASE
		// modifier of the weapon effect gains a point. From level 4 with levelInc 3, levels 5 and
		// 7 add 2 points in total.
		for (; i < levelInc; i++)
		{
			components.level = components.level + 1;
			if (components.level % 2 != 0)
			{
				j = 0;
				for (; j < components.inventory.weapon.effect.modifiers.Length; j++)
				{
					if (components.inventory.weapon.effect.modifiers[j].modifierType == ModifierType.DAMAGE_BASE)
					{
						components.inventory.weapon.effect.modifiers[j].points++;
						break;
					}
				}
			}
		}
		eStats mainAttributesType;
		int lifeInc = default(int);
		int attInc = default(int);
		mainAttributesType = components.mainAttributesType;
		// Per-level gains: STRENGTH 150 life and 5 attribute points, RANGED 130 and 4, MAGIC 125
		// and 4; other types stay at 0.
		if (mainAttributesType == eStats.STRENGTH)
		{
			lifeInc = 150;
			attInc = 5;
		}
		else
		{
			if (mainAttributesType == eStats.RANGED)
			{
				lifeInc = 130;
				attInc = 4;
			}
			else
			{
				if (mainAttributesType == eStats.MAGIC)
				{
					lifeInc = 125;
					attInc = 4;
				}
			}
		}
		// Both gains are multiplied by the number of levels, so STRENGTH with levelInc 3 adds 450
		// life and 15 attribute points.
		lifeInc *= levelInc;
		attInc *= levelInc;
		components.AddOriginMainAttribute(attInc);
		components.IncreaseLifeMax(lifeInc);
		// Life is refilled only while alive, so a dead companion is not brought back here.
		if (components.IsAlive())
		{
			components.ReplenishLife();
		}
		if (dropFeedback)
		{
			entityMain.DropLevelUpFeedback();
		}
	}
	public virtual void ContinueWorkingWithPlayer()
	{
		SetStateFromCurrentMode();
	}
	public virtual bool IsWorkingWithPlayer()
	{
		return workingWithPlayer;
	}
	public virtual void StopWorkingWithPlayer()
	{
		// With no live entity the switch to idle waits for the next Initialize through
		// needSetIdle.
		if ((bool)entityMain && entityMain.IsAlive())
		{
			SetState(CompanionState.FREE_IDLE);
		}
		else
		{
			needSetIdle = true;
		}
	}
	public virtual bool IsInFreeState()
	{
		return IsAFreeState(state);
	}
	public virtual bool IsAFreeState(CompanionState s)
	{
		// Inclusive range check against COMPANION_STATE_FREE_FIRST and COMPANION_STATE_FREE_LAST.
		bool ret = (int)s >= NEPTRBehaviour.COMPANION_STATE_FREE_FIRST;
		if (ret)
		{
			ret = (int)s <= NEPTRBehaviour.COMPANION_STATE_FREE_LAST;
		}
		return ret;
	}
	public virtual void FreeGotoPos(float posX, float posZ)
	{
		TurnFromPos(posX, posZ);
		// Movement starts before the state changes; FREE_GOTO_PLACE only plays the move animation.
		entityMain.GotoPlace(posX, posZ);
		SetState(CompanionState.FREE_GOTO_PLACE);
	}
	public virtual void FreeStop()
	{
		// Without an entity the idle switch waits for Initialize through needSetIdle.
		if ((bool)entityMain)
		{
			SetState(CompanionState.FREE_IDLE);
		}
		else
		{
			needSetIdle = true;
		}
	}
	public virtual void UpdateDebugParticleSystem()
	{
		// Every 2 seconds of debug time, bursts the vanish effect, moves the transform between two
		// fixed x coordinates and bursts the appear effect. Starting at 0.9, the first jump comes
		// after about 1.1 seconds.
		debugTime += Time.deltaTime;
		if (debugTime >= 2)
		{
			int i;
			i = default(int);
			i = 0;
			for (; i < teleportDesapparitionPS.Length; i++)
			{
				((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
			}
			int rightX;
			Vector3 rightPosition;
			int leftX;
			Vector3 leftPosition;
			if (debugGotoRight)
			{
				rightX = 119;
				rightPosition = transform.position;
				rightPosition.x = rightX;
				transform.position = rightPosition;
				debugGotoRight = false;
			}
			else
			{
				leftX = 112;
				leftPosition = transform.position;
				leftPosition.x = leftX;
				transform.position = leftPosition;
				debugGotoRight = true;
			}
			i = 0;
			for (; i < teleportApparitionPS.Length; i++)
			{
				((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
			}
			debugTime = 0;
		}
	}
	public virtual void CheckMovement()
	{
		// The input only picks a direction: each axis is reduced to -0.1, 0 or 0.1, and the step
		// length comes from the current move speed times frame time.
		float velocity = 0.1f;
		float dirX = 0;
		float dirZ = 0;
		if (Input.GetAxis("Horizontal") > 0)
		{
			dirX = velocity;
		}
		else
		{
			if (Input.GetAxis("Horizontal") < 0)
			{
				dirX = -velocity;
			}
		}
		if (Input.GetAxis("Vertical") > 0)
		{
			dirZ = velocity;
		}
		else
		{
			if (Input.GetAxis("Vertical") < 0)
			{
				dirZ = -velocity;
			}
		}
		if (dirX != 0 || dirZ != 0)
		{
			PlayAnim(moveAnim, true);
			// Yaw from the input direction in degrees; right plus forward gives Atan2(0.1, 0.1),
			// which is 45.
			entityMain.Turn(Mathf.Atan2(dirX, dirZ) * 180 / (float)(3.14159), false);
			float speed = components.GetMoveSpeedCurrent();
			speed *= Time.deltaTime;
			float angle = Mathf.Atan2(dirX, dirZ);
			RaycastHit hit;
			hit = default(RaycastHit);
			// Casts down up to 10 units on the Terrain layer from 3 units above the next step; if
			// nothing is hit the companion does not move.
			if (Physics.Raycast(transform.position + new Vector3(Mathf.Sin(angle) * speed, +3, Mathf.Cos(angle) * speed), -Vector3.up, out hit, 10, (1 << (LayerMask.NameToLayer("Terrain") & 31))))
			{
				// Above the ground the companion sinks 0.01 per frame, and below it snaps up to
				// the hit point, before the horizontal step goes through the collision controller.
				if (transform.position.y > hit.point.y)
				{
					float sunkY;
					Vector3 sunkPosition;
					sunkY = transform.position.y - (float)(0.01);
					sunkPosition = transform.position;
					sunkPosition.y = sunkY;
					transform.position = sunkPosition;
				}
				if (transform.position.y < hit.point.y)
				{
					float groundY;
					Vector3 groundPosition;
					groundY = hit.point.y;
					groundPosition = transform.position;
					groundPosition.y = groundY;
					transform.position = groundPosition;
				}
				entityMain.GetCollisionCheckController().Move(new Vector3(Mathf.Sin(angle) * speed, 0, Mathf.Cos(angle) * speed));
			}
		}
		else
		{
			PlayAnim(idleAnim, true);
		}
	}
	public virtual void CheckAttack()
	{
		// A press starts FREE_ATTACK; LateUpdate then skips input until the attack finishes and
		// moves on to FREE_GOTO_PLACE.
		if (Input.GetButtonDown("Fire1"))
		{
			SetState(CompanionState.FREE_ATTACK);
		}
	}
	public virtual void FreeAttack()
	{
		// Does nothing unless the current target is attackable and the weapon has an effect.
		if (!CanAttackEnemyTarget(enemyTarget))
		{
			return;
		}
		Effect effect = components.inventory.weapon.effect;
		if (effect == null)
		{
			return;
		}
		float startLife;
		startLife = ((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetCharacter().GetLife();
		float angle = character.rotation.eulerAngles.y;
		// Aims at a point 1 unit ahead along the character's yaw, raised to the height of the FREE
		// reference point, from the companion's position at the effect's start-reference height.
		Vector3 currentPos = transform.position + new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad) * 1, 0, Mathf.Cos(angle * Mathf.Deg2Rad) * 1);
		Vector3 target_chest = currentPos;
		target_chest.y += (entityMain.GetCharacterReference(CharacterRefference.FREE).position.y - transform.position.y);
		Vector3 start_point = transform.position;
		start_point.y = entityMain.GetCharacterReference(effect.collidedStartLocation).position.y;
		effect.SetCurrentPos(currentPos);
		effect.SetCurrentRotation(character.rotation);
		effect.SetCurrentAngle(angle);
		effect.SetTargetsOnlyFromCharacter(components);
		effect.SetCurrentDirection(start_point, target_chest);
		effect.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		effect.SetOwner(gameObject);
		effect.SetCriticalChances(chancesToDoCriticalDamage);
		entityMain.SendEffect(effect);
		// The enemy's life is compared before and after the effect is sent; only if it changed is
		// HitToFree called on the enemy's TreeWitchEnemyBehaviour.
		if (startLife != ((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetCharacter().GetLife())
		{
			((TreeWitchEnemyBehaviour)((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetComponent(typeof(TreeWitchEnemyBehaviour))).HitToFree();
		}
	}
	public virtual void Swap()
	{
		// Switches the free attack between Attack_B and Attack_C and changes how its end is
		// detected in LateUpdate.
		swapped = !swapped;
	}
	public virtual bool IsOnAir()
	{
		return isOnAir;
	}
	public virtual void Main()
	{
	}
}
