/*
 * Drives a follower character that survives scene loads and runs a state machine, advanced each
 * frame in LateUpdate, to follow, regroup around, wander near and fight for the player, then die,
 * wait and respawn beside them. Start calls Initialize, which spawns the teleport and death
 * particle emitters and sets the START state. The first LateUpdate then runs StartInUpdate, which
 * registers with the entity manager and teleports next to the player, and Teleport calls InitEquip
 * to pick the first working state. SetState is where entering a state plays its animation, starts
 * or stops movement and rolls the random duration that UpdateStateTime later counts down.
 * Following the player uses a trail of recorded player positions in playerMovements, which
 * CalculateNewCircuit and GotoPlace consume point by point, while freedomMode switches to
 * input-driven attacks on enemyTarget.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The RequireComponent attributes make Unity add these components whenever this script is
/// attached, so the GetComponent calls for EntityMain and AnimationMachine further down can expect
/// to find them on the same object.
/// </summary>
[Serializable]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityAttackAreaCheck))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(AnimationMachine))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityRenderArea))]
public class Symeria : MonoBehaviour
{
    // COMPANION
    private bool needSetIdle = false;
    /// <summary>
    /// Holds the level, inventory weapon, life and move-speed stats. StartInUpdate initializes it
    /// with the equipped weapon, and LateUpdate calls its Update each frame, but only while the
    /// companion works with the player.
    /// </summary>
    public Companion components;
    public Texture portraitImage;
    /// <summary>
    /// SetState keeps this in step with the state: entering a free state clears it and entering any
    /// other state except START sets it. LateUpdate reads it to choose between the player-following
    /// machine and FREE_IDLE.
    /// </summary>
    public bool workingWithPlayer;
    /// <summary>
    /// Passive only follows the player, while Aggressive also hunts the closest enemy near the
    /// player. LateUpdate compares this field with previousMode every frame and plays the matching
    /// mode-change line when they differ.
    /// </summary>
    public CompanionMode currentMode;
    public GameObject respawnParticlesPos;
    /// <summary>
    /// Passed unchanged to effect.SetCriticalChances by both Attack and FreeAttack.
    /// </summary>
    public int chancesToDoCriticalDamage = 10;
    // ANIMATIONS
    public String idleAnim = "idle";
    public String moveAnim = "run";
    public String deathAnim = "death";
    public string[] attackAnims;
    /// <summary>
    /// Animation time after which an attack state deals its single hit, with tempHitImpacts
    /// blocking a second hit in the same swing. With 0.55, damage goes out on the first frame where
    /// GetCurrentAnimTime returns more than 0.55.
    /// </summary>
    public float hitAnimationsTimeToDamage = 0.55f;
    // TALK ON AIR
    public RangeFloat timeToTalkWhenResting;
    public TalkOnAirSystem talkWhenResting;
    public TalkOnAirSystem talkWhenPassiveModeTurnsOn;
    public TalkOnAirSystem talkWhenAggressiveModeTurnsOn;
    public TalkOnAirSystem talkWhenAttack;
    public TalkOnAirSystem talkWhenBeingHurt;
    public TalkOnAirSystem talkWhenDie;
    public TalkOnAirSystem talkWhenRespawn;
    // TELEPORT
    public GameObject[] teleportDesapparitionPSPrefabs;
    public GameObject[] teleportApparitionPSPrefabs;
    public GameObject[] deadDisapparationPSPrefabs;
    /// <summary>
    /// Sets the size of the gotoPlaces array in Initialize, and CalculateNewMoveSpeed divides by
    /// that array's length minus one.
    /// </summary>
    public int maxGotoPlacesQuantity = 4;
    public float targetDistanceToCalculateNextPlace = 1.0f;
    /// <summary>
    /// Upper end of the speed interpolation in CalculateNewMoveSpeed, which starts from
    /// originalSpeed.
    /// </summary>
    public int maxSpeedToGetBackClose = 15;
    // WANDERING
    public float wanderingRandomArcSizeFromPlayer = 180.0f;
    /// <summary>
    /// Becomes the origin move speed on entering CLOSE_TO_PLAYER_WANDERING_ON. SetState puts
    /// originalSpeed back on the next state change away from that state.
    /// </summary>
    public float wanderSpeed = 3.75f;
    // TIMES & MODES
    public RangeFloat timeResting;
    public RangeFloat timeToTeleportWhenFarFromPlayer;
    public RangeFloat timeCloseFromFarToGroup;
    public RangeFloat timeToRegroupWhenPlayerMoves;
    public RangeFloat timeTryingToAttackEnemy;
    public RangeFloat timeAttackFrustration;
    public RangeFloat timeDeadCorpseToDissapear;
    public RangeFloat timeDeadDissapearedToRespawn;
    public RangeFloat timeWanderingOff;
    /// <summary>
    /// GetGroupPos turns this into an angle offset from the player's facing, in steps of 45
    /// degrees.
    /// </summary>
    public CompanionSide side;
    /// <summary>
    /// In CalculateNewCircuit, the companion follows the trail while it is outside this radius of
    /// the player and stands still inside it.
    /// </summary>
    public float distanceFromPlayer = 2.0f;
    public bool DEBUG_NEW_PLACE = false;
    /// <summary>
    /// When set, SetState returns before changing anything, and LateUpdate only runs
    /// UpdateDebugParticleSystem after its early checks.
    /// </summary>
    public bool DEBUG_TELEPORT_PART_SYS = false;
    public EntityMain entityMain;
    /// <summary>
    /// The Character child found under EntityCommonAtts. Its rotation aims the attack effects, and
    /// FOLLOW_PLAYER flattens its height to zero while on the ground.
    /// </summary>
    public Transform character;
    /// <summary>
    /// Movement particle emitter under the character. Most standing, attacking and dying states
    /// switch its emission off.
    /// </summary>
    private ParticleEmitter particlesMove;
    // STATES
    public CompanionState state;
    /// <summary>
    /// Integer bounds compared against (int)state: values 2 to 6 count as close-to-player states
    /// and 14 to 15 as free states. These range checks depend on CompanionState keeping those
    /// states contiguous and in that order.
    /// </summary>
    [NonSerialized]
    static int COMPANION_STATE_CLOSE_TO_PLAYER_FIRST = 2;
    [NonSerialized]
    static int COMPANION_STATE_CLOSE_TO_PLAYER_LAST = 6;
    [NonSerialized]
    static int COMPANION_STATE_FREE_FIRST = 14;
    [NonSerialized]

    static int COMPANION_STATE_FREE_LAST = 15;
    /// <summary>
    /// The mode seen on the previous frame. Initialize copies currentMode into it so that no
    /// mode-change line plays on the first frame.
    /// </summary>
    private CompanionMode previousMode;
    private GameObject playerReference;
    /// <summary>
    /// stateTime counts up from zero in UpdateStateTime until it reaches stateTimeEnd, which
    /// SetState rolls when a timed state begins.
    /// </summary>
    private float stateTime;
    private float stateTimeEnd;
    /// <summary>
    /// Resting-line timer: it accumulates frame time in close-to-player states and triggers
    /// talkWhenResting once it reaches restingTimeToTalkEnd.
    /// </summary>
    private float restingTimeToTalk;
    private float restingTimeToTalkEnd;
    /// <summary>
    /// Time spent outside the companions' attack area while in ATTACK_FRUSTRATION. Reaching
    /// timeToTeleportWhenFarFromPlayerCurrent teleports the companion back to the group.
    /// </summary>
    private float followPlayerTimeFar;
    private float followPlayerTimeInCloseArea;
    private float timeCloseFromFarToGroupCurrent;
    private float timeToTeleportWhenFarFromPlayerCurrent;
    /// <summary>
    /// Sized in Initialize; its length sets the divisor in CalculateNewMoveSpeed, and
    /// GotoPlaceDirectly tests it for null or emptiness.
    /// </summary>
    private Array gotoPlaces;
    private int gotoPlaceIndexCurrent;
    private int gotoPlaceIndexNext;
    private int gotoPlaceIndexCurrentNew;
    private float gotoPlaceTimeCurrent;
    /// <summary>
    /// Current XZ movement target fed to GotoPlace. CalculateNewCircuit sets it from the trail or
    /// the player, and in freedom mode it eases toward enemyTarget.
    /// </summary>
    public Vector3 previousPlacePos;
    private float angleLooking;
    /// <summary>
    /// Set once an attack swing has dealt its damage, and cleared when an attack state is entered,
    /// so each animation hits at most once.
    /// </summary>
    private bool tempHitImpacts = false;
    /// <summary>
    /// Index into attackAnims for ATTACK_ENEMY_TARGET. Entering from another state resets it to 0,
    /// and re-entering advances it with wrap-around, so with three animations successive swings
    /// play 0, 1, 2, 0.
    /// </summary>
    private int currentAnimHitIndex;
    private float playerAngleLookingPrevWhenClose;
    /// <summary>
    /// Snapshot of the player position that PlayerHasMoved compares against. LateUpdate also
    /// records a new trail point only when both X and Z differ from it.
    /// </summary>
    private Vector3 playerPosPrevWhenClose;
    // TELEPORT PARTICLE SYSTEM
    private Transform[] teleportDesapparitionPS;
    private Transform[] teleportApparitionPS;
    private Transform[] deadDisapparationPS;
    // ENEMY TARGET
    private GameObject enemyTarget;
    // SPEED CHANGE
    private ShockOn prevShock;
    /// <summary>
    /// Life from the previous frame, truncated to an int. A drop below it makes the companion play
    /// its hurt line.
    /// </summary>
    private int prevHealth;
    /// <summary>
    /// Timer for the debug teleport loop. Starting at 0.9 makes the first jump come 1.1 seconds in,
    /// and every later jump comes 2 seconds after the one before.
    /// </summary>
    private float debugTime = 0.9f;
    private bool debugGotoRight = false;
    /// <summary>
    /// Base move speed read in StartInUpdate from the origin stats. Wandering and
    /// CalculateNewMoveSpeed measure against it, and GetMoveSpeed reports it.
    /// </summary>
    private float originalSpeed;
    // COMBAT PLUGIN
    private float followingSpeed;
    private bool hasToUpdateAnimatorMeshes = false;
    /// <summary>
    /// Queue of player positions, oldest at index 0. CalculateNewCircuit walks the companion
    /// through them in order and pops each one once it is reached.
    /// </summary>
    private PlayerMovements playerMovements = new PlayerMovements();
    // FREEDOM MODE
    public bool freedomMode = false;
    /// <summary>
    /// Chooses the free attack animation, Attack_B when false and Attack_C when true. It also
    /// changes how FREE_ATTACK decides the swing is over.
    /// </summary>
    private bool swapped = false;
    // FEEDBACK
    private float fallingTime;
    // ON AIR
    private bool isOnAir;
    // NEW EQUIP SYSTEM
    private bool initialized;
    /// <summary>
    /// Set only after the delay in TimedEnableSwap and cleared at once by EnableSwap(false);
    /// CanSwap also requires the companion to be out of the pool.
    /// </summary>
    private bool canSwap;

    public float fallingTotalTime = 6;
    public float fallingVelocity = 0.6f;
    public float knockBackFactor;
    
    // COMPANION
    public virtual void EnableSwap(bool swapEnabled, float waitingTime)
    {
        // Enabling goes through a coroutine so swapping stays off for waitingTime seconds first.
        // Disabling takes effect immediately, but a coroutine that was already waiting still sets
        // the flag to true when its delay ends.
        if (swapEnabled)
            StartCoroutine(TimedEnableSwap(waitingTime));
        else
            canSwap = false;
    }
    
    public virtual IEnumerator TimedEnableSwap(float waitingTime)
    {
        // WaitForSeconds uses scaled game time, so pausing the time scale also pauses this delay.
        yield return new WaitForSeconds(waitingTime);
        canSwap = true;
    }
    
    public virtual bool CanSwap()
    {
        // Swapping is allowed only after the enable delay and while the companion is not swimming
        // or entering or leaving a pool.
        return canSwap && !entityMain.IsSwimming() && !entityMain.IsEnteringPool() &&
               !entityMain.IsLeavingPool();
    }
    
    public virtual void CompanionBehaviour()
    {
        // Clears a pending idle request without applying it.
        needSetIdle = false;
    }
    
    public virtual void Start()
    {
        // Initialize runs before the companion is handed to CompanionManager, so the manager
        // receives it with its emitters, talk systems and START state already set up.
        Initialize();
        CompanionManager.addCompanion(this);
    }
    
    public virtual void Initialize()
    {
        // Caches EntityMain; nearly every movement, animation and combat call below goes through
        // this reference.
        entityMain = (EntityMain)GetComponent(typeof(EntityMain));
        gotoPlaces = new Array(maxGotoPlacesQuantity);
        // Transform.Find returns null when a child is missing, and these lines dereference the
        // result. The object therefore needs EntityCommonAtts/Character/MoveParticles and a
        // SpecificParticleSystems child holding the three emitter anchors.
        Transform commonAtts = transform.Find("EntityCommonAtts");
        character = commonAtts.transform.Find("Character");
        particlesMove = (ParticleEmitter)character.Find("MoveParticles").GetComponent(typeof(ParticleEmitter));
        Transform specificParticleSystems = transform.Find("SpecificParticleSystems");
        teleportDesapparitionPS =
            new Transform[teleportDesapparitionPSPrefabs.Length];
        int k = 0;
        GameObject particleSystemGameObject;
        // Creates one emitter per prefab at the anchor's position and parents it there so it moves
        // with the companion. Emission is switched off so that particles appear only in the
        // explicit Emit bursts fired by Teleport and the debug loop.
        while (k < teleportDesapparitionPS.Length)
        {
            particleSystemGameObject =
                (GameObject)Instantiate(teleportDesapparitionPSPrefabs[k], transform.position, transform.rotation);
            teleportDesapparitionPS[k] = particleSystemGameObject.transform;
            teleportDesapparitionPS[k].parent = specificParticleSystems.Find("TeleportDesapparition");
            teleportDesapparitionPS[k].position = specificParticleSystems.Find("TeleportDesapparition").position;
            ((ParticleEmitter)teleportDesapparitionPS[k].GetComponent(typeof(ParticleEmitter))).emit = false;
            k++;
        }

        teleportApparitionPS = new Transform[teleportApparitionPSPrefabs.Length];
        k = 0;
        while (k < teleportApparitionPS.Length)
        {
            particleSystemGameObject =
                (GameObject)Instantiate(teleportApparitionPSPrefabs[k], transform.position, transform.rotation);
            teleportApparitionPS[k] = particleSystemGameObject.transform;
            teleportApparitionPS[k].parent = specificParticleSystems.Find("TeleportApparition");
            teleportApparitionPS[k].position = specificParticleSystems.Find("TeleportApparition").position;
            ((ParticleEmitter)teleportApparitionPS[k].GetComponent(typeof(ParticleEmitter))).emit = false;
            k++;
        }

        deadDisapparationPS = new Transform[deadDisapparationPSPrefabs.Length];
        k = 0;
        while (k < deadDisapparationPS.Length)
        {
            particleSystemGameObject =
                (GameObject)Instantiate(deadDisapparationPSPrefabs[k], transform.position, transform.rotation);
            deadDisapparationPS[k] = particleSystemGameObject.transform;
            deadDisapparationPS[k].parent = specificParticleSystems.Find("DeadDisapparation");
            deadDisapparationPS[k].position = specificParticleSystems.Find("DeadDisapparation").position;
            ((ParticleEmitter)deadDisapparationPS[k].GetComponent(typeof(ParticleEmitter))).emit = false;
            k++;
        }

        // Applies a StopWorkingWithPlayer or FreeStop request that came in while the companion was
        // dead or had no EntityMain yet, by dropping out of working with the player.
        if (needSetIdle)
        {
            workingWithPlayer = false;
            needSetIdle = false;
        }

        previousMode = currentMode;
        // Starts the talk systems for resting, attack, hurt, death and respawn lines; the two
        // mode-change systems are only called through CheckAndTalk.
        talkWhenResting.Start();
        talkWhenAttack.Start();
        talkWhenBeingHurt.Start();
        talkWhenDie.Start();
        talkWhenRespawn.Start();
        restingTimeToTalk = 0;
        // Rolls the first interval before a resting line, so the companion does not talk on its
        // first close-to-player frame.
        restingTimeToTalkEnd = timeToTalkWhenResting.GetRandomVal();
        prevShock = ShockOn.NONE;
        // Only raises a flag; the weapon mesh is re-equipped on the first LateUpdate that passes
        // the START check.
        UpdateAnimatorMeshes();

        // If a player exists, registers as its directCompanion and levels up to match it. For
        // example, companion level 3 and player level 5 give IncreaseAtts(2, false), which adds
        // 100 maximum life without playing level-up feedback.
        GameObject player = PlayerController.getPlayer();

        if (player != null)
        {
            PlayerController pc = player.GetComponent<PlayerController>();

            if (pc != null)
            {
                pc.directCompanion = this;
                int curLevel = pc.components.level;

                if (components.level < curLevel)
                    IncreaseAtts(curLevel - components.level, false);
            }
        }

        // START only turns the move particles off and leaves workingWithPlayer alone. The first
        // LateUpdate that sees it runs StartInUpdate, which is what actually places the companion.
        SetState(CompanionState.START);
    }
    
    /// <summary>
    /// Because Awake marks the object to survive loads, each new scene re-places the companion
    /// beside the player without a disappear burst.
    /// </summary>
    public virtual void OnLevelWasLoaded()
    {
        Teleport(false);
    }
    
    public virtual void Awake()
    {
        // Keeps the companion and its children alive across scene changes; OnLevelWasLoaded then
        // re-places it.
        DontDestroyOnLoad(this.gameObject);
    }
    
    public virtual void UpdateAnimatorMeshes()
    {
        // Deferred so that LateUpdate performs the CharacterEquiper reset once, after the animator
        // exists.
        hasToUpdateAnimatorMeshes = true;
    }
    
    /// <summary>
    /// Registers this game object with the scene's EntityManager; StartInUpdate calls it on the
    /// first update.
    /// </summary>
    public virtual void AddToManager()
    {
        ((EntityManager)EntityManager.getManager().GetComponent(typeof(EntityManager))).AddCompanion(gameObject);
    }
    
    public virtual void StartInUpdate()
    {
        // Order matters here: the components are initialized with the equipped weapon before
        // origin speed and final life are read as baselines. Teleport then places the companion,
        // initialized turns on off-terrain fall detection, and swapping unlocks after 2 seconds.
        components.Initialize(components.inventory.weapon);
        originalSpeed = components.GetOriginStats().move.speed;
        prevHealth = (int)components.GetFinalLife();
        AddToManager();
        Teleport(false);
        initialized = true;
        EnableSwap(true, 2);
    }
    
    public virtual void InitEquip()
    {
        // Skipped entirely while any of these four player modes is on, leaving the current state
        // and equipment as they are.
        if (!PlayerController.GetPlayerRef().IsLadyOn() &&
            !PlayerController.GetPlayerRef().IsArmored() &&
            !PlayerController.GetPlayerRef().IsStillOn() &&
            !PlayerController.GetPlayerRef().IsGodModeOn())
        {
            // A working companion re-derives its state from the mode, and one that is not working
            // goes to FREE_IDLE.
            if (workingWithPlayer)
                SetStateFromCurrentMode();
            else
                SetState(CompanionState.FREE_IDLE);

            // Both branches mirror the player's mask and rubber-ring visibility on the companion's
            // model and hide the ninja star; only the path to the star differs with IsFinn.
            if (PlayerController.GetPlayerRef().IsFinn())
            {
                (((AnimationMachine) transform
                    .GetComponent(typeof(AnimationMachine))).animator.transform.Find("Mask_1")).active =
                    PlayerController.GetPlayerRef().HasMaskOn();
                (((AnimationMachine) transform
                    .GetComponent(typeof(AnimationMachine))).animator.transform.Find("LifeGuard")).active =
                    PlayerController.GetPlayerRef().HasRubberRing();
                (((AnimationMachine) transform
                        .GetComponent(typeof(AnimationMachine))).animator.transform
                    .Find("Ninja_star")).active = false;
            }
            else
            {
                (((AnimationMachine) transform
                    .GetComponent(typeof(AnimationMachine))).animator.transform.Find("Mask_1")).active =
                    PlayerController.GetPlayerRef().HasMaskOn();
                (((AnimationMachine) transform
                    .GetComponent(typeof(AnimationMachine))).animator.transform.Find("LifeGuard")).active =
                    PlayerController.GetPlayerRef().HasRubberRing();
                (((AnimationMachine) transform
                        .GetComponent(typeof(AnimationMachine))).animator.transform
                    .Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star"))
                    .active = false;
            }

            // Gives the hand equipper the player's active hand, then disables it again unless a
            // map is loading.
            HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());

            if (!PlayerController.GetPlayerRef().IsLoadingMap())
                HandEquipper.Get().DisableHand();
        }
    } // InitEquip()
    
    public virtual void SetState(CompanionState newState)
    {
        // In debug particle mode the state, including the state field itself, is frozen.
        if (DEBUG_TELEPORT_PART_SYS) return;

        // START only stops particles. Every other state first syncs workingWithPlayer from whether
        // the new state lies in the free range.
        if (newState == CompanionState.START)
            particlesMove.emit = false;
        else
        {
            if (IsAFreeState(newState)) 
            {
                if (workingWithPlayer) workingWithPlayer = false;
            }
            else 
            {
                if (!workingWithPlayer) workingWithPlayer = true;
            }
            
            // Undoes the wanderSpeed override before any switch. Re-entering
            // CLOSE_TO_PLAYER_WANDERING_ON restores originalSpeed and then sets wanderSpeed again
            // below.
            if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_ON)
                components.SetOriginMoveSpeed(originalSpeed);
            
            switch (newState)
            {
                // Standing rest of random length; LateUpdate re-derives the state from the mode
                // once it elapses.
                case CompanionState.WAIT:
                    stateTime = 0;
                    PlayAnim(idleAnim);
                    stateTimeEnd =
                        timeResting.GetRandomVal();
                    particlesMove.emit = false;
                    break;
                // Stops movement and records the player position and yaw, then waits a random time
                // before LateUpdate rechecks the distance to the player.
                case CompanionState.CLOSE_TO_PLAYER_GROUP_WAIT:
                    entityMain.StopGoto();
                    PlayAnim(idleAnim);
                    playerPosPrevWhenClose = playerReference.transform.position;
                    angleLooking = playerReference.transform.rotation.eulerAngles.y;
                    stateTime = 0;
                    stateTimeEnd =
                        timeToRegroupWhenPlayerMoves.GetRandomVal();
                    particlesMove.emit = false;
                    break;
                // Walks to a random spot around the player chosen by Group. It shows the idle
                // animation while swimming, since moving in water shows no run cycle.
                case CompanionState.CLOSE_TO_PLAYER_GROUP:
                    Group();
                    if (!entityMain.IsSwimming()) 
                        PlayAnim(moveAnim);
                    else 
                        PlayAnim(idleAnim);
                    break;
                // Stands facing the player's direction and snapshots the player position and yaw,
                // so LateUpdate can end the pause early when the player moves.
                case CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF:
                    entityMain.StopGoto();
                    TurnLikePlayer();
                    PlayAnim(idleAnim);
                    playerPosPrevWhenClose = playerReference.transform.position;
                    playerAngleLookingPrevWhenClose = playerReference.transform.rotation.eulerAngles.y;
                    stateTime = 0;
                    stateTimeEnd =
                        timeWanderingOff.GetRandomVal();
                    particlesMove.emit = false;
                    break;
                // Walks to a random point behind the player at wanderSpeed; LateUpdate toggles
                // back to standing once movement stops.
                case CompanionState.CLOSE_TO_PLAYER_WANDERING_ON:
                    Wander();
                    if (!entityMain.IsSwimming()) 
                        PlayAnim(moveAnim);
                    else 
                        PlayAnim(idleAnim);

                    components.SetOriginMoveSpeed(wanderSpeed);
                    break;
                // Picks a target from the trail and starts moving toward it. The player snapshot
                // is taken between those two steps so PlayerHasMoved starts from the current
                // position.
                case CompanionState.FOLLOW_PLAYER:
                    CalculateNewCircuit();
                    playerPosPrevWhenClose = playerReference.transform.position;
                    angleLooking = playerReference.transform.rotation.eulerAngles.y;
                    GotoPlace();
                    break;
                // Requires a non-null enemyTarget. The companion faces the target and walks to it
                // for a random time before giving up into ATTACK_FRUSTRATION.
                case CompanionState.GO_TO_ENEMY_TARGET:
                    TurnFromPos(
                        enemyTarget.transform.position.x,
                        enemyTarget.transform.position.z);
                    entityMain.GotoPlace(
                        enemyTarget.transform.position.x,
                        enemyTarget.transform.position.z);
                    PlayAnim(moveAnim);
                    stateTime = 0;
                    stateTimeEnd = timeTryingToAttackEnemy.GetRandomVal();
                    break;
                case CompanionState.ATTACK_ENEMY_TARGET:
                    entityMain.StopGoto();
                    tempHitImpacts = false;

                    // The state field still holds the old state at this point, so the comparison
                    // tells a first swing from a repeated one.
                    if (state != CompanionState.ATTACK_ENEMY_TARGET)
                        currentAnimHitIndex = 0;
                    else
                    {
                        currentAnimHitIndex++;
                        if (currentAnimHitIndex >= attackAnims.Length)
                            currentAnimHitIndex = 0;
                    }

                    // Forced so that the same animation restarts when only one attack animation
                    // exists or the index comes back to it.
                    PlayAnim(attackAnims[currentAnimHitIndex], true);
                    TurnFromPos(
                        enemyTarget.transform.position.x,
                        enemyTarget.transform.position.z);
                    particlesMove.emit = false;
                    talkWhenAttack.CheckAndTalk(gameObject);
                    break;
                // Input-driven attack for freedom mode. The animation comes from swapped and is
                // forced to restart on each press.
                case CompanionState.FREE_ATTACK:
                    entityMain.StopGoto();
                    tempHitImpacts = false;

                    if (state != CompanionState.FREE_ATTACK)
                        currentAnimHitIndex = 0;
                    else
                    {
                        currentAnimHitIndex++;
                        if (currentAnimHitIndex >= attackAnims.Length)
                            currentAnimHitIndex = 0;
                    }

                    if (!swapped)
                        PlayAnim("Attack_B", true);
                    else
                        PlayAnim("Attack_C", true);
                    particlesMove.emit = false;
                    break;
                // Stands idle for a random time and rolls the teleport timeout used while it waits
                // far from the player.
                case CompanionState.ATTACK_FRUSTRATION:
                    entityMain.StopGoto();
                    PlayAnim(idleAnim);
                    stateTime = 0;
                    stateTimeEnd =
                        timeAttackFrustration.GetRandomVal();
                    timeToTeleportWhenFarFromPlayerCurrent =
                        timeToTeleportWhenFarFromPlayer.GetRandomVal();
                    particlesMove.emit = false;
                    break;
                // Collision checks are switched off so the dying body no longer blocks or receives
                // contact.
                case CompanionState.DYING:
                    entityMain.StopGoto();
                    PlayAnim(deathAnim);
                    entityMain.TurnOffCollisionCheck();
                    particlesMove.emit = false;
                    talkWhenDie.CheckAndTalk(gameObject);
                    break;
                case CompanionState.DEAD_WAITING_TO_DISSAPEAR:
                    stateTime = 0;
                    stateTimeEnd =
                        timeDeadCorpseToDissapear.GetRandomVal();
                    break;
                // Deactivating the animator hides the body until Respawn turns it back on.
                case CompanionState.DISSAPEAR_WAITING_TO_RESPAWN:
                    stateTime = 0;
                    stateTimeEnd =
                        timeDeadDissapearedToRespawn.GetRandomVal();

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
                // The fall timer restarts; LateUpdate returns the companion to the player once it
                // passes 1 second.
                case CompanionState.FALL:
                    fallingTime = 0;
                    PlayAnim("Fall_Loop");
                    break;
                // Plays the cheer only on entry, so repeated CHEER requests do not restart the
                // animation.
                case CompanionState.CHEER:
                    if (state != newState)
                    {
                        entityMain.StopGoto();
                        PlayAnim("Cheer_A");
                    } // if

                    break;
                case CompanionState.DANCE:
                    PlayAnim("Dance");
                    break;
                default:
                    particlesMove.emit = false;
                    break;
            } // switch
        } // if-else

        // Assigned after the switch, so every case above compares state against the state being
        // left.
        state = newState;
    }
    
    /// <summary>
    /// Re-enters the current state to rerun its entry actions, such as new timers, a new group spot
    /// or the next attack animation.
    /// </summary>
    public virtual void ResetState()
    {
        SetState(state);
    }
    
    public virtual CompanionState GetState()
    {
        return state;
    }
    
    /// <summary>
    /// A plain toggle: from standing-wandering it starts moving, and from any other state it goes
    /// to standing-wandering.
    /// </summary>
    public virtual void SetRandomWanderState()
    {
        if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF)
            SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_ON);
        else
            SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF);
    }
    
    public virtual void SetStateFromCurrentMode()
    {
        // Passive follows the player; Aggressive first tries the closest enemy near the player and
        // falls back to following when there is none.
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
        } // switch
    }
    
    public virtual void SetStateFromCloseEntityDistance()
    {
        // Both distance outcomes lead to FOLLOW_PLAYER.
        SetStateFromCloseEntityDistance((int)CompanionState.FOLLOW_PLAYER, (int)CompanionState.FOLLOW_PLAYER);
    }
    
    public virtual void SetStateFromCloseEntityDistance(int stateWhenClose)
    {
        SetStateFromCloseEntityDistance((int)CompanionState.FOLLOW_PLAYER, (int)CompanionState.FOLLOW_PLAYER);
    }
    
    public virtual void SetStateFromCloseEntityDistance(int stateWhenClose, int stateWhenFar)
    {
        // Uses the companion's close-entity area test against the player to pick between the two
        // given states.
        if (entityMain.IsInCloseEntityArea(playerReference))
            SetState((CompanionState)stateWhenClose);
        else
            SetState((CompanionState)stateWhenFar);
    }
    
    public virtual void SetStateFromCloseEnemies(GameObject enemyToAttack)
    {
        // No enemy clears any old target before following, so a stale target is not chased later.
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
        // Checked in order: an alive target inside the attack area is attacked at once, a null
        // target leads back to following, and any other target, dead or out of reach, is chased
        // with GO_TO_ENEMY_TARGET.
        if (CanAttackEnemyTarget(enemyTarget))
            SetState(CompanionState.ATTACK_ENEMY_TARGET);
        else if (enemyTarget == null)
        {
            ResetTargetEnemy();
            SetStateFromCloseEntityDistance();
        }
        else
            SetState(CompanionState.GO_TO_ENEMY_TARGET);
    }
    
    public virtual bool CanAttackEnemyTarget(GameObject enemyToAttack)
    {
        // A target qualifies only if it exists, its EntityMain reports it alive and it overlaps
        // this companion's attack area.
        return enemyToAttack != null
               &&
               ((EntityMain) enemyToAttack.GetComponent(typeof(EntityMain))).IsAlive()
               &&
               entityMain.AttackAreaCollidesWithEntity(enemyToAttack);
    }
    
    public virtual GameObject GetClosestEnemy()
    {
        // The search is centred on the player and uses the player's companions-attack radius, so
        // it finds enemies near the player rather than near the companion.
        if (playerReference == null)
            return null;
        return entityMain.GetClosestEnemyInArea(playerReference.transform.position,
            ((EntityMain) playerReference.GetComponent(typeof(EntityMain))).GetCompanionsAttackAreaRadius());
    }

    public virtual bool GotoToEnemyIfThereIsOne()
    {
        // Returns true only when it has handed control to an enemy-based state, letting callers
        // stop their own transitions for this frame.
        GameObject closestEnemy = GetClosestEnemy();

        if (closestEnemy != null) {
            SetStateFromCloseEnemies(closestEnemy);
            return true;
        } // if

        return false;
    } // GotoToEnemyIfThereIsOne()

    public virtual void LateUpdate()
    {
        // Freedom mode skips the whole companion state machine while not swinging. The companion
        // is pinned to height 0 and either fights the target or closes in on it.
        if (freedomMode && state != CompanionState.FREE_ATTACK)
        {
            Vector3 pos;
            pos = transform.position;
            pos.y = 0;
            transform.position = pos;

            // Within 1.7 units the companion stands idle facing the target and polls for the
            // attack button. Otherwise previousPlacePos eases toward the target by 9 times the
            // frame time, about 0.15 of the remaining gap per frame at 60 fps.
            if ((enemyTarget.transform.position - transform.position).magnitude <= 1.7f)
            {
                if (entityMain.GetCurrentAnim() != "Idle" || !entityMain.CurrentAnimIsPlaying())
                    PlayAnim("Idle");
                if (enemyTarget != null)
                    entityMain.TurnFromPos(enemyTarget.transform.position.x, enemyTarget.transform.position.z, false);
                CheckAttack();
            }
            else
            {
                previousPlacePos = Vector3.Lerp(previousPlacePos, enemyTarget.transform.position,
                    Time.deltaTime * 9);
                GotoPlace();
            }
        } 
        else 
        {

            // Adds a trail point only when the player's X and Z both differ from the snapshot.
            // FOLLOW_PLAYER refreshes that snapshot each frame, so while following, each
            // qualifying frame adds one point.
            if (playerReference != null)
                if (playerPosPrevWhenClose.x != playerReference.transform.position.x)
                        if (playerPosPrevWhenClose.z != playerReference.transform.position.z)
                        playerMovements.Add(playerReference.transform.position);

            // Casts 10 units straight down from half a unit above the companion and hits only the
            // Terrain layer.
            RaycastHit hit = new RaycastHit();
            if(!PlayerController.GetPlayerRef().IsLadyOn())
                if (state != CompanionState.FALL || !entityMain.IsSwimming() ||
                    !entityMain.IsEnteringPool() || !entityMain.IsLeavingPool())
                    if (Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), -Vector3.up,
                        out hit, 10, 1 << LayerMask.NameToLayer("Terrain")))
                    {
                        // Above the ground, the companion sinks by the player's falling velocity
                        // each frame and counts as airborne.
                        if (transform.position.y > hit.point.y)
                        {
                            float yFalling;
                            yFalling = transform.position.y -
                                       PlayerController.GetPlayerRef()
                                           .GetFallingVelocity(!entityMain.IsFlying());
                            Vector3 pos;
                            pos = transform.position;
                            pos.y = yFalling;
                            transform.position = pos;
                            isOnAir = true;
                        }

                        // Below the ground it snaps up onto the hit point and counts as grounded
                        // again.
                        if (transform.position.y < hit.point.y)
                        {
                            float yFalling = hit.point.y;
                            Vector3 pos;
                            pos = transform.position;
                            pos.y = yFalling;
                            transform.position = pos;
                            isOnAir = false;
                        }
                    } // if
                    else
                    {
                        // With no terrain underneath, the companion keeps sinking. Once
                        // StartInUpdate has run and it was airborne, dropping below -0.1 starts
                        // the FALL recovery.
                        float yFalling = transform.position.y -
                                         PlayerController.GetPlayerRef().GetFallingVelocity(!entityMain.IsFlying());
                        Vector3 pos;
                        pos = transform.position;
                        pos.y = yFalling;
                        transform.position = pos;
                        
                        if (initialized && isOnAir)
                        {
                            if (transform.position.y < -0.1f)
                            {
                                isOnAir = false;
                                SetState(CompanionState.FALL);
                            }
                        }
                    } // else

            // While the animation machine drives the entity, the trail is cleared so no stale
            // player positions are replayed afterwards.
            if (entityMain.animationMachineHasControl) 
            {
                ClearMovements();
                return;
            } // if

            // First-frame setup runs here instead of in Start, after the other components have had
            // their own Start.
            if (state == CompanionState.START)
            {
                StartInUpdate();
                return;
            } // if

            // Handles the flag from UpdateAnimatorMeshes once: it finds the CharacterEquiper under
            // the animator, resets it and puts the inventory weapon mesh on.
            if (hasToUpdateAnimatorMeshes)
            {
                hasToUpdateAnimatorMeshes = false;
                CharacterAnimator characterAnimator =
                    ((CharacterAnimator) gameObject.GetComponentInChildren(typeof(CharacterAnimator)));
                if (characterAnimator != null)
                {
                    Transform anim = characterAnimator.getAnimator();
                    if (anim != null)
                    {
                        CharacterEquiper eq =
                            ((CharacterEquiper) anim.GetComponentInChildren(typeof(CharacterEquiper)));
                        if (eq != null)
                        {
                            eq.setDefault();
                            eq.setWeapon(components.inventory.weapon.meshID);
                        } // if
                    } // if
                } // if
            } // if

            if (DEBUG_TELEPORT_PART_SYS)
            {
                UpdateDebugParticleSystem();
                
                return;
            } // if
            
            // Death-related states handle only their own timing and then end the frame, skipping
            // health, shock and mode handling.
            bool checkStates = false;

            switch (state)
            {
                // Waits for the death animation to finish before the corpse timer starts.
                case CompanionState.DYING:
                    if (!entityMain.CurrentAnimIsPlaying())
                        SetState(CompanionState.DEAD_WAITING_TO_DISSAPEAR);

                    checkStates = true;
                    break;
                case CompanionState.DEAD_WAITING_TO_DISSAPEAR:
                    if (UpdateStateTime())
                        SetState(CompanionState.DISSAPEAR_WAITING_TO_RESPAWN);

                    checkStates = true;
                    break;
                // The respawn timer advances only while the player exists and is alive, because
                // UpdateStateTime is called only inside this check.
                case CompanionState.DISSAPEAR_WAITING_TO_RESPAWN:
                    if (playerReference && ((EntityMain)playerReference.GetComponent(typeof(EntityMain))) && ((EntityMain)playerReference.GetComponent(typeof(EntityMain))).IsAlive())
                        if (UpdateStateTime())
                            Respawn();

                    checkStates = true;

                    break;
            } // switch

            if (checkStates)
                return;

            // Counts the fall and hides the body while dropping a portal effect each frame. After
            // more than 1 second the companion reappears at the player's XZ at height 4 and goes
            // back to FOLLOW_PLAYER.
            if (state == CompanionState.FALL) {
                fallingTime += Time.deltaTime;
                entityMain.DeactivateAnimator();

                GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity,
                    new Vector3(0, 0.8f, 0), transform.position);
                if (fallingTime > 1) {
                    transform.position = PlayerController.GetPlayerRef().transform.position;
                    int yFalling = 4;
                    Vector3 pos;
                    pos = transform.position;
                    pos.y = yFalling;
                    transform.position = pos;
                    GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity,
                        new Vector3(0, 0.8f, 0), transform.position);
                    SetState(CompanionState.FOLLOW_PLAYER);

                    // Equipment is restored only when the player is in neither of these two modes;
                    // swapping then unlocks after 5 seconds.
                    if (!PlayerController.GetPlayerRef().IsStillOn() &&
                        !PlayerController.GetPlayerRef().IsArmored()) {
                        gameObject.SetActiveRecursively(true);
                        InitEquip();

                        if (PlayerController.GetPlayerRef().IsJake())
                            SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());

                        EnableSwap(true, 5);
                    }

                    // The old trail is cleared since the companion has just been placed on the
                    // player.
                    ClearMovements();
                    HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
                }

                return;
            } // if

            // Dancing holds until some outside call changes the state.
            if (state == CompanionState.DANCE)
                return;

            // A working companion caught in a free state re-derives its state and ends the frame.
            // A non-working companion is forced into the free range and handles nothing further.
            if (workingWithPlayer) 
            {
                if (IsAFreeState(state)) {
                    SetStateFromCurrentMode();
                    return;
                } // if
            } // if
            else
            {
                if (!IsAFreeState(state)) 
                    SetState(CompanionState.FREE_IDLE);
                
                return;
            } // else
            
            // Any drop in life since the last frame plays the hurt line; the truncated int
            // baseline is then refreshed.
            if (prevHealth > components.GetFinalLife())
                talkWhenBeingHurt.CheckAndTalk(gameObject);

            prevHealth = (int)components.GetFinalLife();

            components.Update();
            ShockOn shock = components.GetCurrentShock();

            // On a change in shock state, returning to NONE re-derives the state, while starting
            // any shock only stops the move particles.
            if (prevShock != shock)
            {
                if (shock == ShockOn.NONE)
                {
                    if (workingWithPlayer)
                        SetStateFromCurrentMode();
                    else
                        SetState(CompanionState.FREE_IDLE);
                }
                else
                    particlesMove.emit = false;

                prevShock = shock;
            }

            // Angled movement is kept only for knockback, so other shocks cannot leave the
            // companion sliding.
            if (shock != ShockOn.KNOCKBACK && entityMain.IsMovingInAngle())
                entityMain.StopGotoAngle();

            // Any shock other than NONE or SPEED_CHANGE blocks all further state handling for this
            // frame.
            if (prevShock != ShockOn.NONE && prevShock != ShockOn.SPEED_CHANGE)
                return;

            // Plays the passive or aggressive line on the first frame after currentMode changes.
            if (currentMode != previousMode)
            {
                if (currentMode == CompanionMode.Passive)
                    talkWhenPassiveModeTurnsOn.CheckAndTalk(gameObject);
                else
                    talkWhenAggressiveModeTurnsOn.CheckAndTalk(gameObject);
            }

            previousMode = currentMode;

            // CLOSE TO PLAYER

            if ((int)state >= COMPANION_STATE_CLOSE_TO_PLAYER_FIRST && (int)state <= COMPANION_STATE_CLOSE_TO_PLAYER_LAST)
            {
                // Resting chatter runs only in the close-to-player range. Each line rolls a fresh
                // random interval before the next one.
                restingTimeToTalk += Time.deltaTime;

                if (restingTimeToTalk >= restingTimeToTalkEnd) {
                    talkWhenResting.CheckAndTalk(gameObject);
                    restingTimeToTalk = 0;
                    restingTimeToTalkEnd = timeToTalkWhenResting.GetRandomVal();
                }
                    
                checkStates = false;


                switch (state) {
                    // When the regroup wait ends, the distance check is re-run through the
                    // one-argument overload.
                    case CompanionState.CLOSE_TO_PLAYER_GROUP_WAIT:
                        if (UpdateStateTime())
                            SetStateFromCloseEntityDistance((int)CompanionState.CLOSE_TO_PLAYER_GROUP);
                        break;
                    // Leaving the player's close area switches to following. Otherwise an
                    // aggressive companion may break off for an enemy, and once it stops walking
                    // it starts the wander toggle.
                    case CompanionState.CLOSE_TO_PLAYER_GROUP:
                        if (!entityMain.IsInCloseEntityArea(playerReference)) {
                            SetState(CompanionState.FOLLOW_PLAYER);
                            checkStates = true;
                        } // if
                        else {
                            if (currentMode == CompanionMode.Aggressive) 
                                if (GotoToEnemyIfThereIsOne())
                                    break;
                            
                            if (!entityMain.IsMoving()) {
                                SetRandomWanderState();
                                checkStates = true;
                            }
                        } // else
                        break;
                } // switch

                // Ends the frame after a state change made above, so the entry actions are not run
                // over by the wandering logic.
                if (checkStates) 
                    return;
            } // if

            // WANDERING

            if (CurrentStateIsWandering())
            {
                // Wandering outside the companions' attack area around the player stops into WAIT.
                if (!entityMain.IsInCompanionsAttackArea(playerReference))
                {
                    SetState(CompanionState.WAIT);
                    return;
                } // if
                
                if (currentMode == CompanionMode.Aggressive)
                    if (GotoToEnemyIfThereIsOne())
                        return;

                // A standing wanderer goes back to the mode behaviour as soon as the player moves
                // or turns, and starts walking again when its timer ends.
                if (state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF)
                {
                    if (PlayerHasMoved())
                        SetStateFromCurrentMode();
                    else if (UpdateStateTime())
                        SetState(CompanionState.CLOSE_TO_PLAYER_WANDERING_ON);
                    else
                    {
                        // Re-snapshots every frame, so PlayerHasMoved detects movement between
                        // consecutive frames rather than since the state began.
                        playerPosPrevWhenClose = playerReference.transform.position;
                        playerAngleLookingPrevWhenClose =
                            playerReference.transform.rotation.eulerAngles.y;
                    } // if-else
                } // if
                else if (!entityMain.IsMoving())
                    SetRandomWanderState();
            } // if
            else
            {
                // REGULAR CYCLE OF STATES...

                switch (state)
                {
                    // Waits out the random rest, then re-derives the state from the mode.
                    case CompanionState.WAIT:
                        if (UpdateStateTime())
                            SetStateFromCurrentMode();

                        break;
                    // Matches the player's current move speed, then recomputes the trail target
                    // and moves toward it each frame.
                    case CompanionState.FOLLOW_PLAYER:
                        // KEEP MOVING TO PLAYER POINT...
                        if (!playerReference)
                            return;
                        playerPosPrevWhenClose = playerReference.transform.position;
                        angleLooking = playerReference.transform.rotation.eulerAngles.y;

                        components.SetOriginMoveSpeed(
                            ((PlayerController) playerReference.GetComponent(typeof(PlayerController))).GetMoveSpeed());

                        CalculateNewCircuit();
                        GotoPlace();

                        // When no one is flying, swimming, in a pool transition or in the air, the
                        // Character child is held at height 0.
                        if (!PlayerController.GetPlayerEntity().IsFlying() && !entityMain.IsSwimming() &&
                            !entityMain.IsLeavingPool() && !entityMain.IsEnteringPool() &&
                            !PlayerController.GetPlayerRef().IsOnAir())
                            if (character.position.y != 0)
                            {
                                var yFalling = 0;
                                Vector3 pos;
                                pos = character.position;
                                pos.y = yFalling;
                                character.position = pos;
                            }

                        break;
                    // The checks run in priority order: too far from the player ends the chase, an
                    // attackable target starts a swing, and a timeout leads to frustration;
                    // otherwise the companion keeps re-aiming at the target's current position.
                    case CompanionState.GO_TO_ENEMY_TARGET:
                        // KEEP MOVING TO THE ENEMY...

                        if (!entityMain.IsInCompanionsAttackArea(playerReference))
                            SetState(CompanionState.FOLLOW_PLAYER);
                        else if (CanAttackEnemyTarget(enemyTarget))
                            SetState(CompanionState.ATTACK_ENEMY_TARGET);
                        else if (UpdateStateTime())
                            SetState(CompanionState.ATTACK_FRUSTRATION);
                        else
                        {
                            TurnFromPos(
                                enemyTarget.transform.position.x,
                                enemyTarget.transform.position.z);

                            entityMain.GotoPlace(
                                enemyTarget.transform.position.x,
                                enemyTarget.transform.position.z);
                        } // if-else

                        break;
                    // Damage is dealt once when the animation passes hitAnimationsTimeToDamage.
                    // When the animation ends, the companion falls back to following if too far,
                    // or re-derives the state, which may start the next swing.
                    case CompanionState.ATTACK_ENEMY_TARGET:
                        if (!tempHitImpacts)
                            if (entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage)
                            {
                                Attack();
                                tempHitImpacts = true;
                            } // if
                        
                        if (!entityMain.CurrentAnimIsPlaying()) {
                            if (!entityMain.IsInCompanionsAttackArea(playerReference))
                                SetState(CompanionState.FOLLOW_PLAYER);
                            else
                                SetStateFromCurrentMode();
                        } // if

                        break;
                    // The unswapped attack ends when its animation stops. The swapped attack ends
                    // once animation time passes 0.7, before the clip finishes.
                    case CompanionState.FREE_ATTACK:
                        if (!tempHitImpacts)
                            if (entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage)
                            {
                                FreeAttack();
                                tempHitImpacts = true;
                            } // if

                        if ((!swapped && !entityMain.CurrentAnimIsPlaying()) || (swapped && entityMain.GetCurrentAnimTime() > 0.7f))
                            SetState(CompanionState.FREE_GOTO_PLACE);
                        break;
                    // After the cheer animation ends, the companion resumes following.
                    case CompanionState.CHEER:
                        if (!entityMain.CurrentAnimIsPlaying())
                            SetState(CompanionState.FOLLOW_PLAYER);
                        break;
                    // Time spent outside the attack area adds up toward a teleport back to the
                    // group. Being inside resets that count, and meanwhile a target that becomes
                    // attackable is engaged at once.
                    case CompanionState.ATTACK_FRUSTRATION:
                        // IF IT'S FAR...
                        if (entityMain.IsInCompanionsAttackArea(playerReference))
                        {
                            if (followPlayerTimeFar != 0)
                                followPlayerTimeFar = 0;
                        } // if
                        else
                        {
                            followPlayerTimeFar += Time.deltaTime;

                            if (followPlayerTimeFar >= timeToTeleportWhenFarFromPlayerCurrent)
                            {
                                Teleport(true);
                                return;
                            } // if
                        } // else

                        // OTHERWISE...
                        if (CanAttackEnemyTarget(enemyTarget))
                            SetState(CompanionState.ATTACK_ENEMY_TARGET);
                        else if (UpdateStateTime())
                            SetStateFromCurrentMode();

                        break;
                } // switch
            } // else
        } // else
    } // LateUpdate()

    public virtual bool CurrentStateIsWandering()
    {
        // True for the standing and the walking wander states.
        return state == CompanionState.CLOSE_TO_PLAYER_WANDERING_OFF || state == CompanionState.CLOSE_TO_PLAYER_WANDERING_ON;
    }

    public virtual bool UpdateStateTime()
    {
        return UpdateStateTime(
            stateTimeEnd);
    }

    /// <summary>
    /// Adds frame time until timeEnd is reached, then keeps returning true without adding more.
    /// With timeEnd 2 at 60 fps it first returns true after about 120 frames.
    /// </summary>
    public virtual bool UpdateStateTime(float timeEnd)
    {
        if (stateTime >= timeEnd)
            return true;

        stateTime += Time.deltaTime;
        return stateTime >= timeEnd;
    }

    public virtual void ResetGotoPlaceCircuit()
    {
        // Resets both circuit indices to zero.
        gotoPlaceIndexCurrent = 0;
        gotoPlaceIndexNext = 0;
    }

    public virtual void CalculateNewCircuit()
    {
        ((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(1);

        // The first half only chooses an animation: swim or idle in water, gliding when airborne
        // away from ground level, party poses in god mode or on fire, and otherwise run or idle
        // depending on whether the target is the player.
        if (entityMain.IsSwimming() || entityMain.IsEnteringPool() || entityMain.IsLeavingPool() || isOnAir)
        {
            if (entityMain.IsSwimming())
            {
                if (PlayerController.GetPlayerRef().HasRubberRing())
                    if (entityMain.GetCurrentAnim() != "Swimming" || entityMain.CurrentAnimIsPlaying())
                        PlayAnim("Swimming");
                if (!PlayerController.GetPlayerRef().HasRubberRing())
                    if (entityMain.GetCurrentAnim() != idleAnim || entityMain.CurrentAnimIsPlaying())
                        PlayAnim(idleAnim);
            }
            else if (isOnAir && !entityMain.IsSwimming() && !entityMain.IsLeavingPool() && !entityMain.IsEnteringPool() && !PlayerController.GetPlayerRef().IsLadyOn())
                if (!(Mathf.Abs(transform.position.y) <= 0.1f))
                    if ((entityMain.GetCurrentAnim() == "Fly" &&
                         entityMain.GetCurrentAnimDuration() - entityMain.GetCurrentAnimTime() < 0.1f) ||
                        (entityMain.GetCurrentAnim() != "Fly_Glide" && entityMain.GetCurrentAnim() != "Fly" ||
                         !entityMain.CurrentAnimIsPlaying()))
                        PlayAnim("Fly_Glide");
        } // if
        else
        {
            // In god mode, a target other than the player plays PartyRun. Otherwise, when
            // SymeriaUtils.CheckDistance2 passes for previousPlacePos with limit 1, Party plays at
            // 0.4 speed.
            if (PlayerController.GetPlayerRef().IsGodModeOn())
            {
                if (previousPlacePos != playerReference.transform.position)
                    PlayAnim("PartyRun");
                else
                {
                    if (SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z,
                        previousPlacePos.x, previousPlacePos.z, 1f))
                    {
                        ((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(.4f);
                        PlayAnim("Party");
                    }
                }
            }
            else if (entityMain.IsOnFire())
                PlayAnim("Party");
            else
            {
                if (previousPlacePos != playerReference.transform.position)
                    PlayAnim(moveAnim);
                else
                {
                    if (SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z,
                        previousPlacePos.x, previousPlacePos.z, 1f))
                        PlayAnim(idleAnim);
                }
            }
        } // else

        // Outside distanceFromPlayer, the companion heads for the oldest trail point and pops it
        // once CheckDistance2 passes with limit 1. With an empty trail it heads straight for the
        // player.
        if (!SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z, playerReference.transform.position.x, playerReference.transform.position.z, distanceFromPlayer))
        {
            if (playerMovements.Length() > 0)
            {
                previousPlacePos = playerMovements.GetPosition(0);
                if (SymeriaUtils.CheckDistance2(entityMain.transform.position.x, entityMain.transform.position.z,
                                             previousPlacePos.x, previousPlacePos.z, 1f))
                {
                    playerMovements.Pop();
                    if (playerMovements.Length() > 0)
                        previousPlacePos = playerMovements.GetPosition(0);
                }
            }
            else
                previousPlacePos = playerReference.transform.position;
        }
        else
        {
            // Inside the radius, a sphere 1.2 times the controller radius is cast toward the
            // player. Hitting anything not named Colision restarts the trail from the player's
            // position, and the target becomes the companion's own position so it stops.
            RaycastHit hit = new RaycastHit();
            float playerDistanceOffset = ((CharacterController)GetComponent(typeof(CharacterController))).radius * 1.2f;

            if (Physics.SphereCast(entityMain.transform.position, playerDistanceOffset, playerReference.transform.position - entityMain.transform.position, out hit))
                if (hit.collider.gameObject.name != "Colision") 
                {
                    playerMovements.Clear();
                    playerMovements.Add(playerReference.transform.position);
                }
            previousPlacePos = entityMain.transform.position;
            if (entityMain.IsSwimming() || entityMain.IsEnteringPool() || entityMain.IsLeavingPool() || isOnAir)
            {
                if (entityMain.IsSwimming())
                {
                    if (PlayerController.GetPlayerRef().HasRubberRing())
                        if (entityMain.GetCurrentAnim() != "Swimming" || entityMain.CurrentAnimIsPlaying())
                            PlayAnim("Swimming");
                    if (!PlayerController.GetPlayerRef().HasRubberRing())
                        if (entityMain.GetCurrentAnim() != idleAnim || entityMain.CurrentAnimIsPlaying())
                            PlayAnim(idleAnim);
                }
                if (isOnAir && !entityMain.IsSwimming() && !entityMain.IsLeavingPool() && !entityMain.IsEnteringPool() && !PlayerController.GetPlayerRef().IsLadyOn())
                    if (!(Mathf.Abs(transform.position.y) <= 0.1f))
                        if ((entityMain.GetCurrentAnim() == "Fly" &&
                             entityMain.GetCurrentAnimDuration() - entityMain.GetCurrentAnimTime() < 0.1f) ||
                            (entityMain.GetCurrentAnim() != "Fly_Glide" && entityMain.GetCurrentAnim() != "Fly" ||
                             !entityMain.CurrentAnimIsPlaying()))
                            PlayAnim("Fly_Glide");
            }
            else if (PlayerController.GetPlayerRef().IsGodModeOn())
            {
                ((CharacterAnimator) GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(.4f);
                PlayAnim("Party");
            }
            else if (entityMain.IsOnFire())
                PlayAnim("Party");
            else
                PlayAnim(idleAnim);
        }
        
        // Open UI focus overrides the animation chosen above with idle.
        if (UGUI.root.hasFocus)
            PlayAnim(idleAnim);
            
        // A final override: airborne and not flying, away from height zero, always shows the glide
        // animation.
        if (isOnAir && !entityMain.IsSwimming() && !entityMain.IsLeavingPool() && !entityMain.IsEnteringPool() && !entityMain.IsFlying())
            if (!(Mathf.Abs(transform.position.y) <= 0.1f))
                PlayAnim("Fly_Glide");
    } // CalculateNewCircuit(...)

    public virtual void ClearMovements()
    {
        playerMovements.Clear();
    }

    /// <summary>
    /// Interpolates linearly from originalSpeed toward maxSpeedToGetBackClose by the index gap over
    /// gotoPlaces.length - 1. With speed 5, maximum 15, a gap of 1 and length 4, the result is 5 +
    /// 10 × 1 / 3 ≈ 8.33.
    /// </summary>
    public virtual void CalculateNewMoveSpeed()
    {
        components.SetOriginMoveSpeed(
            originalSpeed
            +
            (maxSpeedToGetBackClose - originalSpeed)
            *
            (gotoPlaceIndexCurrentNew - (float) gotoPlaceIndexCurrent)
            /
            (gotoPlaces.length - 1)
        );
    }

    public virtual float GetMoveSpeed()
    {
        return originalSpeed;
    }

    public virtual bool GotoPlaceDirectly()
    {
        // True when gotoPlaces is unset or has no entries.
        return Boo.Lang.Runtime.RuntimeServices.EqualityOperator(gotoPlaces, null) ||
               gotoPlaces.length <= 0;
    }

    public virtual void GotoPlace()
    {
        // Moves toward previousPlacePos on X and Z only, and turns to face it only when the entity
        // actually started moving.
        entityMain.GotoPlace(
            previousPlacePos.x,
            previousPlacePos.z);

        if (entityMain.IsMoving()) 
            entityMain.TurnFromPos(
                previousPlacePos, false);
    }

    public virtual void PlayAnim(String anim)
    {
        PlayAnim(anim, false);
    }

    public virtual void PlayAnim(String anim, bool forced)
    {
        // An unforced request for the animation already playing does nothing. Forced requests
        // restart it, which is how attacks replay the same swing.
        if (!forced && entityMain.GetCurrentAnim() == anim)
            return;
        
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
        // Atan2 of the X and Z deltas gives the yaw in degrees from +Z toward +X, the same
        // convention as Unity's Y rotation. A target 1 unit along +X gives 90.
        Turn(Mathf.Atan2(posX - transform.position.x, posZ - transform.position.z) * 180 / Mathf.PI);
    }

    public virtual void Turn(float angle)
    {
        // Stores the yaw before turning, so PlayerHasMoved and Attack read the same angle the
        // entity was given.
        SetAngleLooking(angle);
        entityMain.Turn(angle, false);
    }

    public virtual void TurnLikePlayer()
    {
        Turn(playerReference.transform.rotation.eulerAngles.y);
    }

    public virtual void Group()
    {
        // Faces and walks to one randomly rolled group spot; each call rolls a new spot.
        Vector3 groupPos = GetGroupPos();

        TurnFromPos(
            groupPos.x, groupPos.z);

        entityMain.GotoPlace(
            groupPos.x, groupPos.z);
    }

    public virtual Vector3 GetGroupPos()
    {
        // The player's yaw plus the side offset, plus or minus a random 45 degrees. With yaw 0 and
        // side Right the angle lands between 45 and 135, and an unmatched side adds nothing.
        float groupAngle = playerReference.transform.rotation.eulerAngles.y;

        if (side == CompanionSide.RightFront)
            groupAngle += 45;
        else if (side == CompanionSide.Right)
            groupAngle += 90;
        else if (side == CompanionSide.RightBack)
            groupAngle += 135;
        else if (side == CompanionSide.Back)
            groupAngle += 180;
        else if (side == CompanionSide.LeftBack)
            groupAngle += 225;
        else if (side == CompanionSide.Left)
            groupAngle += 270;
        else if (side == CompanionSide.LeftFront)
            groupAngle += 315;

        groupAngle += UnityEngine.Random.Range(-45f, 45f);

        // Brings the angle back below 180; Sin and Cos take any value, so this only normalizes it.
        while (groupAngle > 180)
            groupAngle -= 360;

        groupAngle = groupAngle * Mathf.PI /
                     180;

        // Distance between 25% and 87.5% of the player's close-entity radius; with a radius of 4
        // that is 1 to 3.5 units.
        float distanceToGroup = UnityEngine.Random.Range(
            ((EntityMain) playerReference.GetComponent(typeof(EntityMain)))
            .GetCloseEntityAreaRadius() * 0.25f,
            ((EntityMain) playerReference.GetComponent(typeof(EntityMain)))
            .GetCloseEntityAreaRadius() * 0.875f);

        Vector3 pos;

        pos = playerReference.transform.position;

        // Sin for X and Cos for Z match the yaw convention in TurnFromPos, so angle 0 points along
        // +Z.
        pos.x += (float) Mathf.Sin(groupAngle) * distanceToGroup;
        pos.z += (float) Mathf.Cos(groupAngle) * distanceToGroup;

        return pos;
    }

    public virtual void SetPosFromGroup()
    {
        // Lifts the rolled group spot by 0.3 and lets AreaScript.getLocation adjust it using the
        // companion's collision radius, height, step offset and centre.
        var groupPos = GetGroupPos();
        groupPos.y += 0.3f;
        transform.position = AreaScript.getLocation(groupPos,
            entityMain.GetCollisionAreaRadius(),
            entityMain.GetCollisionAreaHeight(),
            entityMain.GetCollisionAreaStepOffset(),
            entityMain.GetCollisionAreaCenter());
    }

    public virtual void Wander()
    {
        Vector3 wanderPos = GetWanderPos();

        TurnFromPos(
            wanderPos.x, wanderPos.z);

        entityMain.GotoPlace(
            wanderPos.x, wanderPos.z);
    }

    public virtual Vector3 GetWanderPos()
    {
        // Starts at the left edge of an arc centred directly behind the player. With yaw 0 and an
        // arc of 180: 0 - 90 - 180 = -270, wrapped to 90; a random 0 to 180 gives 90 to 270, which
        // after wrapping covers the rear half.
        float wanderAngle = playerReference.transform.rotation.eulerAngles.y
                            - wanderingRandomArcSizeFromPlayer * 0.5f
                            - 180;

        while (wanderAngle < -180)
            wanderAngle += 360;

        wanderAngle +=
            UnityEngine.Random.Range(0f, wanderingRandomArcSizeFromPlayer);

        while (wanderAngle > 180)
            wanderAngle -= 360;

        wanderAngle = wanderAngle * Mathf.PI / 180;

        // Uses the same distance band as GetGroupPos, 25% to 87.5% of the player's close-entity
        // radius.
        float distanceToWander = UnityEngine.Random.Range(
            ((EntityMain) playerReference.GetComponent(typeof(EntityMain)))
            .GetCloseEntityAreaRadius() * 0.25f,
            ((EntityMain) playerReference.GetComponent(typeof(EntityMain)))
            .GetCloseEntityAreaRadius() * 0.875f);

        Vector3 pos;

        pos = playerReference.transform.position;

        pos.x += (float) Mathf.Sin(wanderAngle) * distanceToWander;
        pos.z += (float) Mathf.Cos(wanderAngle) * distanceToWander;

        return pos;
    }

    public virtual bool PlayerHasMoved()
    {
        // Counts a change in the player's X or Z against the snapshot, or a yaw different from
        // angleLooking, which TurnLikePlayer set to the player's yaw.
        return playerPosPrevWhenClose.x != playerReference.transform.position.x ||
               playerPosPrevWhenClose.z != playerReference.transform.position.z ||
               angleLooking != playerReference.transform.rotation.eulerAngles.y;
    }

    public virtual void Teleport(bool dropDissapearEffect)
    {
        // Reactivates the object first, so a hidden companion can be placed and shown again.
        gameObject.active = true;

        if (workingWithPlayer)
        {
            int i;
            // Each burst emits a random count from minEmission up to maxEmission. The float range
            // plus one, truncated, lets maxEmission itself come out.
            if (dropDissapearEffect)
            {
                for (i = 0; i < teleportDesapparitionPS.Length; i++)
                    ((ParticleEmitter) teleportDesapparitionPS[i]
                    .GetComponent(typeof(ParticleEmitter))).Emit((int) UnityEngine.Random.Range(
                        ((ParticleEmitter) teleportDesapparitionPS[i]
                            .GetComponent(typeof(ParticleEmitter))).minEmission,
                        ((ParticleEmitter) teleportDesapparitionPS[i]
                            .GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
            } // if

            // The disappear burst fires at the old spot before repositioning, and the appear burst
            // fires after the move.
            SetPosFromGroup();


            for (i = 0; i < teleportApparitionPS.Length; i++)
                ((ParticleEmitter) teleportApparitionPS[i]
                    .GetComponent(typeof(ParticleEmitter))).Emit((int) UnityEngine.Random.Range(
                        ((ParticleEmitter) teleportApparitionPS[i]
                            .GetComponent(typeof(ParticleEmitter))).minEmission,
                        ((ParticleEmitter) teleportApparitionPS[i]
                            .GetComponent(typeof(ParticleEmitter))).maxEmission + 1));

            // A working companion arrives in the standing-wander toggle; a non-working one goes to
            // FREE_IDLE. Both then run InitEquip, which may pick the state again.
            SetRandomWanderState();
        } // if
        else
            SetState(CompanionState.FREE_IDLE);

        InitEquip();
    } // Teleport()

    public virtual void Respawn()
    {
        // Restores life and undoes the death steps, the animator and the collision checks, then
        // flags the meshes for re-equipping. Teleport then places the body next to the player.
        components.ReplenishLife();

        entityMain.ActivateAnimator();
        entityMain.TurnOnCollisionCheck();
        entityMain.SetDefaultAnimator();
        UpdateAnimatorMeshes();
        talkWhenRespawn.CheckAndTalk(gameObject);
        Teleport(false);
    } // Respawn()

    public virtual void Attack()
    {
        // Does nothing without a target or a weapon effect. The effect is aimed from this entity's
        // start reference to the enemy's static centre.
        if (enemyTarget == null)
            return;

        Effect effect = components.inventory.weapon.effect;

        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(effect, null))
            return;

        effect.SetCurrentRotation(character.rotation);
        effect.SetCurrentAngle(angleLooking);
        effect.SetTargetsOnlyFromCharacter(components);
        effect.SetCurrentDirection(
            entityMain.GetCharacterReference(effect.collidedStartLocation).position,
            ((EntityMain) enemyTarget.GetComponent(typeof(EntityMain))).GetCharacterReference(
                CharacterRefference.STATIC_CENTER).position);
        // Adds the weapon's main-attribute damage as an int, truncating any fraction.
        effect.SetAdditionalBaseDamage((int) components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
        effect.SetOwner(gameObject);
        effect.SetCriticalChances(chancesToDoCriticalDamage);
        entityMain.SendEffect(effect);
    }

    public virtual void IncreaseAtts(int levelInc, bool dropFeedback)
    {
        // Raises the level one step per increment, then adds 50 maximum life per level; three
        // levels add 150. Life is refilled only while alive, so a dead companion stays dead.
        for (int i = 0; i < levelInc; i++)
            components.level += 1;

        int lifeInc = 50;

        lifeInc *= levelInc;

        components.IncreaseLifeMax(lifeInc);

        if (components.IsAlive())
            components.ReplenishLife();

        if (dropFeedback)
            entityMain.DropLevelUpFeedback();
    } // IncreaseAtts()

    public virtual void ContinueWorkingWithPlayer()
    {
        // Rejoins the player by re-deriving the state from the mode.
        SetStateFromCurrentMode();
    }

    public virtual bool IsWorkingWithPlayer()
    {
        return workingWithPlayer;
    }

    public virtual void StopWorkingWithPlayer()
    {
        // A dead companion or one without EntityMain only records needSetIdle, which Initialize
        // applies by clearing workingWithPlayer.
        if (entityMain && entityMain.IsAlive())
            SetState(CompanionState.FREE_IDLE);
        else
            needSetIdle = true;
    } // StopWorkingWithPlayer()

    public virtual bool IsInFreeState()
    {
        return IsAFreeState(state);
    }

    public virtual bool IsAFreeState(CompanionState s)
    {
        // True for the states whose integer value lies in the free range set by the constants
        // above.
        return (int)s >= COMPANION_STATE_FREE_FIRST && (int)s <= COMPANION_STATE_FREE_LAST;
    }

    public virtual void FreeGotoPos(float posX, float posZ)
    {
        // Faces and starts the walk before entering FREE_GOTO_PLACE, whose entry step only plays
        // the move animation.
        TurnFromPos(posX, posZ);
        entityMain.GotoPlace(posX, posZ);
        SetState(CompanionState.FREE_GOTO_PLACE);
    }

    public virtual void FreeStop()
    {
        // Goes straight to FREE_IDLE when EntityMain exists, and otherwise leaves the request
        // pending in needSetIdle.
        if (entityMain)
            SetState(CompanionState.FREE_IDLE);
        else
            needSetIdle = true;
    } // FreeStop()

    public virtual void UpdateDebugParticleSystem()
    {
        debugTime += Time.deltaTime;

        // Every 2 seconds, fires the disappear burst, moves X to the other of two fixed values and
        // fires the appear burst.
        if (debugTime >= 2)
        {
            for (int i = 0; i < teleportDesapparitionPS.Length; i++)
                ((ParticleEmitter) teleportDesapparitionPS[i]
                .GetComponent(typeof(ParticleEmitter))).Emit((int) UnityEngine.Random.Range(
                    ((ParticleEmitter) teleportDesapparitionPS[i]
                        .GetComponent(typeof(ParticleEmitter))).minEmission,
                    ((ParticleEmitter) teleportDesapparitionPS[i]
                        .GetComponent(typeof(ParticleEmitter))).maxEmission + 1));

            if (debugGotoRight)
            {
                Vector3 pos;
                pos = transform.position;
                pos.x = 119;
                transform.position = pos;
                debugGotoRight = false;
            } // if
            else
            {
                Vector3 pos;
                pos = transform.position;
                pos.x = 112;
                transform.position = pos;
                debugGotoRight = true;
            } // else

            for (int i = 0; i < teleportApparitionPS.Length; i++)
                ((ParticleEmitter) teleportApparitionPS[i]
                .GetComponent(typeof(ParticleEmitter))).Emit((int) UnityEngine.Random.Range(
                    ((ParticleEmitter) teleportApparitionPS[i]
                        .GetComponent(typeof(ParticleEmitter))).minEmission,
                    ((ParticleEmitter) teleportApparitionPS[i]
                        .GetComponent(typeof(ParticleEmitter))).maxEmission + 1));

            debugTime = 0;
        } // if
    } // UpdateDebugParticleSystem()
    
    public virtual void CheckMovement() 
    {
        // Each input axis becomes a direction of plus or minus 0.1 or zero. Atan2 of the pair then
        // gives one of eight headings, for example right with up gives 45 degrees.
        float speedMultiplier = 0.1f;
		float frontAngle = 0;
		float rightAngle = 0;

		if (Input.GetAxis("Horizontal") > 0)
			rightAngle = speedMultiplier;
		else if (Input.GetAxis("Horizontal") < 0)
			rightAngle = -speedMultiplier;
		if (Input.GetAxis("Vertical") > 0)
			frontAngle = speedMultiplier;
		else if (Input.GetAxis("Vertical") < 0)
			frontAngle = -speedMultiplier;
		if (frontAngle != 0 || rightAngle != 0)
		{
			PlayAnim(moveAnim, true);
			entityMain.Turn((Mathf.Atan2(rightAngle, frontAngle) * 180 / 3.14159f), false);
			// The step length is the current move speed times the frame time, taken along the
			// chosen heading.
			float moveSpeed = components.GetMoveSpeedCurrent();
			moveSpeed *= Time.deltaTime;
			float radianAngle = Mathf.Atan2(rightAngle, frontAngle);

			RaycastHit hit = new RaycastHit();
			// Casts down from 3 units above the next step; the step is taken through the collision
			// controller only when terrain is found there.
			if (Physics.Raycast(transform.position + new Vector3(Mathf.Sin(radianAngle) * moveSpeed, 3,
				Mathf.Cos(radianAngle) * moveSpeed), -Vector3.up, out hit, 10, 1 << LayerMask.NameToLayer("Terrain")))
			{
				// On terrain, the companion sinks by a fixed 0.01 per frame while above the hit
				// point, and snaps up when below it.
				if (transform.position.y > hit.point.y)
				{
					float fallingVelocity = 0.01f;
					float yFalling;
					yFalling = transform.position.y - fallingVelocity;
					Vector3 pos;
					pos = transform.position;
					pos.y = yFalling;
					transform.position = pos;
				}

				if (transform.position.y < hit.point.y)
				{
					float yFalling = hit.point.y;
					Vector3 pos;
					pos = transform.position;
					pos.y = yFalling;
					transform.position = pos;
				}

				entityMain.GetCollisionCheckController().Move( new Vector3(Mathf.Sin(radianAngle) * moveSpeed,
					0, Mathf.Cos(radianAngle) * moveSpeed));
			}
		}
		else
			PlayAnim(idleAnim, true);
    }
    	
	public virtual void CheckAttack() {
		// Only the frame the button is pressed starts a swing; holding the button does nothing
		// more.
		if (Input.GetButtonDown("Fire1"))
			SetState(CompanionState.FREE_ATTACK);
	} // CheckAttack()
	
	public virtual void FreeAttack() 
    {
		// Needs an attackable target and a weapon effect. The visual point sits 1 unit ahead along
		// the character's yaw, and the damage point is lifted to the FREE reference height.
		if (!CanAttackEnemyTarget(enemyTarget))
			return;

        Effect effect = components.inventory.weapon.effect;

        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(effect, null))
            return;

		float life = ((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetCharacter().GetLife();
		// This local hides the angleLooking field, so free attacks aim by the character's rotation
		// rather than the stored looking angle.
		float angleLooking = character.rotation.eulerAngles.y;
		Vector3 directionVisualEffect = transform.position + new Vector3(
			Mathf.Sin(angleLooking * Mathf.Deg2Rad) * 1,
            0,
			Mathf.Cos(angleLooking * Mathf.Deg2Rad) * 1);
		Vector3 directionForDamageUp = directionVisualEffect;

		directionForDamageUp.y += entityMain.GetCharacterReference(CharacterRefference.FREE).position.y - transform.position.y;

		// The start point keeps the companion's XZ and takes the height of the effect's
		// collidedStartLocation reference.
		Vector3 directionForStartAtPosition = transform.position + new Vector3(0,0,0);

		directionForStartAtPosition.y = entityMain.GetCharacterReference(effect.collidedStartLocation).position.y;

		effect.SetCurrentPos(directionVisualEffect);
		effect.SetCurrentRotation(character.rotation);
		effect.SetCurrentAngle(angleLooking);
		effect.SetTargetsOnlyFromCharacter(components);
		effect.SetCurrentDirection(
			directionForStartAtPosition,
			directionForDamageUp);
		effect.SetAdditionalBaseDamage((int)components.GetMainAttributeDamageFromWeapon(components.inventory.weapon));
		effect.SetOwner(gameObject);
		effect.SetCriticalChances(chancesToDoCriticalDamage);
		entityMain.SendEffect(effect);
		
		// Life is compared before and after SendEffect. When it changed, the target's
		// TreeWitchEnemyBehaviour is notified through HitToFree, so the target needs that
		// component.
		if (life != ((EntityMain)enemyTarget.GetComponent(typeof(EntityMain))).GetCharacter().GetLife())
		{
			((TreeWitchEnemyBehaviour) ((EntityMain) enemyTarget.GetComponent(typeof(EntityMain))).GetComponent(
				typeof(TreeWitchEnemyBehaviour))).HitToFree();
		}
	} // FreeAttack()
		
    public virtual void Swap()
    {
        // Toggles the swap flag, which switches the free attack animation and how its end is
        // detected.
        swapped = !swapped;
    }

    public virtual bool IsOnAir()
    {
        // Set and cleared by the ground raycast in LateUpdate, and read by CalculateNewCircuit for
        // the glide animation.
        return isOnAir;
    }
}
