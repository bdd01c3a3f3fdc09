/*
 * Controls the player character and keeps its companion in step with it. LateUpdate runs a
 * per-frame state machine over the integer PLAYER_STATE_ values held in state: it reads input,
 * moves the body through EntityMain, applies its own gravity against a Terrain raycast, and
 * handles attacks, rolls, shields, falls and death. SetState is the only writer of state; it runs
 * the setup for the target state and stores it last, except DEATH and a repeated JUMPING, which
 * return early. directCompanion, the paired character, swaps animator rigs, places and weapons
 * with this one in SwapPlayer, and the mode methods swap in instantiated rigs and later restore
 * the saved ones. Start must run first, since it caches entityMain, animator and the camera; each
 * time Initialize puts state back to START, the next LateUpdate runs StartInUpdate again.
 */
#pragma warning disable 109
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;



/// <summary>
/// Unity adds every component in this RequireComponent list when the script is attached; Start
/// relies on that when it casts GetComponent results for EntityMain and AnimationMachine without a
/// null check.
/// </summary>
[Serializable]
[RequireComponent(typeof(EntityKnockback))]
[RequireComponent(typeof(EntityCompanionsGroupAreaCheck))]
[RequireComponent(typeof(EntityAttackAreaCheck))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityGoto))]
[RequireComponent(typeof(EntityRenderArea))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(AnimationMachine))]
public class PlayerController : MonoBehaviour
{


    /// <summary>
    /// LateUpdate pushes this every frame as the shader globals WORLD_RADIUS and
    /// WORLD_RADIUS_SQUARED, so the default 50 sends 50 and 2500.
    /// </summary>
    public float worldSize = 50;
    /// <summary>
    /// Text for the UPopChoice popup during PLAYER_STATE_DIE; confirming it calls DoNormalDeath
    /// through DoNormalDeathCallable.
    /// </summary>
    public String deathMessage = "death message in here";
    /// <summary>
    /// Set to true at the end of Start; the static isTiroStart reads it through playerReference
    /// rather than playerRef.
    /// </summary>
    private bool tiroStart = false;
    /// <summary>
    /// The state constants are static int, not const, so every comparison against them reads the
    /// current field value. Each is a value of the private state field, and SetState and LateUpdate
    /// branch on them one by one.
    /// </summary>
    public static int PLAYER_STATE_START = 0;
    public static int PLAYER_STATE_IDLE = 1; // Si no hay interaccion del jugador.
    public static int PLAYER_STATE_MOVE = 2; // Jugador se esta moviendo.
    public static int PLAYER_STATE_ATTACK = 3; // Jugador esta atacando
    public static int PLAYER_STATE_DIE = 4; // Muere momentaneamente
    public static int PLAYER_STATE_DEATH = 5; // Muere definitivamente
    public static int PLAYER_STATE_SCROLL = 6; // Hace un scroll
    /// <summary>
    /// Entered from the gravity code when no Terrain lies under the player and he has sunk below
    /// -0.2. LateUpdate then sinks him at fallingVelocity until fallingTotalTime has passed and
    /// calls FallBelow.
    /// </summary>
    public static int PLAYER_STATE_FALL = 7;
    /// <summary>
    /// In this state LateUpdate lowers the player at fallingVelocity until y reaches 0, then plays
    /// Fall_End, starts TimedTeleportEffect and moves on to TOUCHDOWN.
    /// </summary>
    public static int PLAYER_STATE_FELL = 8;
    /// <summary>
    /// Left for IDLE by the default branch of LateUpdate once the Fall_End clip stops playing.
    /// </summary>
    public static int PLAYER_STATE_TOUCHDOWN = 9;
    public static int PLAYER_STATE_ARMOR = 10;
    public static int PLAYER_STATE_FLYING= 11;
    public static int PLAYER_STATE_FLYING_IMPULSE=12;
    public static int PLAYER_STATE_JUMPING = 13;
    public static int PLAYER_STATE_KNOCKBACK = 14;
    public static int PLAYER_STATE_HIT = 15;
    public static int PLAYER_STATE_FIRE = 16;
    /// <summary>
    /// Entered only by the respawn in SetState(PLAYER_STATE_DEATH); LateUpdate counts
    /// invulnerableTimeCurrent up to invulnerableTime and then returns to IDLE and clears
    /// invisible.
    /// </summary>
    public static int PLAYER_STATE_INVULNERABLE = 17;
    /// <summary>
    /// Finn-only dodge started by CheckRoll on a double tap; leaving it to any other state restores
    /// originalSpeed in SetState.
    /// </summary>
    public static int PLAYER_STATE_ROLLING = 18;
    public static int PLAYER_STATE_SHIELD = 19;
    public static int PLAYER_STATE_TRAP = 20;
    public static int PLAYER_STATE_DANCE = 21;

    public int characterID = -1;
    public string characterName = "";
    public int selectedHeight, selectedHair, selectedSkin;
    public bool portalCrypt, portalLava, portalIce, portalSwamp, portalScoville, portalNewport;
    /// <summary>
    /// While false, LateUpdate skips every input check; a MOVE already underway runs to its end,
    /// and then the state drops to IDLE.
    /// </summary>
    public bool controllerOn = true;

    /// <summary>
    /// UpdateExperience calls Tutorial.Get().ShowLevelup() on every run where current experience is
    /// at least this value, so with 0 any nonnegative experience passes.
    /// </summary>
    public int experienceToShowTutorial = 0;
    /// <summary>
    /// Read as thresholds per level: entry [level] is the experience that raises components.level
    /// past level, entry [level-1] is the floor for GetExperiencePercent, and the last entry is the
    /// cap returned by GetMaxExperience.
    /// </summary>
    public int[] xpNeededPerLevel;
    private EntityMain entityMain = null;

    public float timeToUpdateTargetPositionTotal = 0.2f;
    public float shoppingTimeMax = 0.5f;

    /// <summary>
    /// Passed as-is to Effect.SetCriticalChances in DoHit for both the armored and the normal
    /// weapon.
    /// </summary>
    public int chancesToDoCriticalDamage = 10; // %
    public AudioListener listener;

    public string idleAnim = "idle";
    /// <summary>
    /// Empty, or equal to idleAnim, turns the casual idle off (see HasIdleCasualAnimation).
    /// </summary>
    public string idleAnimCasual = string.Empty;
    /// <summary>
    /// StartCasualAnimTimer draws a random value from this range into
    /// timeToDropIdleCasualAnimCurrent each time IDLE is entered and each time the casual clip
    /// fires.
    /// </summary>
    public RangeFloat timeToDropIdleCasualAnim;
    public string moveAnim = "run";
    public string deathAnim = "death";

    public string attackAnim = "attack";
    public float attackAnimHitTime = 0.55f;
    /// <summary>
    /// Length of the DIE window. The death popup can open only while deadTimer is between
    /// deadTime/5 and deadTime-1; with 4 that is from 0.8 to 3 seconds.
    /// </summary>
    public float deadTime = 4.0f;
    private float deadTimer = 0;


    AnimationMachine animator = null;
    private Camera cam = null;
    private Camera dumbCamera = null;
    private CameraScript camScript = null;

    /// <summary>
    /// EntityCommonAtts/Character under this object. Its rotation is the facing that SendEffect and
    /// GetAngleLooking read, and SwapPlayer trades it with the companion's.
    /// </summary>
    private Transform character = null;

    /// <summary>
    /// Seconds spent in FALL or FELL. After FallBelow it is set to -9999, so the fallingTotalTime
    /// threshold cannot be crossed again before SetState(FALL) resets it.
    /// </summary>
    private float fallingTime = 0;
    private ParticleEmitter particlesMove = null;

    /*audiosources*/
    public SoundLibrary[] Finn_deathVoices;
    /// <summary>
    /// Indexed by comboIndex (0 to 2) in the ATTACK branch; the Length checks there skip the sound
    /// for any step past the end of a shorter array.
    /// </summary>
    public SoundLibrary[] Finn_attackMeleeVoices;
    public SoundLibrary[] Finn_attackMeleeSounds;
    public SoundLibrary Finn_onEdgeVoice;
    public SoundLibrary Finn_fallVoice;
    public SoundLibrary Finn_respawnVoice;
    public SoundLibrary Finn_swapPlayerToJakeVoice;
    public SoundLibrary Finn_swapPlayerToFinnVoice;

    /// <summary>
    /// The Jake_ sets are picked wherever IsFinn() is false, for example in the death voices of
    /// SetState(PLAYER_STATE_DIE).
    /// </summary>
    public SoundLibrary[] Jake_deathVoices;
    public SoundLibrary[] Jake_attackMeleeVoices;
    public SoundLibrary[] Jake_attackMeleeSounds;
    public SoundLibrary Jake_onEdgeVoice;
    public SoundLibrary Jake_fallVoice;
    public SoundLibrary Jake_respawnVoice;
    public SoundLibrary Jake_swapPlayerToJakeVoice;
    public SoundLibrary Jake_swapPlayerToFinnVoice;


    public SoundLibrary shieldSound;
    public SoundLibrary respawnSound;
    public SoundLibrary fistBumpSound;
    public SoundLibrary fallSound;
    public SoundLibrary[] deathSound;

    /// <summary>
    /// Kept from the start of FALL so that the landing at the end of FELL can stop the looping fall
    /// sound.
    /// </summary>
    private AudioSource fallSoundSource;
    public SoundLibrary splashSound;

    public SoundLibrary finnUnderWaterSound;
    public SoundLibrary finnExitWaterSound;

    public SoundLibrary jakeUnderWaterSound;
    public SoundLibrary jakeExitWaterSound;

    public SoundLibrary finnOnFireSound;
    public SoundLibrary jakeOnFireSound;

    public SoundLibrary finnTeleportSpawn;

    public SoundLibrary flapSound;
    /// <summary>
    /// Held so that each Fire1 flap while flying stops and replays one source instead of starting a
    /// new one every time.
    /// </summary>
    private AudioSource activeFlapSound;

    /// <summary>
    /// Counts down in MOVE by SymeriaUtils.GetDist2D per frame; the swap tutorial shows on the
    /// frame it goes below zero, and the &gt; 0 guard keeps it from showing again.
    /// </summary>
    private float walkedDistanceToTutorial = 0.9f;
    /// <summary>
    /// Lets the edge voice play only on the frame the player goes from not on an edge to on one,
    /// and never while in FALL.
    /// </summary>
    private bool wasOnEdge = false;
    /// <summary>
    /// Holds life, gold, experience, level and inventory; most gameplay numbers in this class are
    /// read from and written to it.
    /// </summary>
    public Player components;
    public float healthRegenerationTransitionAfterBeingHurt = 1.4f;
    /// <summary>
    /// The paired character. Swap, respawn, portal, mode and first-appearance code dereference it
    /// directly, so it is expected to be assigned before play starts.
    /// </summary>
    public Symeria directCompanion = null;
    public bool needsRefreshCustomization; //when the character becomes dependant from another body, it is important to have the mesh member data updated, this boolean indicates when to do it.
    /// <summary>
    /// The weapon whose effect DoHit sends instead of the inventory weapon while isArmored is true.
    /// </summary>
    public Weapon jakeArmorWeapon = null;
    public SaveQuestData[] questDatas;

    [System.NonSerialized]
    public static bool[] tips;

    public GameObject[] teleportDesapparitionPSPrefabs;
    public GameObject[] teleportApparitionPSPrefabs;
    /// <summary>
    /// Makes KnockBack and ReceiveHit return at once. It is separate from isGodModeOn, which
    /// GodModeOn sets.
    /// </summary>
    public bool godMode = false;
    /// <summary>
    /// Set by Initialize; only after that does the gravity code turn a drop below -0.2 with no
    /// Terrain into PLAYER_STATE_FALL.
    /// </summary>
    public bool initialized = false;
    /// <summary>
    /// Raised on entering DIE and cleared by the DEATH respawn.
    /// </summary>
    public bool needToRespawn;
    /// <summary>
    /// Indexed by world number. ActivateCurrentWorldParticleSystem lets only the entry equal to
    /// QuestSystem.lastAskedScene_World emit, and null slots are skipped.
    /// </summary>
    public GameObject[] worldParticleSystems;
    public int savedMap, savedLevel = 0;
    public float savedX = 120;
    public float savedY = 0;
    public float savedZ = 120;
    public GameReport gameReport;
    /// <summary>
    /// Seconds of FALL before FallBelow is called; with fallingVelocity 0.6 units per second the
    /// player sinks 3.6 units in the default 6 seconds.
    /// </summary>
    public float fallingTotalTime = 6;
    public float fallingVelocity = 0.6f;

    /// <summary>
    /// Written only at the end of SetState; all code here reads it, and comparisons go against the
    /// PLAYER_STATE_ values.
    /// </summary>
    private int state = PLAYER_STATE_START;
    /// <summary>
    /// Experience seen on the previous and current UpdateExperience call; their gap is what
    /// pointsReached tests against each level threshold.
    /// </summary>
    private int prevExperience;
    private int currExperience;
    /// <summary>
    /// Shock seen on the previous frame. A change to ShockOn.NONE forces IDLE, and any other value
    /// blocks the per-frame actions.
    /// </summary>
    private ShockOn prevShock;
    private float cameraMoveTime;
    private float cameraMoveTimeStep;
    private Vector3 cameraLocalPosOriginal;
    /// <summary>
    /// Level stored by UpdateExperience before its loop may raise components.level, so that
    /// CheckLevelUp, called right after, sees the gain and how many levels it spans.
    /// </summary>
    private int prevLevel;
    private bool hasBeenInitialized;
    /// <summary>
    /// Position at the end of the last MOVE frame (or on entering MOVE); the distance from it feeds
    /// gameReport.Walk and the tutorial countdown.
    /// </summary>
    private Vector3 prevPosition;
    private float shoppingTime;
    /// <summary>
    /// True between TurnOnLoadingMap and TurnOffLoadingMap. LateUpdate ignores input while it is
    /// set, and IsFalling reports true.
    /// </summary>
    private bool loadingMap;

    /// <summary>
    /// Instances made in Start from the matching prefab arrays, parented under
    /// SpecificParticleSystems and left with emission off.
    /// </summary>
    private Transform[] teleportDesapparitionPS;
    private Transform[] teleportApparitionPS;

    /// <summary>
    /// Countdown to the next casual idle clip, decremented by CheckAndUpdateCasualAnimation while
    /// IDLE is using the plain idle clip.
    /// </summary>
    private float timeToDropIdleCasualAnimCurrent;

    /// <summary>
    /// 0 means IsFinn(), and any other value means IsJake(); SwapPlayer flips it with 1 - value, so
    /// it stays within 0 and 1 if it starts there.
    /// </summary>
    public int selectedCharacter;
    /// <summary>
    /// Per-step combo lengths indexed by comboIndex 0 to 2, so each of the three arrays needs at
    /// least three entries; the hit time of a step is its duration minus the matching HitDelay
    /// entry.
    /// </summary>
    public float[] animComboDurationFinn;
    public float[] animComboDurationJake;
    public float[] animComboDurationArmor;
    public float comboKeyWaitTime = 0.3f;
    private float attackKeyTimer;
    /// <summary>
    /// Step of the current combo. It is set to 0 on entering ATTACK, rises on each Fire1 pressed in
    /// the combo window, and past 2 ends the attack.
    /// </summary>
    private int comboIndex;
    /// <summary>
    /// Set once DoHit has fired for the current combo step, so each step hits once; cleared again
    /// when the combo advances.
    /// </summary>
    private bool alreadyHit;
    /// <summary>
    /// Subtracted from the combo duration to give the hit time: a 0.6 duration with a 0.2 delay
    /// hits at 0.4 seconds of clip time.
    /// </summary>
    public float[] finnHitDelay;
    public float[] jakeHitDelay;
    public float[] armorHitDelay;

    /// <summary>
    /// Set in Start; GetPlayerRef, GetPlayerEntity and the coroutines go through it, so they need
    /// Start to have run.
    /// </summary>
    [NonSerialized]
    public static PlayerController playerRef;

    /// <summary>
    /// Move speed saved when SwapPlayer moves to selectedCharacter 1 and restored when it swaps
    /// back to 0.
    /// </summary>
    private float previousSpeed;
    /// <summary>
    /// Set by SetScrumbleState for scrumbledTime seconds; while set, CheckMovement remaps the input
    /// axes according to scrumbledType and CheckRoll refuses to roll.
    /// </summary>
    private bool scrumbled;
    private float scrumbledTime;
    private float scrumbledCurrentTime;
    /// <summary>
    /// Picked by Random.Range(1, 5), which for ints yields 1 to 4.
    /// </summary>
    private int scrumbledType = 1;
    /// <summary>
    /// Scrolls activated by UseScroll; UpdateScrolls advances them and drops the ones that report
    /// inactive.
    /// </summary>
    private List<ScrollBase> activeScrolls = new List<ScrollBase>();

    /// <summary>
    /// Wraps DoNormalDeath as a Boo ICallable so that UPopChoice.Show can run it when the death
    /// popup is confirmed; Call ignores its arguments and returns null.
    /// </summary>
    private class DoNormalDeathCallable : Boo.Lang.ICallable
    {
        private readonly PlayerController owner;

        public DoNormalDeathCallable(PlayerController owner)
        {
            this.owner = owner;
        }

        public object Call(object[] args)
        {
            owner.DoNormalDeath();
            return null;
        }
    }

    /// <summary>
    /// Static shortcut that reads playerRef, so it throws if Start has not yet set that field.
    /// </summary>
    public static EntityMain GetPlayerEntity()
    {
        return playerRef.entityMain;
    }

    public static PlayerController GetPlayerRef()
    {
        return playerRef;

    }

    public virtual bool IsFinn()
    {
        return selectedCharacter == 0;
    }

    /// <summary>
    /// Strict complement of IsFinn(), so any selectedCharacter other than 0 counts as Jake.
    /// </summary>
    public virtual bool IsJake()
    {
        return !(selectedCharacter == 0);
    }

    /// <summary>
    /// Restores playerReference each frame if it has been cleared, for example by setPlayer(null).
    /// </summary>
    public virtual void Update()
    {
        if(playerReference == null)
            playerReference = this.gameObject;
    }

    /// <summary>
    /// Runs from the first LateUpdate in START once entityMain reports it is initialized, and again
    /// after every Initialize. It initializes components with the current weapon and goes to IDLE.
    /// It then turns off physics collisions between the listed layer pairs, equips the rig, and
    /// starts the two-second swap delay. Last, it resets all nine teleport positions to (10, 0, 7),
    /// the same spot the cheat teleports use.
    /// </summary>
    public virtual void StartInUpdate()
    {

        components.Initialize(this.gameObject, components.inventory.GetCurrentWeapon());

        float newHP = components.GetFinalLife();

        SetState(PLAYER_STATE_IDLE);

        // --- Se ignoran collisiones entre el player y los horizontalColliders. 
        Physics.IgnoreLayerCollision(4, 14, true);
        // --- Se ignoran collisiones entre el player y los invisibleColliders. 
        Physics.IgnoreLayerCollision(4, 16, true);
        // --- Se ignoran collisiones entre el player y los anchors. 
        Physics.IgnoreLayerCollision(4, 26, true);

        // --- Se ignoran collisiones entre los BabyBear y los horizontalColliders. 
        Physics.IgnoreLayerCollision(24, 15, true);
        // --- Se ignoran collisiones entre los Jake y los horizontalColliders. 
        Physics.IgnoreLayerCollision(25, 14, true);
        // --- Se ignoran collisiones entre los Jake y los invisibleColliders. 
        Physics.IgnoreLayerCollision(25, 16, true);
        // --- Se ignoran collisiones entre los Jake y los anchors. 
        Physics.IgnoreLayerCollision(25, 26, true);

        // --- Se ignoran collisiones entre los horizontalColliders y los invisibleColliders. 
        Physics.IgnoreLayerCollision(14, 16, true);  
        Physics.IgnoreLayerCollision(14, 23, true);
        Physics.IgnoreLayerCollision(16, 23, true);


        // --- Se ignoran collisiones entre el player portal y los enemigos. 
        Physics.IgnoreLayerCollision(27, 24, true);
        Physics.IgnoreLayerCollision(27, 25, true);

        // --- Se ignoran collisiones entre el player portal y los hijos directos del player (jakefist y babyboofist). 
        Physics.IgnoreLayerCollision(27, 11, true);

        // --- Se ignoran collisiones entre el player portal y el player. 
        Physics.IgnoreLayerCollision(27, 4, true);

        // --- Se ignoran collisiones entre el player portal y el babyboo. 
        Physics.IgnoreLayerCollision(27, 3, true);

        // --- Se ignoran collisiones entre el player portal y el objeto animado. 
        Physics.IgnoreLayerCollision(27, 28, true);

        // --- Se ignoran collisiones entre el player portal y el fixedobj. 
        Physics.IgnoreLayerCollision(27, 29, true);
        // Equips the mask, ring, sword and trail only when no rig-replacing mode is on; see
        // InitEquip.
        InitEquip();
        // swapEnable stays false for two seconds, so CanSwap refuses any swap right after the
        // start of a level.
        StartCoroutine(TimedEnableSwap());
        // The loop bound matches the nine-entry teleportPosition array; this wipes the per-level
        // spots that SetTeleportPosition stored before.
        for(int i=0; i<9; i++)
        {
            teleportPosition[i] = new Vector3(10, 0, 7);
        }

    }

    /// <summary>
    /// Coroutine; after two seconds it sets swapEnable, one of the conditions CanSwap requires.
    /// </summary>
    public virtual IEnumerator TimedEnableSwap()
    {
        yield return new WaitForSeconds(2);
        swapEnable = true;
    }


    /// <summary>
    /// Applies the mask and rubber ring to the current rig, hides the ninja star, and for Finn sets
    /// the sword and caches the weapon trail bone once. It does nothing while armor, lady, stilts
    /// or god mode is on, because those modes put a different rig in animator.animator. The bone
    /// paths must match the rig hierarchy, because a failed Transform.Find returns null.
    /// </summary>
    public virtual void InitEquip() 
    {
        
            
            if (!this.IsLadyOn() && !this.IsArmored() && !this.IsStillOn() && !this.IsGodModeOn())
            {
                if (this.IsFinn())
                {
                    // --- Equipa especiales.
                    this.animator.animator.Find("Mask_1").active = this.HasMaskOn();
                    this.animator.animator.Find("LifeGuard").active = this.HasRubberRing();
                    this.animator.animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;

                    // --- Equipa las armas.
                    SwordEquipper.Get().SetSword(activeWeapon);

                    // --- Encuentra el transform del weapon trail.
                    if (this.weaponTrail == null)
                        this.weaponTrail = this.animator.animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Sword");
                }
                else
                {
                    // --- Equipa especiales.
                    this.animator.animator.Find("Mask_1").active = this.HasMaskOn();
                    this.animator.animator.Find("LifeGuard").active = this.HasRubberRing();
                    this.animator.animator.Find("Ninja_star").active = false;
                }
            }
        
    }


    public virtual void Awake()
    {
    
    }


    public virtual void SetDumbCamera(Camera camera) { this.dumbCamera = camera; }
    public virtual Camera GetDumbCamera() { return this.dumbCamera; }

    /// <summary>
    /// activeWeapon and activeHand are what SwordEquipper and HandEquipper are reset to whenever a
    /// mode, wings or the ninja star ends.
    /// </summary>
    public virtual SwordNames GetActiveWeapon() { return this.activeWeapon; }
    public virtual void SetActiveWeapon(SwordNames weapon) { this.activeWeapon = weapon; }

    public virtual void SetActiveHand(HandNames weapon) { this.activeHand = weapon; }
    public virtual HandNames GetActiveHand() { return this.activeHand; }


    /// <summary>
    /// While grabbedBy has a WolfEnemyBehaviour and the animation machine holds control, LateUpdate
    /// turns each Fire1 press into HitToEscape.
    /// </summary>
    public virtual void SetGrabbedBy(EnemyBehaviour enemy) { this.grabbedBy = enemy; }
    
    /// <summary>
    /// Caches the sibling components and the Camera child, then finds the child transforms by fixed
    /// names. It instantiates every teleport particle prefab under SpecificParticleSystems with
    /// emission off and turns off the world particle systems. It runs Initialize only on the first
    /// Start, then creates the dumb camera at a fixed pose and equips the sword.
    /// </summary>
    public virtual void Start()
    {
        playerReference = this.gameObject;
        playerRef = this;
        entityMain = (EntityMain)GetComponent(typeof(EntityMain));
        animator = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        cam = (Camera)transform.Find("Camera").GetComponent(typeof(Camera));
        camScript = (CameraScript)cam.gameObject.GetComponent(typeof(CameraScript));
        // Only stored here; the original local camera position is kept in cameraLocalPosOriginal.
        cameraLocalPosOriginal = cam.transform.localPosition;
		
        Transform thePlayer = transform.Find("EntityCommonAtts");

        character = thePlayer.transform.Find("Character");

        particlesMove = (ParticleEmitter)character.Find("MoveParticles").GetComponent(typeof(ParticleEmitter));

        shoppingTime = 0;
        Transform specificPST = transform.Find("SpecificParticleSystems");
        

        // Each instance is parented to the TeleportDesapparition holder and moved onto it, and its
        // emitter starts off, so nothing shows until other code turns emission on.
        teleportDesapparitionPS = new Transform[teleportDesapparitionPSPrefabs.Length];
        for(int i=0; i<teleportDesapparitionPS.Length; i++)
        {
            GameObject particles = (GameObject)Instantiate(teleportDesapparitionPSPrefabs[i], transform.position, transform.rotation);
            teleportDesapparitionPS[i] = particles.transform;
            teleportDesapparitionPS[i].parent = specificPST.Find("TeleportDesapparition"); 
            teleportDesapparitionPS[i].position = specificPST.Find("TeleportDesapparition").position;
            ((ParticleEmitter)teleportDesapparitionPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;

        }


        // Same setup as the loop above, for the TeleportApparition holder.
        teleportApparitionPS = new Transform[teleportApparitionPSPrefabs.Length];
        for(int i=0; i<teleportApparitionPS.Length; i++)
        {
            GameObject particles = (GameObject)Instantiate(teleportApparitionPSPrefabs[i], transform.position, transform.rotation);
            teleportApparitionPS[i] = particles.transform;
            teleportApparitionPS[i].parent = specificPST.Find("TeleportApparition"); 
            teleportApparitionPS[i].position  = specificPST.Find("TeleportApparition").position;
            ((ParticleEmitter)teleportApparitionPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;

        }

        DesactivateAllWorldParticleSystems();


        // Later level loads reach Initialize through OnLevelWasLoaded, so this only covers the
        // very first scene.
        if (!hasBeenInitialized)
            Initialize();
 
        tiroStart = true;
        // The returned instance is not stored by Start; dumbCamera is filled only through
        // SetDumbCamera.
        UnityEngine.Object.Instantiate(dumbCameraPrefab, new Vector3(10,4.5f,1.5f), Quaternion.Euler(40,0,0));
        SwordEquipper.Get().SetSword(activeWeapon);
    }

    /// <summary>
    /// Static; it reads tiroStart from the PlayerController on whatever object playerReference
    /// points to, and fails while that is null.
    /// </summary>
    public static bool isTiroStart()
    {
        return ((PlayerController)playerReference.GetComponent(typeof(PlayerController))).tiroStart;
    }

    /// <summary>
    /// Unity calls this after a scene loads. Without a quest system it does nothing; otherwise
    /// Initialize puts state back to START, so the next LateUpdate runs StartInUpdate again.
    /// </summary>
    public virtual void OnLevelWasLoaded()
    {
        if (QuestSystem.getQuestSystem() == null) return;

        Initialize();

    }

    /// <summary>
    /// Resets the experience tracking to the current value so that UpdateExperience sees no gain,
    /// clears prevShock, and puts the state machine back to START. Both flags record that this has
    /// run.
    /// </summary>
    public virtual void Initialize()
    {

        prevExperience = components.GetExperience();

        currExperience = prevExperience;
        
       prevShock = ShockOn.NONE;

        SetState(PLAYER_STATE_START);



        if (!hasBeenInitialized)
            hasBeenInitialized=true;

        initialized=true;
    }

    

    /// <summary>
    /// Runs the setup for newState and stores it as state at the end, so a call with the current
    /// state repeats the setup (ResetState relies on this). The respawn path, DEATH, sets
    /// INVULNERABLE through a nested call and returns before the final assignment. Re-entering
    /// JUMPING returns at once, so the jump target is not recomputed mid-jump.
    /// </summary>
    public virtual void SetState(int newState)
    {


        // Leaving ROLLING for any other state puts back the move speed saved when the roll began,
        // undoing the rollSpeedFactor boost set each roll frame.
        if (((state == PLAYER_STATE_ROLLING) && (newState != state)))
            entityMain.GetCharacter().SetOriginMoveSpeed(originalSpeed);

        if(newState == PLAYER_STATE_START)
        {

        }
        else if(newState == PLAYER_STATE_IDLE)
        {
            // Stops any pathing, picks the right idle clip, and, if a casual idle exists, draws a
            // fresh delay before it may play.
            entityMain.StopGoto ();
            CheckAndSetIdleAnim();
            if (this.HasIdleCasualAnimation())
                this.StartCasualAnimTimer();
        }
        else if(newState == PLAYER_STATE_MOVE)
        {
            CheckAndSetMoveAnim();

            // Snapshots the position so that the first MOVE frame measures its distance from here.
            prevPosition.x = transform.position.x;
            prevPosition.y = transform.position.y;
            prevPosition.z = transform.position.z;
        }
        else if(newState == PLAYER_STATE_ATTACK)
        {
            entityMain.StopGoto();

            Weapon theWeapon = components.inventory.GetCurrentWeapon();


            ((PlayerController)getPlayer().GetComponent(typeof(PlayerController))).gameReport.UseWeapon(theWeapon);

            // Jake picks the combo clip by the equipped hand; a hand missing from this chain
            // leaves the current animation as it is.
            if (this.IsJake())
            {
                if (this.activeHand == HandNames.JAKE_GAUNTLET)
                    this.PlayAnim("AttackCombo_A");
                else if (this.activeHand == HandNames.JAKE_PUNCH_AXE)
                    this.PlayAnim("AttackCombo_B");
                else if (this.activeHand == HandNames.JAKE_PUNCH_BALL)
                    this.PlayAnim("AttackCombo_C");
                else if (this.activeHand == HandNames.JAKE_PUNCH_FISH)
                    this.PlayAnim("AttackCombo_D");
                else if (this.activeHand == HandNames.JAKE_PUNCH_YUNQUE)
                    this.PlayAnim("AttackCombo_E");
            }
            else
                entityMain.PlayAnim(attackAnim, true);

            // Clip time and the per-step flags restart, so the combo in LateUpdate begins at step
            // 0 with no hit, trail or shout yet.
            entityMain.SetAnimTime(0);  
            comboIndex = 0;
            alreadyHit = false;
            trailActive = false;
            huoPlayed=false;
        }
        else if(newState == PLAYER_STATE_SCROLL)
        {
        }
        else if(newState == PLAYER_STATE_DIE)
        {
            // Starts the DIE timer that gates the death popup in LateUpdate.
            deadTimer = 0;

            // Drops a quarter of the gold as pickups; see DropCoinsOnDeath.
            DropCoinsOnDeath();

            PlayAnim (deathAnim);

            AudioManager.Get().playSounds3D(this.gameObject, !IsFinn()? Jake_deathVoices : Finn_deathVoices);
            AudioManager.Get().playSounds3D(this.gameObject, deathSound);
            entityMain.StopGoto ();
            entityMain.StopEmittingAllAnimatorParticleSystems ();


            ((PlayerController)getPlayer().GetComponent(typeof(PlayerController))).gameReport.KnockedOut();
            // Stops any SetLifeOverTime ramp so it cannot raise life while dead.
            needToRespawn = true;
            incrementingLife = false;

        }
        else if(newState == PLAYER_STATE_FALL)
        {

            // The clip and sounds restart only if Fall_Loop is not already playing; the airborne
            // gravity code plays Fall_Loop, so falling on from there does not restart them.
            fallingTime = 0;
            if(entityMain.GetCurrentAnim () != "Fall_Loop" || !entityMain.CurrentAnimIsPlaying())
            {
                PlayAnim ("Fall_Loop");
                AudioManager.Get().playSound3D(this.gameObject, !IsFinn()? Jake_fallVoice : Finn_fallVoice);
                fallSoundSource = AudioManager.Get().playSound3D(this.gameObject, fallSound);
            }
           
        }else if(newState == PLAYER_STATE_ARMOR){
            PlayAnim ("Spawn");
        }else if(newState == PLAYER_STATE_FLYING){
            PlayAnim ("Fly");
        }else if(newState == PLAYER_STATE_SHIELD){
            // Saves damageReduction so that CheckShield and TurnOffEndingShield can restore it
            // when the shield drops.
            previousReduction = damageReduction;
            PlayAnim ("Shield");
            entityMain.StopGoto();
            HandEquipper.Get().ActivateShield(true);
            if (directCompanion)
                directCompanion.ClearMovements();

        }else if(newState == PLAYER_STATE_TRAP){
            PlayAnim ("Party");
            entityMain.StopGoto();
            // TRAP lasts trappedTimeMax (0.5) seconds; LateUpdate counts trappedTime down and
            // returns to IDLE below zero.
            trappedTime = trappedTimeMax;
        }else if(newState == PLAYER_STATE_ROLLING){
            // Saves the base speed; each ROLLING frame sets it to originalSpeed times
            // rollSpeedFactor, and leaving the state restores it.
            originalSpeed = entityMain.GetCharacter().GetOriginMoveSpeed();
            PlayAnim ("Roll");
        }else if(newState == PLAYER_STATE_JUMPING){
            // The jump offset comes from the direction code CheckMovement stored last: 1 right, -1
            // left, 2 up, -2 down, 3 up-right, 4 up-left, -4 down-right, -3 down-left. For
            // example, -4 gives (2, 0.4, -2). Code 0 leaves a zero vector.
            if(state == PLAYER_STATE_JUMPING)
                return;
            PlayAnim ("Jump");
            Vector3 destination = new Vector3();
            float destinationVal = 2;
            float destinationYVal = 0.4f;
            if(previousDirection == -4)
                destination = new Vector3(destinationVal, destinationYVal, - destinationVal);
            else if(previousDirection == -3)
                destination = new Vector3(- destinationVal, destinationYVal, - destinationVal);
            else if(previousDirection == -2)
                destination = new Vector3(0, destinationYVal, - destinationVal);
            else if(previousDirection == -1)
                destination = new Vector3(- destinationVal, destinationYVal, 0);
            else if(previousDirection == 1)
                destination = new Vector3(destinationVal, destinationYVal, 0);
            else if(previousDirection == 2)
                destination = new Vector3(0, destinationYVal, + destinationVal);
            else if(previousDirection == 3)
                destination = new Vector3(+ destinationVal, destinationYVal, destinationVal);
            else if(previousDirection == 4)
                destination = new Vector3(- destinationVal, destinationYVal, + destinationVal);

            jumpDestination = destination;
                    
        }else if(newState == PLAYER_STATE_DANCE){
            PlayAnim ("Dance");
            // The companion dances too. LateUpdate returns at once while in DANCE, so only an
            // outside SetState ends it.
            directCompanion.SetState(CompanionState.DANCE);
            
        }else if(newState == PLAYER_STATE_KNOCKBACK){
            entityMain.StopGoto();
        }else if(newState == PLAYER_STATE_HIT){
            entityMain.StopGoto();
            entityMain.PlayAnim ("Hit_A", true);
        }else if(newState == PLAYER_STATE_FIRE){
            entityMain.StopGoto();
            entityMain.StopCurrentAnim();
            entityMain.PlayAnim ("Ninja_Stars", true);
        }else if(newState == PLAYER_STATE_INVULNERABLE){
            // Starts the post-respawn window: the timer counts up in LateUpdate, and invisible
            // stays true until it passes invulnerableTime.
            PlayAnim ("Idle");
            invulnerableTimeCurrent = 0;
            invisible = true;
        }else if(newState == PLAYER_STATE_DEATH){

            // --- Se recupera la vida y se revive.
            if (QuestSystem.getQuestSystem() != null) QuestSystem.getQuestSystem().countDead();
            // Respawn. It counts the death, refills life and drops the ManBoobs and armor modes.
            // The nested SetState then stores INVULNERABLE; because of the return below, state
            // never holds DEATH after this call. The three respawn sounds follow.
            AchievementController.GetInstance().TriggerPWn3d();
            components.ReplenishLife();
            // The off path of ManBoobsOn does not read its animator arguments, so nulls are
            // passed.
            if (isManBoobsOn) ManBoobsOn(false, null, null);
            if (isArmored) activeScroll.Deactivate();
            SetState(PLAYER_STATE_INVULNERABLE);
            needToRespawn = false;    
            AudioManager.Get().playSound3D(this.gameObject, Finn_respawnVoice);
            AudioManager.Get().playSound3D(this.gameObject, Jake_respawnVoice);
            AudioManager.Get().playSound3D(this.gameObject, respawnSound);

            
            // --- Se teleporta a la posicion inicial.
            Generator generator = Generator.getGenerator();
            // --- Special respawn checks
            if (QuestSystem.mapType == 0 && QuestSystem.mapID == 8) // --- Garden Witch Boss Battle
                generator.setPlayerInitPosGardenBoss();
            else if(QuestSystem.mapType == 1 && QuestSystem.mapID == 8) // --- Flame King Boss Battle
                generator.setPlayerInitPosFireBoss();
            else if(QuestSystem.mapType == 2 && QuestSystem.mapID == 8) // --- Death Boss Battle
                generator.setPlayerInitPosDeathBoss();                                      
            else
                generator.setPlayerInitPos();                        // --- Default

            // The companion is refilled and placed one unit along +x from the player's new spawn
            // point.
            directCompanion.components.ReplenishLife();
            directCompanion.transform.position = transform.position + new Vector3(1,0,0);
            directCompanion.ClearMovements();

            // Calls AddOrSustractHPByPercentage(25) on the boss registered through SetActiveBoss.
            if (activeBoss != null)
                activeBoss.components.AddOrSustractHPByPercentage(25);

            return;
        }

        // The only assignment of state in the class.
        state = newState;	
    }

    /// <summary>
    /// Spawns the given treasure prefab at the player's feet with no rotation; the instance is not
    /// tracked here.
    /// </summary>
    public virtual void DropCoin(GameObject g)
    {
        GameObject coin = ((GameObject)UnityEngine.Object.Instantiate(g, this.transform.position, Quaternion.identity));
    }


    /// <summary>
    /// Each Drop* spawns one treasure prefab and returns its value, which DropCoinsOnDeath
    /// subtracts: indexes 4 to 0 are worth 100, 20, 5, 2 and 1.
    /// </summary>
    public virtual int DropDiammond() {
        DropCoin(EntityManager.getManager().treasurePrefabs[4]);
        return 100;
    }
    public virtual int DropRuby() {
        DropCoin(EntityManager.getManager().treasurePrefabs[3]);
        return 20;
    }
    public virtual int DropGoldCoin() {
        DropCoin(EntityManager.getManager().treasurePrefabs[2]);
        return 5;
    }
    public virtual int DropSilverCoin() {
        DropCoin(EntityManager.getManager().treasurePrefabs[1]);
        return 2;
    }
    public virtual int DropBronzeCoin() {
        DropCoin(EntityManager.getManager().treasurePrefabs[0]);
        return 1;
    }
    /// <summary>
    /// Casts truncate: with 1000 gold, coins is 250 and gold becomes 750. Each loop drops a kind
    /// while more than its threshold is left. So 250 yields 8 rubies (90 left), 8 gold coins (50
    /// left), 18 silver (14 left) and 14 bronze, summing to 250.
    /// </summary>
    public virtual void DropCoinsOnDeath()
    {
        int coins = (int)(components.gold*0.25f);

        components.gold = (int)(components.gold*0.75f);

        for(;coins>300; coins-=DropDiammond());
        for(;coins>100; coins-=DropRuby());
        for(;coins> 50; coins-=DropGoldCoin());
        for(;coins> 15; coins-=DropSilverCoin());
        for(;coins> 0; coins-=DropBronzeCoin());

    }






    /// <summary>
    /// True in DIE. Since the DEATH setup never stores DEATH, only an outside path could make the
    /// second check true.
    /// </summary>
    public virtual bool AmIDead()
    {
        return state == PLAYER_STATE_DIE || state == PLAYER_STATE_DEATH;
    }


    public virtual void ResetState()
    {
        SetState(state); // Se fuerza un SetState al estado que se estaba para que se ejecuten las acciones del SetState.

    }

    /// <summary>
    /// LateUpdate handles the flag once the CharacterEquiper can be found, then clears it.
    /// </summary>
    public virtual void refreshCustomization()
    {
        this.needsRefreshCustomization = true;
    }




    /// <summary>
    /// Trades the visible character with the companion. selectedCharacter flips first, so the
    /// branches below see the new value. It exchanges the rig transforms and Animation components
    /// of the two AnimationMachines, reparents each rig at the other's old pose, and swaps facings
    /// and positions. It also trades move speed and the weapon between this inventory's slot 0 and
    /// the companion's.
    /// </summary>
    public virtual void SwapPlayer()
    {


        selectedCharacter = 1 - selectedCharacter;

        AnimationMachine currPlayerAnimator = null;
        AnimationMachine destinePlayerAnimator = null;

        currPlayerAnimator = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        destinePlayerAnimator = (AnimationMachine)directCompanion.gameObject.GetComponent(typeof(AnimationMachine));

        Transform tempAnimator = currPlayerAnimator.animator;
        currPlayerAnimator.animator = destinePlayerAnimator.animator;
        destinePlayerAnimator.animator = tempAnimator;

        // --- Se intercambian los animation componente.
        Animation tempAnimations = currPlayerAnimator.animations;
        currPlayerAnimator.animations = destinePlayerAnimator.animations;
        destinePlayerAnimator.animations = tempAnimations;


        // The old parents are read before reparenting, so each rig ends up under the other object
        // at that object's position and rotation.
        Transform prevAnimatorTransform = currPlayerAnimator.animator.parent;
        Transform destAnimatorTransform = destinePlayerAnimator.animator.parent;
        currPlayerAnimator.animator.position = destAnimatorTransform.position;
        destinePlayerAnimator.animator.position = prevAnimatorTransform.position;
        currPlayerAnimator.animator.rotation = destAnimatorTransform.rotation;
        destinePlayerAnimator.animator.rotation = prevAnimatorTransform.rotation;

        currPlayerAnimator.animator.parent = destAnimatorTransform;
        destinePlayerAnimator.animator.parent = prevAnimatorTransform;




        Vector3 previousPlayerRotation = this.character.rotation.eulerAngles;
        Vector3 previousBearRotation = this.directCompanion.character.rotation.eulerAngles;

        character.rotation = Quaternion.Euler(previousBearRotation.x, previousBearRotation.y, previousBearRotation.z);
        directCompanion.character.rotation = Quaternion.Euler(previousPlayerRotation.x, previousPlayerRotation.y, previousPlayerRotation.z);


        Vector3 babyBearPosition = directCompanion.transform.position;
        Vector3 currentBearPosition = transform.position;
        // Out of water both bodies are lifted 0.1 so they land on the ground again; while swimming
        // they keep their exact heights.
        if (!entityMain.IsSwimming())
        {
            transform.position = babyBearPosition + new Vector3(0, 0.1f, 0);
            directCompanion.transform.position = currentBearPosition + new Vector3(0, 0.1f, 0);
        }
        else
        {
            transform.position = babyBearPosition;
            directCompanion.transform.position = currentBearPosition;
        }
        float babyBearMoveSpeed = directCompanion.GetMoveSpeed();
        Weapon tempWeapon = null;
        // --- Se intercambian las armas.


        if (this.selectedCharacter == 1)
        {
            this.previousSpeed = components.GetMoveSpeedCurrent();
            components.SetOriginMoveSpeed(babyBearMoveSpeed);

            tempWeapon = directCompanion.components.inventory.weapon;
            directCompanion.components.inventory.weapon = components.inventory.weapon[0];
            components.inventory.weapon[0] = tempWeapon;
      
        }
        else
        {
            components.SetOriginMoveSpeed(this.previousSpeed);

            tempWeapon = components.inventory.weapon[0];
            components.inventory.weapon[0] = directCompanion.components.inventory.weapon;
            directCompanion.components.inventory.weapon = tempWeapon;
           
        }


        directCompanion.ClearMovements();
        directCompanion.Swap();
    }


    /// <summary>
    /// Called by the death popup; it goes straight to the DEATH respawn in SetState.
    /// </summary>
    public virtual void DoNormalDeath()
    {
        SetState(PLAYER_STATE_DEATH);
    }

    public virtual void GoToMenu()
    {
        GUIRefresh.Get().QuitGame();
    }

    /// <summary>
    /// Runs the per-frame player logic in a fixed order. The order is: shader globals, the START
    /// hook, the UI gates, the own gravity, the scramble timer, the customization refresh and the
    /// first appearance. Then come the DIE handling, the life check, the life ramp, scripted
    /// control, the input lock and gold pickup. Last comes the state dispatch. Each early return
    /// skips everything after it for that frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        // Keeps invisible true every frame while the mask is on, even after the INVULNERABLE timer
        // clears it.
        if (hasMaskOn)
            invisible = true;


        Shader.SetGlobalFloat("WORLD_RADIUS", worldSize);
        Shader.SetGlobalFloat("WORLD_RADIUS_SQUARED", worldSize * worldSize);
        // START waits here until entityMain is ready; StartInUpdate then goes to IDLE, so this
        // runs once per Initialize.
        if (state == PLAYER_STATE_START && entityMain.isInitialized())
        {
            StartInUpdate();
            return;
        }

        if (GUIRefresh.Get()==null) return;

        if (UStory.Get()!=null && UStory.Get().enabled) return;

        // This voice check sits before the loader-screen gate, and wasOnEdge is updated only after
        // that gate.
        if(!wasOnEdge && entityMain.IsOnEdge ()&& state != PLAYER_STATE_FALL){
            wasOnEdge = true;
            AudioManager.Get().playSound3D(this.gameObject, !IsFinn()? Jake_onEdgeVoice : Finn_onEdgeVoice);
        }

        if (ULoaderScreen.Get() != null && ULoaderScreen.Get().enabled)
            return; 

        wasOnEdge = entityMain.IsOnEdge();
        


        RaycastHit hit = new RaycastHit();
        // Own gravity, run when not on the lady, not jumping, not falling and not in any pool
        // state. A pending flap impulse raises the body; otherwise a 10-unit ray cast down from
        // 0.5 above on the Terrain layer finds the ground, and the body sinks toward it or snaps
        // onto it.
        if ((GUIRefresh.Get() != null) && !onLady && state != PLAYER_STATE_JUMPING && state != PLAYER_STATE_FALL && state != PLAYER_STATE_FELL && !entityMain.IsSwimming() &&!entityMain.IsEnteringPool()&&!entityMain.IsLeavingPool()){
            if(impulseFutureY != 0)
            {
                isOnAir = true;
                // Rises 0.04 per frame until impulseFutureY is reached: from y 1.0 with a target
                // of 1.8, that takes 20 frames. The companion's height follows.
                transform.position = new Vector3(transform.position.x, transform.position.y+0.04f, transform.position.z);
                directCompanion.transform.position = new Vector3(directCompanion.transform.position.x, transform.position.y, directCompanion.transform.position.z);
                if(transform.position.y >= impulseFutureY){
                    impulseFutureY = 0;
                }
            }
            else if(Physics.Raycast (transform.position + new Vector3(0, 0.5f, 0), -Vector3.up, out hit, 10.0f, 1 << LayerMask.NameToLayer("Terrain")))
            {
                // The sink step grows by its tic each airborne frame up to a cap: free fall goes
                // 0.0026 per frame up to 0.17 (about 66 frames), and winged fall goes 0.001 per
                // frame up to 0.06.
                if(transform.position.y > hit.point.y){
                    transform.position = new Vector3(transform.position.x, transform.position.y - (entityMain.IsFlying()? fallingIncrementWings : fallingIncrement), transform.position.z);
                    if(entityMain.IsFlying ()){
                        fallingIncrementWings+=fallingIncrementTicWings;
                        fallingIncrementWings = Mathf.Min (fallingIncrementWings, fallingIncrementTotalWings);
                    }else{
                        fallingIncrement+=fallingIncrementTic;
                        fallingIncrement = Mathf.Min (fallingIncrement, fallingIncrementTotal);
                    }
                    if(directCompanion != null){
                        directCompanion.transform.position = new Vector3(directCompanion.transform.position.x, transform.position.y, directCompanion.transform.position.z);
                    }
                    isOnAir = true;
                }
                // Checked after the sink so that a step that overshoots the ground is snapped back
                // onto the hit point in the same frame.
                if(transform.position.y <= hit.point.y){
                    transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                    isOnAir = false;
                }
            }else{
                // With no Terrain below, FALL starts only after Initialize and once below -0.2;
                // until then the body keeps sinking with the growing step and loops Fall_Loop.
                if(initialized)
                    if(transform.position.y < -0.2f)
                    {
                        isOnAir = false;
                        SetState (PLAYER_STATE_FALL);
                        return;
                    }
                transform.position = new Vector3(transform.position.x, transform.position.y - (entityMain.IsFlying()? fallingIncrementWings : fallingIncrement), transform.position.z);
                if(entityMain.IsFlying ()){
                    fallingIncrementWings+=fallingIncrementTicWings;
                    fallingIncrementWings = Mathf.Min (fallingIncrementWings, fallingIncrementTotalWings);
                }else{
                    fallingIncrement+=fallingIncrementTic;
                    fallingIncrement = Mathf.Min (fallingIncrement, fallingIncrementTotal);
                }
                if(directCompanion != null){
                    directCompanion.transform.position = new Vector3(directCompanion.transform.position.x, transform.position.y, directCompanion.transform.position.z);
                }
                PlayAnim("Fall_Loop");
            }
        }
        // The scramble ends by itself once its own timer passes the time given to
        // SetScrumbleState.
        if(scrumbled)
        {
            scrumbledCurrentTime+= Time.deltaTime;
            if(scrumbledCurrentTime > scrumbledTime)
                scrumbled = false;
        }

        if(needsRefreshCustomization) // if player was another body, need to refresh mesh members.
        {

            // If the rig has no CharacterEquiper yet, the whole frame returns here and the flag
            // stays set for the next frame.
            CharacterEquiper equiper = (CharacterEquiper)animator.getAnimator().GetComponentInChildren(typeof(CharacterEquiper));

            if (!equiper)
                return;
			
            components.inventory.refreshEquipmentMeshes();
            needsRefreshCustomization=false;
        }

        if (!entityMain.GetManager()) return;

        // One-time entrance, once the UI, the companion and the effect manager exist. The
        // companion is placed at +0.5, +0.5, and portal effects and the teleport sound play on
        // both.
        if (playerFirstApparition && GUIRefresh.Get() != null && directCompanion != null && GlobalEffectManager.Get()!=null)
        {
            playerFirstApparition = false;
            directCompanion.transform.position = this.transform.position + new Vector3(0.5f,0,0.5f);
            AudioManager.Get().playSound3D(this.gameObject, !playerRef.IsFinn()? playerRef.finnTeleportSpawn : playerRef.finnTeleportSpawn);
            GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), this.transform.position);
            GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), directCompanion.transform.position);
        }



        // DIE and DEATH stop the frame after this block, so no input, gravity-free logic or state
        // dispatch runs while dead.
        bool useDefaultSM = false;
        int cState = state;

        // ---Maquina de estados para definir que hacer si estás en tal estado de estado.

       if (cState == PLAYER_STATE_DIE)
        {
            deadTimer += Time.deltaTime;

            // The !enabled check keeps the popup from opening twice. With deadTime 4 it can open
            // from 0.8 to 3 seconds; after that no new popup appears in this state.
            if (deadTimer > deadTime/5 && !UPopChoice.Get().enabled && deadTimer < deadTime-1)
                UPopChoice.Get().Show(deathMessage, new DoNormalDeathCallable(this), true);

            useDefaultSM = true;
        }
        else  if (cState == PLAYER_STATE_DEATH)
            useDefaultSM = true;

        if (useDefaultSM)
            return;

        // components reporting death moves the player to DIE before any other state logic runs.
        if (components.IsDead())
        {
            SetState(PLAYER_STATE_DIE);
            return;
        }

        // Ramp set by SetLifeOverTime: life rises by lifeIncrement each frame for 21 frames, then
        // is clamped down to finalLife if above it. From 50 toward 90 the step is 2, giving 92
        // after 21 frames, clamped to 90.
        if(incrementingLife){
            lifeIncrementCurrent+=Time.deltaTime;
            if(lifeIncrementCurrent > 0.1f)
                lifeIncrementCurrent = 0;

            entityMain.GetCharacter().SetLife(entityMain.GetCharacter().GetLife()+lifeIncrement);

            lifeIncrementCount++;
            if(lifeIncrementCount > 20){
                incrementingLife = false;      
                lifeIncrementCount = 0;    
                if(entityMain.GetCharacter().GetLife() > finalLife)
                    entityMain.GetCharacter().SetLife(finalLife);
            }            
        }

        // While a complex animation owns the character, only the escape from a wolf grab is read;
        // everything else waits.
        if(entityMain.animationMachineHasControl){

            if((this.grabbedBy != null) && ((WolfEnemyBehaviour)grabbedBy.GetComponent(typeof(WolfEnemyBehaviour)) != null))
                if(UnityEngine.Input.GetButtonDown("Fire1"))
                    ((WolfEnemyBehaviour)this.grabbedBy.GetComponent(typeof(WolfEnemyBehaviour))).HitToEscape();

            
            return;
        }

		// lockPlayerTime counts down every frame and starts at 2, so input is ignored for the
		// first two seconds and for one second after entering a portal. With control off, a move
		// already started (a scripted walk) runs until it arrives.
		lockPlayerTime -= Time.deltaTime;
        if(!controllerOn || loadingMap || lockPlayerTime>0){
            if(state == PLAYER_STATE_MOVE && !entityMain.IsMoving ())
            {
                SetState (PLAYER_STATE_IDLE);
            }
            else if(lockPlayerTime > 0)
                SetState (PLAYER_STATE_IDLE);
            return;
        }

        // --- Se chequea que no este colisionando con items del pickup menos el arco
        GameObject itemColliding = entityMain.CollidesWithItems3D();
        if(itemColliding != null) {
            ItemBehaviour itemBehaviour = (ItemBehaviour)itemColliding.GetComponent(typeof(ItemBehaviour));

            if(itemBehaviour.item.getType() == UssableTypes.GOLD)
                entityMain.PickupItem(itemColliding);
        }

        // During INVULNERABLE only this timer runs; experience, components.Update and all state
        // branches below are skipped until it ends.
        if (state == PLAYER_STATE_INVULNERABLE){
            invulnerableTimeCurrent+=Time.deltaTime;
            if(invulnerableTimeCurrent > invulnerableTime){
                SetState(PLAYER_STATE_IDLE);
                invisible = false;
            }
        }else{
            // Order matters: UpdateExperience records prevLevel before raising the level, and
            // CheckLevelUp then compares against it in the same frame.
            UpdateExperience();
            
            CheckLevelUp();

            components.Update();

            // The shield branch polls LeftShift only for Jake; CheckShield ends the shield when it
            // is released.
            if(state == PLAYER_STATE_SHIELD)
            {
                if(this.IsJake())
                    CheckShield();
            }
            else if(state == PLAYER_STATE_TRAP)
            {
                trappedTime-=Time.deltaTime;
                if(trappedTime<0)
                    SetState(PLAYER_STATE_IDLE);
            }else if(state == PLAYER_STATE_DANCE)
            {
                // DANCE skips shocks, input and everything else below.
                return;
            }
            else if(state == PLAYER_STATE_ROLLING)
            {
                // The roll ends when another clip has replaced Roll or within 0.25 seconds of the
                // clip's end. The tap tracking is cleared so the held direction cannot start a new
                // roll at once.
                if((entityMain.GetCurrentAnim() != "Roll") || (entityMain.GetCurrentAnimTime()>entityMain.GetCurrentAnimDuration()-0.25f))
                {
                    tapTimer = 0;
                    tapKeys = 0;
                    tapValid = false;
                    entityMain.GetCharacter().SetOriginMoveSpeed(originalSpeed);
                    SetState (PLAYER_STATE_IDLE);
                    return;
                }

                if(entityMain.GetCurrentAnimDuration() - entityMain.GetCurrentAnimTime() <= 0.1f)
                {
                    entityMain.StopGoto();
                    if(directCompanion)
                        directCompanion.ClearMovements();
                    return;
                }

                // tapKeys holds one direction code from CheckRoll, so the roll moves along one
                // axis only, by a 0.1 target step per frame. Speed during the roll is
                // originalSpeed times rollSpeedFactor, for example 4 × 1.5 = 6.
                int left = 1;
                int right = 2;
                int up = 4;
                int down = 8;
                float incrementX = 0;
                float incrementZ = 0;
                float rollSpeed = 0.1f;
                if(tapKeys == left)
                    incrementX -= rollSpeed;
                else if(tapKeys == right)
                    incrementX += rollSpeed;
                else if(tapKeys == down)
                    incrementZ -= rollSpeed;
                else if(tapKeys == up)
                    incrementZ += rollSpeed;
                entityMain.GetCharacter().SetOriginMoveSpeed(originalSpeed*rollSpeedFactor);

                // Entering a pool shrinks the step to a thousandth, and an edge cancels it, so a
                // roll cannot carry the player into water or off a ledge.
                if(entityMain.IsEnteringPool())
                {
                    incrementX*=0.001f;
                    incrementZ*=0.001f;
                }
                if(entityMain.IsOnEdge())
                {
                    incrementX = 0;
                    incrementZ = 0;
                }
                entityMain.GotoPlace(transform.position.x+incrementX, transform.position.z+incrementZ);

                return;
            }

            // Armored players are not stunned: the shock is treated as NONE, and the Stunned clip
            // does not play.
            ShockOn currShock = components.GetCurrentShock();

            if(currShock == ShockOn.STUN  ){
                if(!isArmored)
                    PlayAnim ("Stunned");
                else
                    currShock = ShockOn.NONE;
            }

            // Only a change of shock acts here: a return to NONE puts the player in IDLE, and a
            // new shock stops the move particles.
            if (prevShock != currShock)
            {
                if (currShock == ShockOn.NONE)
                    SetState (PLAYER_STATE_IDLE);
                else
                    particlesMove.emit = false;

                prevShock = currShock;
            }

            float knockBackValueThreshold = 0.03f;
            // Movement at an angle set by other code is cancelled unless the shock is KNOCKBACK.
            if(currShock != ShockOn.KNOCKBACK && entityMain.IsMovingInAngle())
                entityMain.StopGotoAngle();

            if(prevShock != ShockOn.NONE && prevShock != ShockOn.SPEED_CHANGE) return; // if there is a shock, don't do anything.

            // LevelUp plays after LevelUp(); actions stay disabled until the clip stops, and then
            // control comes back in IDLE.
            if(entityMain.GetCurrentAnim() == "LevelUp")
            {
                if (entityMain.CurrentAnimIsPlaying())
                    return;

                haveLevelUp = false;
                GetPlayerRef().EnableAction(true);
                SetState(PLAYER_STATE_IDLE);
            }

            // Reached when the LevelUp clip was replaced before it finished, so actions are still
            // re-enabled.
            if(haveLevelUp){

                haveLevelUp = false;
                GetPlayerRef().EnableAction(true);
                SetState(PLAYER_STATE_IDLE);
                
            }
                
            // An open shop, popup or chest blocks all play and holds the player in IDLE, unless a
            // scripted animation owns the body.
            if(!UCommerce.Get().closed || UPopChoice.Get().popUpActive || !UChest.GetChest().closed)
            {
                if(state != PLAYER_STATE_IDLE && !this.entityMain.animationMachineHasControl)
                    SetState(PLAYER_STATE_IDLE);
                
                return;
            }
            else if(state == PLAYER_STATE_KNOCKBACK){

                // Knockback eases toward the target with Lerp at Time.deltaTime × 3, about 5% of
                // the remaining gap per frame at 60 fps.
                Vector3 lastPosition = transform.position;
                
                transform.position = Vector3.Lerp(transform.position, new Vector3(knockBackX, transform.position.y, knockBackZ), Time.deltaTime * 3);

                Collider[] anticollisionPlayers = Physics.OverlapSphere(new Vector3(transform.position.x, transform.position.y+1, transform.position.z), GetComponent<CharacterController>().radius);

                // --- Checks if is touching the floor.
                RaycastHit raycastHit = new RaycastHit();
                // More than one collider in the sphere around the upper body, or no Terrain below,
                // puts the player back at his last position and ends the knockback.
                if(anticollisionPlayers.Length > 1 || !Physics.Raycast (transform.position + new Vector3(0, 0.5f, 0), -Vector3.up, out raycastHit, 10.0f, 1 << LayerMask.NameToLayer("Terrain"))){
                    // --- Se rebota en la pared
                    transform.position = lastPosition;
                    SetState (PLAYER_STATE_IDLE);
                }

                // The knockback ends when x and z are both within 0.03 of the target.
                if(transform.position.x > knockBackX-knockBackValueThreshold && transform.position.x < knockBackX+knockBackValueThreshold &&
                    transform.position.z > knockBackZ-knockBackValueThreshold && transform.position.z < knockBackZ+knockBackValueThreshold)
                    SetState (PLAYER_STATE_IDLE);
            
            }else if(state == PLAYER_STATE_HIT){
                // The hit reaction ends with its clip and also resets the combo step.
                if(!entityMain.CurrentAnimIsPlaying())
                {
                    comboIndex = 0;
                    SetState (PLAYER_STATE_IDLE);
                }
            }else if(state == PLAYER_STATE_FIRE){

                if(!entityMain.CurrentAnimIsPlaying())
                    SetState (PLAYER_STATE_IDLE);

            }else if(state == PLAYER_STATE_JUMPING){

                // Jumps move the body only with stilts on. From 0.5 seconds of clip time the body
                // moves by a tenth of jumpDestination each frame until 1.65 seconds. The y part
                // flips sign at 0.83, so with 0.4 it rises 0.04 per frame, then drops by the same
                // amount.
                if(IsStillOn())
                {
                    if(entityMain.GetCurrentAnimTime() > 0.5f)
                    {
                        isOnAir = true;
                        if(jumpDestination.y > 0 && entityMain.GetCurrentAnimTime() > 0.83f)
                            jumpDestination.y = -jumpDestination.y;
                        if(entityMain.GetCurrentAnimTime() < 1.65f)
                            transform.position = transform.position + (jumpDestination*0.1f);
                        
                    }
                    if(!entityMain.CurrentAnimIsPlaying())
                        SetState (PLAYER_STATE_IDLE);
                }
                else
                    SetState (PLAYER_STATE_IDLE);
            }else if(state == PLAYER_STATE_FALL){

                // Sinks at fallingVelocity units per second, using the frame time, not the
                // per-frame step of the gravity code.
                fallingTime += Time.deltaTime;

                transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime*this.fallingVelocity, transform.position.z);
                if(fallingTime > fallingTotalTime){
                    fallingTime = -9999;

                    // FallBelow takes the player back to the level before, or keeps him on
                    // level 0, so the spot saved for that level is read.
                    entityMain.FallBelow(teleportPosition[Mathf.Max(QuestSystem.mapID-1, 0)]);
                }

            }else if(state == PLAYER_STATE_ARMOR){
                // TurnArmorOn cleared freeToAction; it comes back once the Spawn clip from
                // SetState(ARMOR) stops.
                if(!entityMain.CurrentAnimIsPlaying())
                {
                    freeToAction = true;
                    SetState (PLAYER_STATE_IDLE);
                }
            }else if(state == PLAYER_STATE_FELL){
                

                fallingTime += Time.deltaTime;

                transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime*this.fallingVelocity, transform.position.z);
                // Landing happens at y 0: the body is snapped there, the sound stops, and
                // TimedTeleportEffect brings the companion back through a portal.
                if(transform.position.y <= 0){
                    transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                    PlayAnim("Fall_End");
                    StartCoroutine(TimedTeleportEffect());
                    if(fallSoundSource)
                        fallSoundSource.Stop();
                    SetState(PLAYER_STATE_TOUCHDOWN);
                }

            }else{                

                // Default branch for IDLE, MOVE, ATTACK, TOUCHDOWN and any state without its own
                // branch. Roll and shield checks run first; the input checks run only while
                // actions are enabled.
                if(state == PLAYER_STATE_TOUCHDOWN && !entityMain.CurrentAnimIsPlaying())
                    SetState (PLAYER_STATE_IDLE);

                if(IsFinn()){
                    CheckRoll();
                }
                
                if(this.IsJake())
                    CheckShield();
                
                if(IsActionEnabled())
                {
                    // Movement runs before attack, so CheckMovement can switch to MOVE or IDLE
                    // before CheckAttack tests FreeToAction in the same frame.
                    CheckSwap();
                    CheckMovement ();
                    CheckAttack ();
                }

                if(state == PLAYER_STATE_ATTACK){

                    // Finn's sword trail attaches once per step while unarmored; it lasts 0.4
                    // seconds, or 0.8 on the third step.
                    if(IsFinn() && !this.isArmored && !alreadyHit && !trailActive)
                    {
                        if(this.comboIndex != 2)
                        {
                        UnityEngine.Object.Destroy (GlobalEffectManager.Get ().AttachCommonEffect2(CommonEffectsEnum.SWORD_TRAIL, new Vector3(0,0,0), Quaternion.Euler (0,0,0), weaponTrail), 0.4f);
                        trailActive = true;
                        }

                        if(this.comboIndex == 2)
                        {
                        UnityEngine.Object.Destroy (GlobalEffectManager.Get ().AttachCommonEffect2(CommonEffectsEnum.SWORD_TRAIL, new Vector3(0,0,0), Quaternion.Euler (0,0,0), weaponTrail), 0.8f);
                        trailActive = true;
                        }
                    }
                    // Hit time is the step duration minus its delay; the armor values win over
                    // both characters, and Jake uses his own pair.
                    float animHitTime = animComboDurationFinn[comboIndex]-finnHitDelay[comboIndex];
                    if(isArmored)
                        animHitTime = animComboDurationArmor[comboIndex]-armorHitDelay[comboIndex];
                    else if(IsJake())
                        animHitTime = animComboDurationJake[comboIndex]-jakeHitDelay[comboIndex];

                    // On Finn's third step the sound and voice play one second of clip time before
                    // the hit, and huoPlayed keeps them from repeating.
                    if(!alreadyHit && !huoPlayed && IsFinn() && comboIndex==2 && entityMain.GetCurrentAnimTime() >= animHitTime-1)
                        {
                            if(comboIndex < Finn_attackMeleeSounds.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Finn_attackMeleeSounds[comboIndex]);
                            if(comboIndex < Finn_attackMeleeVoices.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Finn_attackMeleeVoices[comboIndex]);
                            huoPlayed = true;
                        }
                    // The hit fires once per step when clip time reaches the hit time; only the
                    // third step (comboIndex 2) knocks back. Finn's third step already played its
                    // sounds above.
                    if(!alreadyHit && entityMain.GetCurrentAnimTime() >= animHitTime){
                        alreadyHit = true;
                        if(IsFinn() && comboIndex!=2)
                        {
                            if(comboIndex < Finn_attackMeleeSounds.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Finn_attackMeleeSounds[comboIndex]);
                            if(comboIndex < Finn_attackMeleeVoices.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Finn_attackMeleeVoices[comboIndex]);
                        }
                        else if(!IsFinn())
                        {
                            if(comboIndex < Jake_attackMeleeSounds.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Jake_attackMeleeSounds[comboIndex]);
                            if(comboIndex < Jake_attackMeleeVoices.Length)
                                AudioManager.Get().playSound3D(this.gameObject, Jake_attackMeleeVoices[comboIndex]);
                        }
                        DoHit(comboIndex==2);
                    }


                    // Fire1 advances the combo only inside the window from the step duration minus
                    // comboDetection up to the duration: 0.6 with 0.15 gives 0.45 to 0.6. A fourth
                    // press takes comboIndex to 3 and ends the attack.
                    float animKeyingDuration = IsFinn()? animComboDurationFinn[comboIndex]-comboDetection : animComboDurationJake[comboIndex]-comboDetection;
                    float animDuration = IsFinn()? animComboDurationFinn[comboIndex] : animComboDurationJake[comboIndex];
                    if(isArmored)
                    {
                        animKeyingDuration = animComboDurationArmor[comboIndex]-comboArmorDetection;
                        animDuration = animComboDurationArmor[comboIndex];
                    }
                    if(entityMain.GetCurrentAnimTime() >= animKeyingDuration){
                        if(entityMain.GetCurrentAnimTime() < animDuration)
                        {


                            if(UnityEngine.Input.GetButtonDown("Fire1")){
                                
                                comboIndex++;
                                if(comboIndex <= 2){
                                    alreadyHit = false;
                                    trailActive = false;
                                    // On Jake's third step the equipped hand is enabled; the end
                                    // of the combo below disables it again.
                                    if(IsJake() && comboIndex == 2)
                                        HandEquipper.Get().EnableHand(activeHand);
                                }else
                                    SetState(PLAYER_STATE_IDLE);


                            }
                            
                            
                        }
                    }
                    // The duration is read again for the new step so that the end check uses the
                    // right entry; comboIndex above 2 would be outside the three entries.
                    if(comboIndex <= 2)
                    {
                        animDuration = IsFinn()? animComboDurationFinn[comboIndex] : animComboDurationJake[comboIndex];
                        if(isArmored)
                            animDuration = animComboDurationArmor[comboIndex];
                    }
                    if(comboIndex > 2 || entityMain.GetCurrentAnimTime()>=animDuration){
                        SetState(PLAYER_STATE_IDLE);
                        HandEquipper.Get().DisableHand();
                    }

                    // A combo past its first step whose clip time reads exactly 0 (restarted or
                    // stopped) ends in IDLE.
                    if(comboIndex>0 && entityMain.GetCurrentAnimTime() == 0)
                        SetState(PLAYER_STATE_IDLE);

                }
                // Casual idle: when the casual clip has finished, the plain idle comes back. While
                // not casual and the timer is still running, the plain idle stays. Otherwise, when
                // the timer has just expired or the casual clip is still playing, the casual clip
                // is kept or started.
                if(state == PLAYER_STATE_IDLE){

                    if(entityMain.GetCurrentAnim() == idleAnimCasual && !entityMain.CurrentAnimIsPlaying())
                        this.CheckAndSetIdleAnim();
                    else if(entityMain.GetCurrentAnim() != idleAnimCasual && !this.CheckAndUpdateCasualAnimation())
                        this.CheckAndSetIdleAnim();
                    else
                        this.CheckAndSetCasualIdleAnim();
                    
                    if(particlesMove.emit)
                        particlesMove.emit = false;
                }
                else if(state == PLAYER_STATE_MOVE){

                    // gameReport.Walk receives the square root of the GetDist2D value, while the
                    // tutorial countdown below subtracts the value itself; leaving a pool adds
                    // nothing to the report.
                    CheckAndSetMoveAnim();


                    if(!entityMain.IsLeavingPool())
                        ((PlayerController)getPlayer().GetComponent(typeof(PlayerController))).gameReport.Walk(Mathf.Sqrt(SymeriaUtils.GetDist2D (prevPosition, transform.position)));
                    if(walkedDistanceToTutorial > 0)
                    {
                        walkedDistanceToTutorial -= SymeriaUtils.GetDist2D (prevPosition, transform.position);
                        if(walkedDistanceToTutorial<0)
                        {
                            Tutorial.Get().ShowSwap();
                        }
                    }

                    prevPosition.x = transform.position.x;
                    prevPosition.y = transform.position.y;
                    prevPosition.z = transform.position.z;
                }

                // With god mode on, enemies within 1.5 of the player or the companion take 9999
                // damage and are registered as killed. The three boss types are not damaged;
                // instead they make activeScroll deactivate.
                if (isGodModeOn)
                {

                    Collider[] colliders = Physics.OverlapSphere(this.transform.position, 1.5f);

                    for (int i = 0; i < colliders.Length; i++)
                    {
                        if (colliders[i].gameObject.layer == LayerMask.NameToLayer("Enemies"))
                        {
                            GameObject go1 = colliders[i].gameObject;

                            EnemyBehaviour eb1 = ((EnemyBehaviour)go1.GetComponent(typeof(EnemyBehaviour)));
                            if(eb1 is DeathBossBehaviour || eb1 is GardenWitchBossBehaviour || eb1 is FlameKingBossBehaviour)
                                activeScroll.Deactivate();
                            else
                            {
                                ((EnemyBehaviour)go1.GetComponent(typeof(EnemyBehaviour))).DoDamage(9999);
                                EntityManager.getManager().KillEnemyResult(GetPlayerRef().gameObject, go1, ((EntityMain) go1.GetComponent(typeof(EntityMain))).GetCharacter() as Enemy);
                            }
                        }
                    }

                    colliders = Physics.OverlapSphere(this.directCompanion.transform.position, 1.5f);

                    for (int i = 0; i < colliders.Length; i++)
                    {
                        if (colliders[i].gameObject.layer == LayerMask.NameToLayer("Enemies"))
                        {
                            GameObject go2 = colliders[i].gameObject;
                            EnemyBehaviour eb2 = ((EnemyBehaviour)go2.GetComponent(typeof(EnemyBehaviour)));
                            if(eb2 is DeathBossBehaviour || eb2 is GardenWitchBossBehaviour || eb2 is FlameKingBossBehaviour)
                                activeScroll.Deactivate();
                            else
                            {
                                ((EnemyBehaviour)go2.GetComponent(typeof(EnemyBehaviour))).DoDamage(9999);
                                EntityManager.getManager().KillEnemyResult(GetPlayerRef().gameObject, go2,((EntityMain) go2.GetComponent(typeof(EntityMain))).GetCharacter() as Enemy);
                            }
                        }
                    }
                }
				
			}

		}
    }

    /// <summary>
    /// Turns the body toward a world point without moving it.
    /// </summary>
    public virtual void LookFor(float posX, float posZ)
    {
        entityMain.TurnFromPos(posX, posZ, false);
    }

    /// <summary>
    /// The int argument is not read; it switches on the shield state, the same as holding
    /// LeftShift.
    /// </summary>
    public virtual void TurnOnEndingShield(int value)
    {
        SetState(PLAYER_STATE_SHIELD);
    }

    /// <summary>
    /// Ends the shield the same way CheckShield does on release, including restoring
    /// damageReduction.
    /// </summary>
    public virtual void TurnOffEndingShield(int value)
    {
        HandEquipper.Get().ActivateShield(false);
        damageReduction = previousReduction;
        SetState(PLAYER_STATE_IDLE);
    }

    public virtual void PlayShieldSound()
    {
        AudioManager.Get().playSound3D(this.gameObject, shieldSound);
    }

    /// <summary>
    /// Holding LeftShift puts the player in SHIELD from IDLE or MOVE, and letting go drops it and
    /// restores damageReduction. Armor, ManBoobs and wings (jakeWings set) block the shield
    /// entirely.
    /// </summary>
    public virtual void CheckShield()
    {

        if(isArmored || IsManBoobsOn ()||jakeWings!=null)
            return;
        if(state != PLAYER_STATE_IDLE && state != PLAYER_STATE_MOVE && state != PLAYER_STATE_SHIELD)
            return;


        bool getABool = UnityEngine.Input.GetKey (KeyCode.LeftShift);



        if (getABool)
        {
            if(state != PLAYER_STATE_SHIELD)
                SetState(PLAYER_STATE_SHIELD);
                
        }
        else
        {

            if (state == PLAYER_STATE_SHIELD || HandEquipper.Get().IsShieldActive())
            {
                HandEquipper.Get().ActivateShield(false);
                damageReduction = previousReduction;
                SetState(PLAYER_STATE_IDLE);
            }
        }
    
    }

    /// <summary>
    /// Double-tap roll from IDLE or MOVE. Pressing a direction sets tapKeys and a 0.17-second
    /// tapTimer. A frame with no input sets tapValid. Pressing the same direction again while
    /// tapTimer is above 0 starts ROLLING. The check comes before tapTimer is reduced, and pool
    /// states void the pending tap.
    /// </summary>
    public virtual void CheckRoll()
    {

        if(state != PLAYER_STATE_IDLE && state != PLAYER_STATE_MOVE)
            return;
        if(isArmored || IsManBoobsOn() || jakeWings!=null || scrumbled || entityMain.IsOnEdge() || isGodModeOn || isOnAir || !IsActionEnabled())
            return;

        int left = 1;
        int right = 2;
        int up = 4;
        int down = 8;
        int lastinput = 0;
        // Horizontal wins over Vertical; one direction code is kept per frame, so diagonals roll
        // along x.
        if(UnityEngine.Input.GetAxis("Horizontal")>0)
            lastinput = right;
        else if(UnityEngine.Input.GetAxis("Horizontal")<0)
            lastinput = left;
        else if(UnityEngine.Input.GetAxis("Vertical")>0)
            lastinput = up;
        else if(UnityEngine.Input.GetAxis("Vertical")<0)
            lastinput = down;

        if(entityMain.IsSwimming() || entityMain.IsEnteringPool() || entityMain.IsLeavingPool())
            tapValid = false;
        
        if(tapTimer > 0 && tapKeys == lastinput && tapValid){
            SetState(PLAYER_STATE_ROLLING);

        }
        tapTimer-=Time.deltaTime;
        if(lastinput != 0)
        {
            tapTimer = 0.17f;
            tapKeys = lastinput;
            tapValid = false;
        }
        else
            tapValid = true;
    }
    /// <summary>
    /// Z starts the swap only when CanSwap allows it; DoFistBump then plays the FIST_PUNCH complex
    /// animation with the companion.
    /// </summary>
    public virtual void CheckSwap()
    {
        if (!UnityEngine.Input.GetKeyDown(KeyCode.Z) || !this.CanSwap())
            return;
        this.DoFistBump();
    }

    /// <summary>
    /// Both flags must hold: swapEnabled, set by SetSwapEnabled, and swapEnable, set two seconds
    /// after StartInUpdate. No mode, edge, fall, air, pool state or missing companion may be
    /// present.
    /// </summary>
    public virtual bool CanSwap() { return swapEnabled && !IsManBoobsOn() && !entityMain.IsOnEdge() && state != PLAYER_STATE_FALL && !IsLadyOn() && !IsArmored() && !IsStillOn() && !IsOnAir() && !IsGodModeOn() && swapEnable && directCompanion!=null && directCompanion.CanSwap() && !entityMain.IsSwimming()&& !entityMain.IsEnteringPool()&&!entityMain.IsLeavingPool(); }
    public virtual void SetSwapEnabled(bool enabledSwap) { swapEnabled = enabledSwap; }
    public virtual void DoFistBump()
    {
        animator.ExecuteAnimation(eComplexAnimation.FIST_PUNCH,(EntityMain)directCompanion.gameObject.GetComponent(typeof(EntityMain)));
        AudioManager.Get().playSound3D(this.gameObject, fistBumpSound);
        // The voice pair depends on IsFinn() at the moment of the bump.
        if(IsFinn())
        {
            AudioManager.Get().playSound3D(this.gameObject, Finn_swapPlayerToFinnVoice);
            AudioManager.Get().playSound3D(this.gameObject, Jake_swapPlayerToFinnVoice);
        }
        else
        {
            AudioManager.Get().playSound3D(this.gameObject, Finn_swapPlayerToJakeVoice);
            AudioManager.Get().playSound3D(this.gameObject, Jake_swapPlayerToJakeVoice);
        }
    }

    /// <summary>
    /// Negative indexes give 0; other indexes go straight into the array of the current character.
    /// </summary>
    public virtual float GetComboDuration(int index)
    {
        if(index<0)
            return 0;
        return (selectedCharacter == 0) ? this.animComboDurationFinn[index] : this.animComboDurationJake[index];
    }

    /// <summary>
    /// Actions need the freeToAction flag and a resting or moving state; CheckMovement and
    /// CheckAttack both test this.
    /// </summary>
    public virtual bool FreeToAction() { return (freeToAction && (state == PLAYER_STATE_IDLE || state == PLAYER_STATE_MOVE)); }

    public virtual void CheckAttack()
    {

        // Debug keys, read only while Persistance.CHEATS_ENABLED is on.
        if(Persistance.CHEATS_ENABLED)
        {
            if(UnityEngine.Input.GetKeyDown(KeyCode.K))
                forceLevelUp();
            if(UnityEngine.Input.GetKeyDown(KeyCode.L))
                forceTeleport();
            if(UnityEngine.Input.GetKeyDown (KeyCode.F))
                gotoFire();
            if(UnityEngine.Input.GetKeyDown (KeyCode.Y))
                gotoDeath();
            if(UnityEngine.Input.GetKeyDown (KeyCode.E))
                gotoBoss();
            if(UnityEngine.Input.GetKeyDown(KeyCode.I))
                isIdentifying = true;
            if(UnityEngine.Input.GetKeyDown(KeyCode.U))
                if(this.activeScroll != null) activeScroll.Deactivate();
            if(UnityEngine.Input.GetKeyDown(KeyCode.G))
                components.gold = components.gold + 1000;
        }

        // While flying, Fire1 is a flap: both wing sets replay Fly, the falling steps reset to 0,
        // and the target height is 0.8 above, capped at 4. From y 3.5 the target is 4.0, not 4.3.
        if(entityMain.IsFlying())
        {
            // --- Mientras vuelan.
            if(UnityEngine.Input.GetButtonDown ("Fire1"))
            {
                ((Animation)finnWings.GetComponent(typeof(Animation))).animation.Stop();
                ((Animation)finnWings.GetComponent(typeof(Animation))).Play ("Fly");
                ((Animation)jakeWings.GetComponent(typeof(Animation))).animation.Stop();
                ((Animation)jakeWings.GetComponent(typeof(Animation))).Play ("Fly");
                impulseFutureY = Mathf.Min (transform.position.y + 0.8f, 4.0f);
                fallingIncrement = 0;
                fallingIncrementWings = 0;
                ((Animation)GetComponentInChildren(typeof(Animation))).animation.Stop();
                PlayAnim("Fly");
                ((Symeria)directCompanion.GetComponent(typeof(Symeria))).PlayAnim("Fly");
                if(activeFlapSound == null)
                    activeFlapSound = AudioManager.Get().playSound3D(gameObject, flapSound);
                else
                {
                    activeFlapSound.Stop();
                    activeFlapSound.Play();
                }
            }
        }else{
            // An attack needs attack and action enabled, ground contact, no pool entry, no
            // interactable nearby and FreeToAction.
            if(playerCanAttack && !isOnAir && !entityMain.IsEnteringPool() && playerCanDoAction && UnityEngine.Input.GetButtonDown ("Fire1") && !Interactuable.PlayerIsNextToInteractuable() && FreeToAction() ){
                SetState(PLAYER_STATE_ATTACK);            
            }
        }
    }

    /// <summary>
    /// false returns the winged falling step; true returns the free-fall one.
    /// </summary>
    public virtual float GetFallingVelocity(bool freeFalling)
    {
        return !freeFalling ? fallingIncrementWings : fallingIncrement ;
    }

    /// <summary>
    /// Turns the axes into a 0.1 target step per frame and a direction code (see SetState JUMPING).
    /// It applies the scramble, the lady limits and the edge limit, turns the body and paths to the
    /// step. A frame with no input, or one while leaving a pool, ends in IDLE.
    /// </summary>
    public virtual void CheckMovement()
    {
        if(!FreeToAction()){
            return;
        }
        float maxSpeed = 0.1f;
        float incrementX = 0;
        float incrementZ = 0;
        int xRelative = 0;
        int currentDirection = 0;
        if(UnityEngine.Input.GetAxis ("Horizontal")>0){
            incrementX = maxSpeed;
            xRelative = 1;
            currentDirection = 1;
        }else if(UnityEngine.Input.GetAxis ("Horizontal")<0){
            incrementX = -maxSpeed;
            xRelative = -1;
            currentDirection = -1;
        }
        if(UnityEngine.Input.GetAxis ("Vertical") > 0){
            incrementZ = maxSpeed;
            currentDirection = 2;
            if(xRelative == 0)
                xRelative = 2;
            else
                if(xRelative>0)
                    xRelative =3;
                else
                    xRelative =4;
        }else if(UnityEngine.Input.GetAxis ("Vertical") < 0){
            incrementZ = -maxSpeed;
            currentDirection = -2;
            if(xRelative == 0)
                xRelative = -2;
            else
                if(xRelative>0)
                    xRelative = -4;
                else
                    xRelative = -3;
        }

        // Scramble remaps the step: type 1 reverses both axes, type 2 swaps and negates them, type
        // 3 swaps them, and types 4 and 5 swap them with one sign flipped.
        if(scrumbled)
        {
            float tempX = incrementX;
            float tempY = incrementZ;
            switch(scrumbledType)
            {
                case 1:
                    incrementZ = -tempY;
                    incrementX = -tempX;
                    break;
                case 2:
                    incrementZ = -tempX;
                    incrementX = -tempY;
                    break;
                case 3:
                    incrementZ = tempX;
                    incrementX = tempY;
                    break;
                case 4:
                    incrementZ = -tempX;
                    incrementX = tempY;
                    break;
                case 5:
                    incrementZ = tempX;
                    incrementX = -tempY;
                    break;
            }

        }

        // On the lady a diagonal loses its z part, and input opposite the last direction is
        // zeroed: after moving right (1), left (-1) gives no step.
        if(onLady)// No se mueve en Z
        {
            if(incrementX!=0 && incrementZ != 0)
                incrementZ = 0;
            if(ladyDirection == -currentDirection)
            {    
                incrementX = 0;
                incrementZ = 0;            
            }
        }

        if(!entityMain.IsLeavingPool())
        {
            if(incrementX != 0 || incrementZ != 0){
                // On an edge only the stored direction or its exact opposite may move; any other
                // input returns without changing state.
                if(entityMain.IsOnEdge() && previousDirection != -xRelative && previousDirection != xRelative)
                {
                    return;
                }
                ladyDirection = currentDirection;
                previousDirection = xRelative;
                // Atan2(x, z) times 180/3.14159 turns the step into degrees, so (0.1, 0.1) faces
                // 45.
                entityMain.Turn (Mathf.Atan2(incrementX, incrementZ)*180.0f/3.14159f, false);
                Goto (transform.position.x+incrementX, transform.position.z+incrementZ);
                if(state != PLAYER_STATE_MOVE)
                    SetState (PLAYER_STATE_MOVE);
                return;
            }
        }
        SetState (PLAYER_STATE_IDLE);
    }

    /// <summary>
    /// Paths to the point and enters MOVE if not already in it.
    /// </summary>
    public virtual void Goto(float posX, float posZ)
    {

        entityMain.GotoPlace (posX, posZ);

        if(state != PLAYER_STATE_MOVE) SetState (PLAYER_STATE_MOVE);

    }

    public virtual void PlayAnim(String anim)
    {
        entityMain.PlayAnim (anim, false);
    }

    /// <summary>
    /// Picks the idle clip by the player's situation. God mode or fire gives Party at 0.8 speed.
    /// Being more than 0.1 from y 0 while airborne gives the glide clips. Flying on the ground
    /// gives wing Idle. Pool states give swim clips. Otherwise the plain idleAnim plays, restarted
    /// only when a different clip is current.
    /// </summary>
    public virtual void CheckAndSetIdleAnim()
    {



        String idleActionAnim = null;
        idleActionAnim = idleAnim;
        ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(1.0f);
        if(isGodModeOn || entityMain.IsOnFire()){
            idleActionAnim = "Party";
            ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(0.8f);
        }
        // --- Se chequea que este quieto y en estado idle.

        Animation finnWingsAnimation = null;
        Animation jakeWingsAnimation = null;
        

        // --- Se asegura de que esta ejecutando el vuelo.
        if(isOnAir && !onLady )
        {
            // Airborne counts only more than 0.1 from height 0; nearer to it, the later checks
            // decide.
            if (
                Mathf.Abs(this.transform.position.y)>0.1f ) // Salta y hace su animacion
            {
                if(!entityMain.IsFlying()){
                    PlayAnim("Fly_Glide");
                    return;
                }else 
                {
                    if(finnWings!=null && jakeWings!=null)
                    {
                        finnWingsAnimation = ((Animation)finnWings.GetComponent(typeof(Animation))).animation;
                        jakeWingsAnimation = ((Animation)jakeWings.GetComponent(typeof(Animation))).animation;

                        // -- Se pone el fly_glide y no el Fly.
                        if((entityMain.GetCurrentAnim () == "Fly" && (entityMain.GetCurrentAnimDuration()-entityMain.GetCurrentAnimTime())<0.1f) || ((entityMain.GetCurrentAnim () != "Fly_Glide" && entityMain.GetCurrentAnim () != "Fly")|| !entityMain.CurrentAnimIsPlaying()))
                            PlayAnim("Fly_Glide");
                        if((finnWingsAnimation.clip.name == "Fly_Glide" && !finnWingsAnimation.isPlaying) || ((finnWingsAnimation.clip.name != "Fly_Glide" && finnWingsAnimation.clip.name != "Fly") || !finnWingsAnimation.isPlaying))
                            finnWingsAnimation.Play ("Fly_Glide");
                        if((jakeWingsAnimation.clip.name == "Fly_Glide" && !jakeWingsAnimation.isPlaying) || ((jakeWingsAnimation.clip.name != "Fly_Glide" && jakeWingsAnimation.clip.name != "Fly") || !jakeWingsAnimation.isPlaying))
                            jakeWingsAnimation.Play ("Fly_Glide");
                        return;
                    }
                }
            }
        }

        // Grounded while the flying flag is on: both wing sets go to their Idle clip and the body
        // plays the chosen idle.
        if(!isOnAir && entityMain.IsFlying())
        {
            finnWingsAnimation = ((Animation)finnWings.GetComponent(typeof(Animation))).animation;
            jakeWingsAnimation = ((Animation)jakeWings.GetComponent(typeof(Animation))).animation;
            if((jakeWingsAnimation.clip.name != "Idle" && !jakeWingsAnimation.isPlaying) || (jakeWingsAnimation.clip.name != "Idle" || !jakeWingsAnimation.isPlaying))
                jakeWingsAnimation.Play ("Idle");
            if((finnWingsAnimation.clip.name != "Idle" && !finnWingsAnimation.isPlaying) || (finnWingsAnimation.clip.name != "Idle" || !finnWingsAnimation.isPlaying))
                finnWingsAnimation.Play ("Idle");
            PlayAnim(idleActionAnim);
            return;
            
        }

        if(!GetPlayerRef().IsStillOn())
        {
            if(entityMain.IsSwimming () || entityMain.IsEnteringPool()||entityMain.IsLeavingPool())
            {
                if(entityMain.IsSwimming())
                {
                    // In water the rubber ring gives Swimming and returns; without it, Finn plays
                    // Underwater and Jake keeps his current clip.
                    if(GetPlayerRef().HasRubberRing() && (entityMain.GetCurrentAnim() != "Swimming" || entityMain.CurrentAnimIsPlaying()))
                    {
                        PlayAnim("Swimming");
                        return;
                    }
                    if(IsFinn() && !GetPlayerRef().HasRubberRing() && (entityMain.GetCurrentAnim() != "Underwater" || entityMain.CurrentAnimIsPlaying()))
                        PlayAnim("Underwater");
                }
                else if(entityMain.IsInTrash())
                    PlayAnim(idleActionAnim);
                // Any pool state returns here, so the plain idle below never plays in water.
                return;
            }
        } 
            
        if(entityMain.GetCurrentAnim () != idleActionAnim)
        {
            PlayAnim(idleActionAnim);
        }


    }

    /// <summary>
    /// Starts the casual clip only if it is not already the current clip.
    /// </summary>
    public virtual void CheckAndSetCasualIdleAnim()
    {
        if(entityMain.GetCurrentAnim() != idleAnimCasual)
            PlayAnim(idleAnimCasual);
    }

    /// <summary>
    /// Chooses the move clip in the same way as CheckAndSetIdleAnim, but pool states are checked
    /// before the airborne ones. God mode runs with PartyRun, and on the lady no move clip is
    /// forced.
    /// </summary>
    public virtual void CheckAndSetMoveAnim()
    {
        String moveActionAnim = null;
        ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).SetSpeedFactor(1.0f);
        moveActionAnim = moveAnim;
        if(isGodModeOn)
            moveActionAnim = "PartyRun";

        if(!GetPlayerRef().IsStillOn())
            if(entityMain.IsSwimming () || entityMain.IsEnteringPool() || entityMain.IsLeavingPool())
            {
                if(entityMain.IsSwimming())
                {
                    if(GetPlayerRef().HasRubberRing() && (entityMain.GetCurrentAnim() != "Swimming" || entityMain.CurrentAnimIsPlaying()))
                    {
                        PlayAnim("Swimming");
                        return;
                    }
                    if(IsFinn() && !GetPlayerRef().HasRubberRing() && (entityMain.GetCurrentAnim() != "Underwater" || entityMain.CurrentAnimIsPlaying()))
                        PlayAnim("Underwater");
                }
                else if(entityMain.IsInTrash())
                    PlayAnim(moveActionAnim);
                return;
            }

        if(isOnAir && !onLady )
        {
            if (
                Mathf.Abs(this.transform.position.y)>0.1f ) // Salta y hace su animacion
            {
                if(!entityMain.IsFlying())
                {
                    PlayAnim("Fly_Glide");
                    return;
                }else 
                {
                    if(finnWings!=null && jakeWings!=null)
                    {
                        Animation finnWingsAnimation = ((Animation)finnWings.GetComponent(typeof(Animation))).animation;
                        Animation jakeWingsAnimation = ((Animation)jakeWings.GetComponent(typeof(Animation))).animation;

                        // -- Se pone el fly_glide y no el Fly.
                        if((entityMain.GetCurrentAnim () == "Fly" && (entityMain.GetCurrentAnimDuration()-entityMain.GetCurrentAnimTime())<0.1f) || ((entityMain.GetCurrentAnim () != "Fly_Glide" && entityMain.GetCurrentAnim () != "Fly")|| !entityMain.CurrentAnimIsPlaying()))
                            PlayAnim("Fly_Glide");
                        if((finnWingsAnimation.clip.name == "Fly_Glide" && !finnWingsAnimation.isPlaying) || ((finnWingsAnimation.clip.name != "Fly_Glide" && finnWingsAnimation.clip.name != "Fly") || !finnWingsAnimation.isPlaying))
                            finnWingsAnimation.Play ("Fly_Glide");
                        if((jakeWingsAnimation.clip.name == "Fly_Glide" && !jakeWingsAnimation.isPlaying) || ((jakeWingsAnimation.clip.name != "Fly_Glide" && jakeWingsAnimation.clip.name != "Fly") || !jakeWingsAnimation.isPlaying))
                            jakeWingsAnimation.Play ("Fly_Glide");
                        return;
                    }
                }
            }
        }
        if(entityMain.GetCurrentAnim () != moveActionAnim && !onLady){
            PlayAnim(moveActionAnim);
        }
    }

    public virtual void MakeAction()
    {
        int actionID = 77777;
        int actionSubID = 77777;
        GameObject go = null;

        if(actionID == EntityTypes.TYPE_COMPANION)
            return;
        if(actionID == EntityTypes.TYPE_NEUTRAL)
        {
            if(actionSubID == EntityTypes.NEUTRAL_SUBTYPE_PORTAL)
            {
                // --- Se teleporta al portal.
                entityMain.GotoPlaceFromPortal (go);
                TurnOnLoadingMap();
            }
            else if(actionSubID == EntityTypes.NEUTRAL_SUBTYPE_NPC)
            {
                entityMain.InteractWithEntity((EntityMain)go.GetComponent(typeof(EntityMain)));
                UShop.showArmorShop(go, this.gameObject);
                ((EntityMain)go.GetComponent(typeof(EntityMain))).NPCTalkToEntity(this.gameObject);
            }
            else if(actionSubID == EntityTypes.NEUTRAL_SUBTYPE_LEVER)
            {
                ((EntityMain)go.GetComponent(typeof(EntityMain))).OpenLever();
                entityMain.InteractWithEntity((EntityMain)go.GetComponent(typeof(EntityMain)));
            }
            else if(actionSubID == EntityTypes.NEUTRAL_SUBTYPE_PITCHER)
            {
                entityMain.InteractWithEntity((EntityMain)go.GetComponent(typeof(EntityMain)));
            }
            SetState(PLAYER_STATE_IDLE);
        }
        else if(actionID == EntityTypes.TYPE_ITEM)
        {

            entityMain.PickupItem (go);
            SetState(PLAYER_STATE_IDLE);
        }
        else if(actionID == EntityTypes.TYPE_CONTAINER)
        {
            if(actionSubID == EntityTypes.CONTAINER_SUBTYPE_BARREL)
            {
                SetState(PLAYER_STATE_ATTACK);
            }
            else if(actionSubID == EntityTypes.CONTAINER_SUBTYPE_CHEST)
            {
                entityMain.OpenContainer(go);
                SetState(PLAYER_STATE_IDLE);
            }
        }
    }

   /// <summary>
   /// The scroll type is not read; only IDLE or MOVE may enter SCROLL, and the result tells the
   /// caller whether that happened.
   /// </summary>
   public virtual bool CastScroll(ScrollType scrollType)
    {        

        if(state == PLAYER_STATE_IDLE || state == PLAYER_STATE_MOVE)
        {
            SetState(PLAYER_STATE_SCROLL);            
            return true;
        }
        return false;

    }

    /// <summary>
    /// Places the effect one unit ahead of the player along his facing, with his rotation and
    /// angle. The direction goes from the player's x and z at the height of the start reference to
    /// the spawn point raised by that reference's height above the player. It is limited to targets
    /// allowed by components and owned by this object.
    /// </summary>
    public virtual void SendEffect(Effect effect, bool knockBack)
    {
        float angleLooking = character.rotation.eulerAngles.y;
        // The spawn point is one unit ahead, where he looks; eulerAngles are in degrees, so they
        // are turned to the radians Sin and Cos take.
        Vector3 currentPosition = transform.position + new Vector3(Mathf.Sin (angleLooking*Mathf.Deg2Rad)*1.0f, 0, Mathf.Cos (angleLooking*Mathf.Deg2Rad)*1.0f);


        effect.SetCurrentPos (currentPosition);
        effect.SetCurrentRotation (character.rotation);
        effect.SetCurrentAngle(angleLooking);

        Vector3 endRaycast = currentPosition;
        endRaycast.y = endRaycast.y + (entityMain.GetCharacterReference(effect.collidedStartLocation).position.y - transform.position.y);
        Vector3 startRaycast = transform.position;
        startRaycast.y = entityMain.GetCharacterReference(effect.collidedStartLocation).position.y;
        effect.SetCurrentDirection (startRaycast, endRaycast);

        effect.SetTargetsOnlyFromCharacter (components);
        effect.SetOwner(this.gameObject);
        entityMain.SendEffect (effect, components.inventory.GetCurrentWeapon(), knockBack);

        // Applied on every send; it turns off Player against InvisibleColliders collisions from
        // here on.
        Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("Player"), LayerMask.NameToLayer ("InvisibleColliders"), true);

    }

    public virtual void SendCurrentActionEffect()
    {
    }

    /// <summary>
    /// Sends one melee hit. While armored it uses jakeArmorWeapon, otherwise the current inventory
    /// weapon; in both cases the attribute bonus and crit chance are added first. Only an armored
    /// knockback hit adds the SONIC effect for one second.
    /// </summary>
    public virtual void DoHit(bool knockBack)
    {
        Effect currentAttackEffect;
        if(isArmored){

            currentAttackEffect = jakeArmorWeapon.effect;

            currentAttackEffect.SetAdditionalBaseDamage ((int) components.GetMainAttributeDamageFromWeapon(jakeArmorWeapon));
            currentAttackEffect.SetCriticalChances (chancesToDoCriticalDamage);

            SendEffect (currentAttackEffect, knockBack);
            if(knockBack && isArmored)
                UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.SONIC, new Vector3(0,-0.5f,0.75f), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")), 1.0f);
  
        }else
        {

            currentAttackEffect = components.inventory.GetCurrentWeapon().effect;

            currentAttackEffect.SetAdditionalBaseDamage ((int) components.GetMainAttributeDamageFromWeapon(components.inventory.GetCurrentWeapon()));
            currentAttackEffect.SetCriticalChances (chancesToDoCriticalDamage);
            SendEffect (currentAttackEffect, knockBack);
        }
        
    }

	/// <summary>
	/// Starts a map change. If the animator is on, it stops pathing, drops portal effects, hides
	/// both animators, logs the portal and locks input for one second. In every case gravity and
	/// world particles go off and loadingMap blocks input until TurnOffLoadingMap.
	/// </summary>
	public virtual void TurnOnLoadingMap()
	{
        if(entityMain.AnimatorIsOn())
        {
		    entityMain.StopGoto ();
            GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), transform.position);
            if(!GetPlayerRef().IsStillOn() && !GetPlayerRef().IsArmored())
                GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), directCompanion.transform.position);
			entityMain.DeactivateAnimator();
            ((EntityMain)directCompanion.GetComponent(typeof(EntityMain))).DeactivateAnimator();
            ((PlayerController)getPlayer().GetComponent(typeof(PlayerController))).gameReport.UsePortal();
            lockPlayerTime = 1.0f;
        }
		entityMain.TurnOffGravity();
		DesactivateAllWorldParticleSystems();
        loadingMap = true;
	}

	/// <summary>
	/// Ends a map change and gives control back. If the animator was hidden, the companion is
	/// placed at +0.5, +0.5, and portal effects and sound play. The animator comes back,
	/// TimedActivate restores the companion after 0.8 seconds, and equipment meshes are reset. The
	/// current world's particles then start, and the rig is equipped unless a mode is on.
	/// </summary>
	public virtual void TurnOffLoadingMap()
	{
        entityMain.animationMachineHasControl = false;
		if(!entityMain.AnimatorIsOn())
		{
            directCompanion.transform.position = this.transform.position+new Vector3(0.5f,0,0.5f);
            if(!GetPlayerRef().IsStillOn() && !GetPlayerRef().IsArmored() && !GetPlayerRef().IsLadyOn())
                GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), directCompanion.transform.position);
            GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), this.transform.position);
			entityMain.ActivateAnimator();
            AudioManager.Get().playSound3D(this.gameObject, !playerRef.IsFinn()? playerRef.finnTeleportSpawn : playerRef.finnTeleportSpawn);
            StartCoroutine(TimedActivate());
            components.inventory.setDefaultEquipmentMeshes();
            components.inventory.refreshEquipmentMeshes();
            
		}
        ActivateCurrentWorldParticleSystem();
        loadingMap = false;
        if(!GetPlayerRef().IsStillOn() && !GetPlayerRef().IsArmored() && !GetPlayerRef().IsLadyOn())
            InitEquip();

	}

    /// <summary>
    /// After a FELL landing it waits one second, shows the companion's portal effect, then starts
    /// TimedActivate, which waits another 0.8 seconds.
    /// </summary>
    public virtual IEnumerator TimedTeleportEffect()
    {
        yield return new WaitForSeconds(1.0f);
        if(!GetPlayerRef().IsStillOn() && !GetPlayerRef().IsArmored() && !GetPlayerRef().IsLadyOn())
            GlobalEffectManager.Get().DropCommonEffect (CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3 (0, 0.8f, 0), directCompanion.transform.position);
         StartCoroutine(TimedActivate());
        
    }

	/// <summary>
	/// Re-enables the companion, its equipment and swapping after 0.8 seconds unless stilts, armor
	/// or the lady is on; an active NEPTRScroll respawns. The companion's movements, the hand and
	/// the actions are reset in every case.
	/// </summary>
	public virtual IEnumerator TimedActivate()
	{
		yield return new WaitForSeconds(0.8f);
        if(!GetPlayerRef().IsStillOn() && !GetPlayerRef().IsArmored() && !GetPlayerRef().IsLadyOn())
        {
            directCompanion.gameObject.SetActiveRecursively(true);
            directCompanion.InitEquip();
            if(IsJake())
                SwordEquipper.Get().SetSword(activeWeapon);
            directCompanion.EnableSwap(true,5);
            if(PlayerController.GetPlayerRef().activeScroll is NEPTRScroll)
                ((NEPTRScroll)PlayerController.GetPlayerRef().activeScroll).Spawn();
        }
        ((Symeria)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(Symeria))).ClearMovements();
        HandEquipper.Get().SetHand(activeHand);
        EnableAction(true);
	}

    public virtual void LevelFinishes()
    {
        DesactivateAllWorldParticleSystems();
    }

    public virtual bool IsLoadingMap() { return loadingMap; }

	/// <summary>
	/// Only the entry whose index equals QuestSystem.lastAskedScene_World emits; every other
	/// non-null entry is turned off.
	/// </summary>
	public virtual void ActivateCurrentWorldParticleSystem()
	{
		int numberSceneParticleSystems = worldParticleSystems.Length;
		for(int i = 0; i<numberSceneParticleSystems; i++)
		{
			if(worldParticleSystems[i]==null)
                continue;
			((ParticleEmitter)worldParticleSystems[i].GetComponent(typeof(ParticleEmitter))).emit = QuestSystem.lastAskedScene_World == i;
		}
	}

	public virtual void DesactivateAllWorldParticleSystems()
	{
		int numberSceneParticleSystems = worldParticleSystems.Length;
		for(int i = 0; i<numberSceneParticleSystems; i++)
		{
			if(worldParticleSystems[i]==null)
                continue;
			((ParticleEmitter)worldParticleSystems[i].GetComponent(typeof(ParticleEmitter))).emit = false;
		}
	}

    public virtual Camera GetCamera() { return this.cam; }
    public virtual CameraScript GetCameraScript() { return camScript; }
    public virtual void ShakeCamera()
    {
        if(camScript)
            camScript.ShakeCamera();
    }

    /// <summary>
    /// At the top level, experience above the last threshold is clamped to it. Otherwise, on a
    /// gain, the level rises one step at a time while pointsReached holds for the threshold of the
    /// current level, so one large gain can span several levels. The loop stops at the last entry.
    /// </summary>
    public virtual void UpdateExperience()
    {
        if(components.level >= xpNeededPerLevel.Length && components.GetExperience() > GetMaxExperience())
        {
            components.SetExperience((int)GetMaxExperience());
            return;
        }

        prevExperience = currExperience;
        currExperience = components.GetExperience();
        prevLevel = components.level;
        if(currExperience >= experienceToShowTutorial)
            Tutorial.Get().ShowLevelup();
        // With no gain since the last call, prevLevel now equals the level and CheckLevelUp does
        // nothing.
        if(currExperience <= prevExperience) return;
        
        if(components.level >= xpNeededPerLevel.Length) return;
        while(SymeriaUtils.pointsReached(prevExperience, currExperience, xpNeededPerLevel[components.level]))
        {
            components.level = components.level+1;
            if(components.level >= xpNeededPerLevel.Length) return;
        }
    }



    /// <summary>
    /// Progress inside the current level: with thresholds 0 and 100 around level 1, experience 40
    /// gives 100 × 40 / 100 = 40. At or past the top level it returns 100.
    /// </summary>
    public virtual float GetExperiencePercent()
    {
        if(components.level >= xpNeededPerLevel.Length)
            return 100;
        return 100.0f*(components.GetExperience()-xpNeededPerLevel[components.level-1])/(xpNeededPerLevel[components.level]-xpNeededPerLevel[components.level-1]);
    }


    public virtual float GetMaxExperience()
    {
        return xpNeededPerLevel[xpNeededPerLevel.Length-1];
    }

    /// <summary>
    /// The loop leaves the last threshold in max, the same value as GetMaxExperience; an empty
    /// array gives 0.
    /// </summary>
    public virtual void forceLevel100()
    {
        int max = 0;
        for(int i=0; i<xpNeededPerLevel.Length; i++)
            max = xpNeededPerLevel[i];

        components.SetExperience(max);
    }
    /// <summary>
    /// Sets experience exactly to the next threshold; the level itself rises on the next
    /// UpdateExperience.
    /// </summary>
    public virtual void forceLevelUp()
    {
        if(components.level >= xpNeededPerLevel.Length)
            return;
        components.SetExperience(xpNeededPerLevel[components.level]);
    }
    /// <summary>
    /// Debug jump to the next level of the current world, into room 255 at (10, 7); gotoFire,
    /// gotoDeath and gotoBoss below differ only in world and level.
    /// </summary>
    public virtual void forceTeleport()
    {
        GotoPlace place = NeutralPortalBehaviour.FactoryGotoPlace();
		place.world = QuestSystem.mapType;
		place.level = QuestSystem.mapID+1;
		place.toRoomId = 255;
		place.toX = 10;
		place.toZ = 7;
		place.fromSky = false;
        GetPlayerRef().TurnOnLoadingMap();
        EntityManager.getManager().GotoPlace(place);
    }
    public virtual void gotoFire()
    {
        GotoPlace place = NeutralPortalBehaviour.FactoryGotoPlace();
		place.world = 1;
		place.level = 0;
		place.toRoomId = 255;
		place.toX = 10;
		place.toZ = 7;
		place.fromSky = false;
        GetPlayerRef().TurnOnLoadingMap();
        EntityManager.getManager().GotoPlace(place);
    }
    public virtual void gotoDeath()
    {
        GotoPlace place = NeutralPortalBehaviour.FactoryGotoPlace();
		place.world = 2;
		place.level = 0;
		place.toRoomId = 255;
		place.toX = 10;
		place.toZ = 7;
		place.fromSky = false;
        GetPlayerRef().TurnOnLoadingMap();
        EntityManager.getManager().GotoPlace(place);
    }
    public virtual void gotoBoss()
    {
        GotoPlace place = NeutralPortalBehaviour.FactoryGotoPlace();
        place.world = QuestSystem.mapType;
        place.level = 8;
		place.toRoomId = 255;
		place.toX = 10;
		place.toZ = 7;
		place.fromSky = false;
        GetPlayerRef().TurnOnLoadingMap();
        EntityManager.getManager().GotoPlace(place);
    }
    /// <summary>
    /// Adds gold, then reports the new total to the game report and the gold achievement.
    /// </summary>
    public virtual void giveGold(int quantity)
    {
        components.gold = components.gold+quantity;
        ((PlayerController)getPlayer().GetComponent(typeof(PlayerController))).gameReport.UpdateGoldMax(components.gold);
        AchievementController.GetInstance().TriggerGoldMiner(components.gold);
    }

    public virtual void CheckLevelUp()
    {
        // --- Hubo un level up?
        if(this.components.level > prevLevel)
        {
            LevelUp();
     
        }
    
    
    }

    /// <summary>
    /// Holds actions until the LevelUp clip ends. It counts the level-up and queues the weapon and
    /// hand for exact levels 3, 5, 7 and 9, applied later by UpgradeWeapons. It raises max life by
    /// hpPerLevelIncrement per level gained, for example 25 × 2 = 50, refills life and levels up
    /// the companion.
    /// </summary>
    public virtual void LevelUp()
    {
        this.haveLevelUp = true;
        GetPlayerRef().EnableAction(false);
        if (QuestSystem.getQuestSystem() != null) QuestSystem.getQuestSystem().countLevelUp();
        AchievementController.GetInstance().TriggerLevelUp(components.level);
        int lvlsTotal = components.level - prevLevel;

        // Only an exact match queues an upgrade, so a gain from level 2 straight to 4 queues
        // nothing.
        if(components.level == 3)
        {
            futureWeapon = SwordNames.GOLDEN_SWORD_NEW;
            futureHand = HandNames.JAKE_PUNCH_AXE;
        }
        else
            if(components.level == 5)
        {
            futureWeapon =    SwordNames.ROOT_SWORD;  
            futureHand = HandNames.JAKE_PUNCH_BALL;
        }
            else
                if(components.level == 7)
        {
            futureWeapon =    SwordNames.FAMILY_SWORD;
            futureHand = HandNames.JAKE_PUNCH_FISH;
        }
                else
                    if(components.level == 9)
        {
            futureWeapon =    SwordNames.FOUR_D_SWORD; 
            futureHand = HandNames.JAKE_PUNCH_YUNQUE;
        }

        
        // --- Se incrementan los atributos de vida del bear y el player.
        float incrementHP = hpPerLevelIncrement;

        incrementHP *= lvlsTotal;
		components.IncreaseLifeMax(incrementHP);

		components.ReplenishLife();    
		directCompanion.IncreaseAtts(lvlsTotal, true);
		entityMain.DropLevelUpFeedback();
        PlayAnim("LevelUp");


    }

    /// <summary>
    /// True once a queued weapon differs from the equipped one.
    /// </summary>
    public virtual bool CanUpgradeWeapons() {return activeWeapon != futureWeapon;}

    public virtual void UpgradeWeapons()
    {
        activeWeapon = futureWeapon;
        activeHand = futureHand;
        SwordEquipper.Get().SetSword(activeWeapon);
        HandEquipper.Get().SetHand(activeHand);
    }

    /// <summary>
    /// False when the casual clip is empty or the same as the normal idle.
    /// </summary>
    public virtual bool HasIdleCasualAnimation() { return !(this.idleAnimCasual == string.Empty || this.idleAnimCasual == this.idleAnim); }
    public virtual void StartCasualAnimTimer() { this.timeToDropIdleCasualAnimCurrent = this.timeToDropIdleCasualAnim.GetRandomVal(); }

    /// <summary>
    /// Counts the casual timer down by frame time; it returns true on the frame it runs out and
    /// draws a new delay right away.
    /// </summary>
    public virtual bool CheckAndUpdateCasualAnimation() {

        if (!HasIdleCasualAnimation())
            return false;

        this.timeToDropIdleCasualAnimCurrent -= Time.deltaTime;
        if (this.timeToDropIdleCasualAnimCurrent > 0)
            return false;
        this.StartCasualAnimTimer();
        return true;
    }

    
    public virtual void SetControllerOn(bool val){
        if(controllerOn && !val && state != PLAYER_STATE_IDLE) //El control estaba prendido, pasó a ser apagado y no estaba parado, por ende necesita reseteo.
        {
            SetState(PLAYER_STATE_IDLE);
        }
        controllerOn = val;
    }
    public virtual float GetMoveSpeed() { return this.components.GetMoveSpeedCurrent();}

    /// <summary>
    /// A scramble already running is not extended or replaced. The confused effect is destroyed
    /// after the same time.
    /// </summary>
    public virtual void SetScrumbleState(float time)
    {
        if(scrumbled == false){
            scrumbled = true;
            scrumbledType = UnityEngine.Random.Range(1, 5);
            scrumbledTime = time;
            scrumbledCurrentTime = 0;
            
            UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.SNAKE_CONFUSED, new Vector3(0,0,-0.13f), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")), time);
        }
    }

    /// <summary>
    /// Activate is called by name through the Boo runtime, then the scroll is kept for
    /// UpdateScrolls.
    /// </summary>
    public virtual void UseScroll(ScrollBase scroll)
    {
        UnityRuntimeServices.Invoke(scroll, "Activate", new object[0], typeof(MonoBehaviour));
        activeScrolls.Add(scroll);
    }

    /// <summary>
    /// Each scroll gets the frame time, then runs Execute if IsActive returns true; the rest are
    /// marked. The marked indexes are in ascending order and removed from the back, so removing [0,
    /// 2] takes 2 then 0 without shifting.
    /// </summary>
    public virtual void UpdateScrolls()
    {
        List<int> toRemove = new List<int>();
        for(int i=0; i < activeScrolls.Count; i++) // UpdateScrolls active scrolls
        {
            UnityRuntimeServices.Invoke(activeScrolls[i], "AddTime", new object[] { Time.deltaTime }, typeof(MonoBehaviour));
            if(RuntimeServices.ToBool(RuntimeServices.Invoke(activeScrolls[i], "IsActive", new object[0])))
                UnityRuntimeServices.Invoke(activeScrolls[i], "Execute", new object[0], typeof(MonoBehaviour));
            else
                toRemove.Add(i);
        }

        for(int i=toRemove.Count-1; i>=0; i--)
            activeScrolls.RemoveAt(toRemove[i]);
    }

    /// <summary>
    /// Sets invisible and shows the mask effect on both bodies for one second. Mask_1 on both rigs
    /// switches 0.15 seconds later in ChangeMask. While hasMaskOn is set, LateUpdate keeps
    /// invisible true.
    /// </summary>
    public virtual void TurnMaskOn(bool on)
    {
        invisible = on;
        GameObject maskEffect = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.MASK, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")); 
        GameObject maskEffect2 = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.MASK, new Vector3(0,0,0), directCompanion.transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")); 
        StartCoroutine(ChangeMask(on));       
        hasMaskOn = on;

            UnityEngine.Object.Destroy(maskEffect, 1.0f);
            UnityEngine.Object.Destroy(maskEffect2, 1.0f);

    }

    public virtual IEnumerator ChangeMask(bool on)
    {
        yield return new WaitForSeconds(0.15f);
        // Waits for the rig and its Mask_1 child to exist on this body; the companion's Mask_1 is
        // then assumed to exist too.
        if(((AnimationMachine)GetComponent(typeof(AnimationMachine)))!=null && ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator != null && ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1")!= null)
        {
            ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1").active = on;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1").active = on;
        }
    }

    /// <summary>
    /// The star sits under the arm bones on the Finn rig and at the root on the Jake rig, so the
    /// path for each body depends on IsFinn(). The sword is hidden while the star is shown.
    /// </summary>
    public virtual void NinjaStar(bool on)
    {
        if(IsFinn()){
                    ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = on;
                    ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Ninja_star").active = on;
                }else{
                    ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.Find("Ninja_star").active = on;
                    ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = on;
                }
        if(on)
            SwordEquipper.Get().SetSword(SwordNames.NONE);
        else
            SwordEquipper.Get().SetSword(activeWeapon);
    }

    public virtual void EnableAttack(bool isEnabled)
    {
        this.playerCanAttack = isEnabled;
    }

    public virtual void EnableAction(bool isEnabled)
    {
        this.playerCanDoAction = isEnabled;
    }

    public virtual bool IsActionEnabled()
    {
        return playerCanDoAction;
    }

    /// <summary>
    /// Adds or removes wings for both characters. Each instance goes onto the spine bone of
    /// whichever body currently holds that rig, and the flying flag is set on both bodies. Taking
    /// the wings off with no Terrain below and no pool entry sends both into FALL.
    /// </summary>
    public virtual void TurnWingsOn(bool on, GameObject finnWingsPrefab, GameObject jakeWingsPrefab)
    {
        Transform temporaryFinnTransform = null;
        Transform temporaryJakeTransform = null;

        if(IsFinn()){
            temporaryFinnTransform = ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator;
            temporaryJakeTransform = ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator;
        }else{
            temporaryFinnTransform = ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator;
            temporaryJakeTransform = ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator;
        }

        if(on){
            SwordEquipper.Get().SetSword(SwordNames.NONE);
            finnWings = (GameObject)UnityEngine.Object.Instantiate (finnWingsPrefab);
            finnWings.transform.parent = temporaryFinnTransform.Find ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2");
            finnWings.transform.localPosition = new Vector3(0,0,0);
            finnWings.transform.localRotation = Quaternion.Euler(270,90,0);
            ((Animation)finnWings.GetComponent(typeof(Animation))).Play ("Fly_Glide");
            jakeWings = (GameObject)UnityEngine.Object.Instantiate (jakeWingsPrefab);
            jakeWings.transform.parent = temporaryJakeTransform.Find ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
            jakeWings.transform.localPosition = new Vector3(0,0,0);
            jakeWings.transform.localRotation = Quaternion.Euler(270,90,0);
            ((Animation)jakeWings.GetComponent(typeof(Animation))).Play ("Fly_Glide"); 
        }else{
            UnityEngine.Object.Destroy(finnWings);
            UnityEngine.Object.Destroy(jakeWings);
            RaycastHit hitInfo = new RaycastHit();
            if(!Physics.Raycast (transform.position + new Vector3(0, 0.5f, 0), -Vector3.up, out hitInfo, 10.0f, 1 << LayerMask.NameToLayer("Terrain")) && !entityMain.IsEnteringPool())
            {
                GetPlayerRef().SetState(PlayerController.PLAYER_STATE_FALL);
                ((Symeria)GetPlayerRef().directCompanion.GetComponent(typeof(Symeria))).SetState(CompanionState.FALL);
            }
            SwordEquipper.Get().SetSword(activeWeapon);
            HandEquipper.Get().SetHand(activeHand);
        }
        entityMain.SetIsFlying(on);
        ((EntityMain)directCompanion.GetComponent(typeof(EntityMain))).SetIsFlying(on);
    
    }

    /// <summary>
    /// Armor hides both original rigs, saves this one in previousAnimator and puts an instance of
    /// newAnimator in its place. It raises speed by 40% (4 becomes 5.6) and plays the armor spawn
    /// after 0.7 seconds. Turning it off destroys the instance, brings back the saved rig and both
    /// companions' rigs, resets the attachments, lowers the companion controller center by 10 and
    /// restores speed.
    /// </summary>
    public virtual void TurnArmorOn(bool on, float reduction, Transform newAnimator)
    {
        AnimationMachine animationMachine = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        GameObject soundArmored = null; 
        this.isArmored = on;
        if(on){
            this.freeToAction = false;
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            previousAnimator = animationMachine.animator;
            previousAnimator.gameObject.SetActiveRecursively(false);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(false);

            // originalSpeed is also used by the roll, so the speed restored when the armor ends is
            // whatever it last held.
            this.originalSpeed = entityMain.GetCharacter().GetOriginMoveSpeed();
            entityMain.GetCharacter().SetOriginMoveSpeed(originalSpeed*1.40f);

            animationMachine.animator = (Transform)UnityEngine.Object.Instantiate(newAnimator);
            animationMachine.animator.parent = previousAnimator.parent;
            animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachine.animator, "animation"), typeof(Animation));
            animationMachine.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachine.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousAnimator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(soundArmored, 3.0f);
            StartCoroutine(PlayArmorAnim());
            jakeArmorReduction = reduction;
        }else{
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            animationMachine.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachine.animator.gameObject);
            animationMachine.animator = previousAnimator;
            animationMachine.animator.parent = previousAnimator.parent;
			animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousAnimator, "animation"), typeof(Animation));
            previousAnimator.gameObject.SetActiveRecursively(true);
            previousAnimator.Find("Mask_1").active = false;
            previousAnimator.Find("LifeGuard").active = false;
            
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(true);
            
			SwordEquipper.Get().SetSword(activeWeapon);
			HandEquipper.Get().SetHand(activeHand);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1").active = false;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("LifeGuard").active = false;

            float previousVal = ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center.y - 10;
            Vector3 newCenter = ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center;
            newCenter.y = previousVal;
            ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center = newCenter;

            // Lo tenia Hidden
            if(IsFinn())
            {
                previousAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Ninja_star").active = false;
            }else
            {
                previousAnimator.Find("Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
            }

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
            this.PlayAnim("Idle");
			this.freeToAction = true;
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).active = true;
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).EnableSwap(true,3);
            entityMain.GetCharacter().SetOriginMoveSpeed(originalSpeed);
        }
    }

    public virtual bool IsArmored()
    {
        return isArmored;
    }

    public virtual bool IsOnAir()
    {
        return isOnAir;
    }
    
    /// <summary>
    /// Waits 0.7 seconds after the armor is put on, then plays the Spawn clip through
    /// SetState(ARMOR).
    /// </summary>
    public virtual IEnumerator PlayArmorAnim()
    {
        yield return new WaitForSeconds(0.7f);
               
        GetPlayerRef().SetState(PLAYER_STATE_ARMOR);
    }

    /// <summary>
    /// The lady swaps this rig for an instance of newAnimator, hides the companion's rig and turns
    /// attacking off. isOnAir is set, which keeps the gravity code off while onLady is true.
    /// Turning it off restores the saved rig, moves the companion onto the player, and gives
    /// attacking back one second later through TimedAttack.
    /// </summary>
    public virtual void TurnLadyOn(bool on, Transform newAnimator)
    {
        AnimationMachine animationMachine = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        this.onLady = on;
        if(on){
            this.playerCanAttack = false;

            UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.LADY, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")), 3.0f);
            
            this.isOnAir = true;
            previousAnimator = animationMachine.animator;
            previousAnimator.gameObject.SetActiveRecursively(false);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(false);

            animationMachine.animator = (Transform)UnityEngine.Object.Instantiate(newAnimator);
            animationMachine.animator.parent = previousAnimator.parent;
            animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachine.animator, "animation"), typeof(Animation));
            animationMachine.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachine.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousAnimator.gameObject.SetActiveRecursively(false);
        }else{
            UnityEngine.Object.Destroy(GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.LADY, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart")), 3.0f);

            animationMachine.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachine.animator.gameObject);
            animationMachine.animator = previousAnimator;
            animationMachine.animator.parent = previousAnimator.parent;
			animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousAnimator, "animation"), typeof(Animation));
            previousAnimator.gameObject.SetActiveRecursively(true);

            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).transform.position = this.transform.position;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(true);
            previousAnimator.Find("Mask_1").active = false;
            previousAnimator.Find("LifeGuard").active = false;
            
			SwordEquipper.Get().SetSword(activeWeapon);
			HandEquipper.Get().SetHand(activeHand);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1").active = false;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("LifeGuard").active = false;
            
            if(IsFinn())
            {
                previousAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Ninja_star").active = false;
            }else
            {
                previousAnimator.Find("Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
            }

            this.PlayAnim("Idle");
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).active = true;
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).EnableSwap(true,3);
            StartCoroutine(TimedAttack());
        }
    }

    public virtual bool IsLadyOn()
    {
        return onLady;
    }

    public virtual IEnumerator TimedAttack()
    {
        yield return new WaitForSeconds(1);
        playerCanAttack = true;
    }

    /// <summary>
    /// Sets the flag used by the swim clip choice and shows the LifeGuard child on both rigs.
    /// </summary>
    public virtual void TurnRubberRingOn(bool on)
    {
        hasRubberRing = on;
        ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.Find("LifeGuard").active = on;
        ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("LifeGuard").active = on;
    }

    public virtual bool HasRubberRing()
    {
        return hasRubberRing;
    }

    public virtual bool HasMaskOn()
    {
        return hasMaskOn;
    }

    /// <summary>
    /// God mode replaces both rigs with new instances and turns attacking off; LateUpdate then
    /// kills nearby enemies. Turning it off destroys the instances, brings back the two saved rigs
    /// and resets their attachments.
    /// </summary>
    public virtual void GodModeOn(bool on, Transform newFinnAnimator, Transform newJakeAnimator)
    {
        AnimationMachine animationMachineFinn = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        AnimationMachine animationMachineJake = (AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine));
        GameObject soundArmored = null; 
        this.isGodModeOn = on;
        EnableAttack(!on);
        if(on){
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));

            previousFinnAnimator = animationMachineFinn.animator;
            previousJakeAnimator = animationMachineJake.animator;

            animationMachineFinn.animator = (Transform)UnityEngine.Object.Instantiate(newFinnAnimator);
            animationMachineFinn.animator.parent = previousFinnAnimator.parent;
            animationMachineFinn.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachineFinn.animator, "animation"), typeof(Animation));
            animationMachineFinn.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachineFinn.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousFinnAnimator.gameObject.SetActiveRecursively(false);

            animationMachineJake.animator = (Transform)UnityEngine.Object.Instantiate(newJakeAnimator);
            animationMachineJake.animator.parent = previousJakeAnimator.parent;
            animationMachineJake.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachineJake.animator, "animation"), typeof(Animation));
            animationMachineJake.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachineJake.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousJakeAnimator.gameObject.SetActiveRecursively(false);

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
        }else{
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            animationMachineFinn.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachineFinn.animator.gameObject);
            animationMachineFinn.animator = previousFinnAnimator;
            animationMachineFinn.animator.parent = previousFinnAnimator.parent;
			animationMachineFinn.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousFinnAnimator, "animation"), typeof(Animation));
            
            animationMachineJake.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachineJake.animator.gameObject);
            animationMachineJake.animator = previousJakeAnimator;
            animationMachineJake.animator.parent = previousJakeAnimator.parent;
			animationMachineJake.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousJakeAnimator, "animation"), typeof(Animation));
            previousFinnAnimator.gameObject.SetActiveRecursively(true);
            previousJakeAnimator.gameObject.SetActiveRecursively(true);
            
			SwordEquipper.Get().SetSword(activeWeapon);
			HandEquipper.Get().SetHand(activeHand);

            previousFinnAnimator.Find("Mask_1").gameObject.active = false;
            previousFinnAnimator.Find("LifeGuard").gameObject.active = false;
            previousJakeAnimator.Find("Mask_1").gameObject.active = false;
            previousJakeAnimator.Find("LifeGuard").gameObject.active = false;
            // Lo tenia Hidden
            if(IsFinn())
            {
                previousFinnAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
                previousJakeAnimator.Find("Ninja_star").gameObject.active = false;
            }else
            {
                previousFinnAnimator.Find("Ninja_star").active = false;
                previousJakeAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").gameObject.active = false;
            }

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
            this.PlayAnim("Idle");
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).EnableSwap(true,3);
        
        }
    }

    public virtual bool IsGodModeOn()
    {
        return isGodModeOn;
    }

    /// <summary>
    /// True in FALL, FELL, TOUCHDOWN and JUMPING, and during a map load.
    /// </summary>
    public virtual bool IsFalling()
    {
        return state == PLAYER_STATE_FALL || state == PLAYER_STATE_FELL || state == PLAYER_STATE_TOUCHDOWN || state == PLAYER_STATE_JUMPING || loadingMap;
    }

    /// <summary>
    /// Stilts swap this rig like the armor does and raise the companion controller center by 20;
    /// turning them off lowers it by 20 again and gives attacking back. JUMPING moves the body only
    /// while this is on.
    /// </summary>
    public virtual void TurnStillsOn(bool on, Transform newAnimator)
    {
        AnimationMachine animationMachine = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        GameObject soundArmored = null; 
        this.isStillOn = on;
        if(on){
            this.playerCanAttack = false;
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            previousAnimator = animationMachine.animator;
            previousAnimator.gameObject.SetActiveRecursively(false);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(false);

            float previousVal = ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center.y + 20;
            Vector3 newCenter =((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center;
            newCenter.y = previousVal;
            ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center = newCenter;
            animationMachine.animator = (Transform)UnityEngine.Object.Instantiate(newAnimator);
            animationMachine.animator.parent = previousAnimator.parent;
            animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachine.animator, "animation"), typeof(Animation));
            animationMachine.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachine.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousAnimator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(soundArmored, 3.0f);
        }else{
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            animationMachine.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachine.animator.gameObject);
            animationMachine.animator = previousAnimator;
            animationMachine.animator.parent = previousAnimator.parent;
			animationMachine.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousAnimator, "animation"), typeof(Animation));
            previousAnimator.gameObject.SetActiveRecursively(true);
            previousAnimator.Find("Mask_1").active = false;
            previousAnimator.Find("LifeGuard").active = false;
			
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).transform.position = this.transform.position;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.gameObject.SetActiveRecursively(true);
			
			SwordEquipper.Get().SetSword(activeWeapon);
			HandEquipper.Get().SetHand(activeHand);
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Mask_1").active = false;
            ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("LifeGuard").active = false;
            
           // Lo tenia Hidden
            if(IsFinn())
            {
                previousAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("Ninja_star").active = false;
            }else
            {
                previousAnimator.Find("Ninja_star").active = false;
                ((AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine))).animator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
            }
            float val2 = ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center.y - 20;
            Vector3 newCenter2 =((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center;
            newCenter2.y = val2;
            ((CharacterController)directCompanion.GetComponent(typeof(CharacterController))).center = newCenter2;

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
            this.PlayAnim("Idle");
            this.playerCanAttack = true;
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).active = true;
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).EnableSwap(true,3);
        }
    }

    public virtual bool IsStillOn()
    {
        return isStillOn;
    }

    public virtual void SetFreeToAction(bool free)
    {
        freeToAction = free;
    }

    /// <summary>
    /// Stores the flag and cost together; GetIdentifyCost and IsIdentifying read them back.
    /// </summary>
    public virtual void SetIsIdentifying(bool identifying, int cost)
    {
        isIdentifying = identifying;
        identifyCost = cost;
    }

    public virtual int GetIdentifyCost()
    {
        return identifyCost;
    }

    public virtual bool IsIdentifying()
    {
        return isIdentifying;
    }

    /// <summary>
    /// Turns off any active scroll, replaces both rigs and disables attacking, always ending in
    /// IDLE. Each body gets the prefab matching the character it now shows, picked by IsFinn().
    /// Turning it off restores both saved rigs like GodModeOn does.
    /// </summary>
    public virtual void ManBoobsOn(bool on, Transform newFinnAnimator, Transform newJakeAnimator)
    {
        AnimationMachine animationMachineFinn = (AnimationMachine)GetComponent(typeof(AnimationMachine));
        AnimationMachine animationMachineJake = (AnimationMachine)directCompanion.GetComponent(typeof(AnimationMachine));
        GameObject soundArmored = null; 
        this.isManBoobsOn = on;
        if(activeScroll!=null)
            activeScroll.Deactivate();
        EnableAttack(!on);
        if(on){
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));

            previousFinnAnimator = animationMachineFinn.animator;
            previousJakeAnimator = animationMachineJake.animator;

            animationMachineFinn.animator = (Transform)UnityEngine.Object.Instantiate(IsFinn()? newFinnAnimator : newJakeAnimator);
            animationMachineFinn.animator.parent = previousFinnAnimator.parent;
            animationMachineFinn.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachineFinn.animator, "animation"), typeof(Animation));
            animationMachineFinn.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachineFinn.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousFinnAnimator.gameObject.SetActiveRecursively(false);

            animationMachineJake.animator = (Transform)UnityEngine.Object.Instantiate(IsFinn()? newJakeAnimator : newFinnAnimator);
            animationMachineJake.animator.parent = previousJakeAnimator.parent;
            animationMachineJake.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(animationMachineJake.animator, "animation"), typeof(Animation));
            animationMachineJake.animator.transform.localPosition = new Vector3(0,0,0);
            animationMachineJake.animator.transform.localRotation = Quaternion.EulerAngles(0,0,0);
            previousJakeAnimator.gameObject.SetActiveRecursively(false);

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
        }else{
            soundArmored = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.FINN_ARMOR, new Vector3(0,0,0), transform.Find ("EntityCommonAtts/Character/References/MaskEffectStart"));
            animationMachineFinn.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachineFinn.animator.gameObject);
            animationMachineFinn.animator = previousFinnAnimator;
            animationMachineFinn.animator.parent = previousFinnAnimator.parent;
			animationMachineFinn.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousFinnAnimator, "animation"), typeof(Animation));
            
            animationMachineJake.animator.gameObject.SetActiveRecursively(false);
            UnityEngine.Object.Destroy(animationMachineJake.animator.gameObject);
            animationMachineJake.animator = previousJakeAnimator;
            animationMachineJake.animator.parent = previousJakeAnimator.parent;
			animationMachineJake.animations = (Animation)RuntimeServices.Coerce(UnityRuntimeServices.GetProperty(previousJakeAnimator, "animation"), typeof(Animation));
            previousFinnAnimator.gameObject.SetActiveRecursively(true);
            previousJakeAnimator.gameObject.SetActiveRecursively(true);
            
			SwordEquipper.Get().SetSword(activeWeapon);
			HandEquipper.Get().SetHand(activeHand);

            previousFinnAnimator.Find("Mask_1").gameObject.active = false;
            previousFinnAnimator.Find("LifeGuard").gameObject.active = false;
            previousJakeAnimator.Find("Mask_1").gameObject.active = false;
            previousJakeAnimator.Find("LifeGuard").gameObject.active = false;
            // Lo tenia Hidden
            if(IsFinn())
            {
                previousFinnAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
                previousJakeAnimator.Find("Ninja_star").gameObject.active = false;
            }else
            {
                previousFinnAnimator.Find("Ninja_star").active = false;
                previousJakeAnimator.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").gameObject.active = false;
            }

            UnityEngine.Object.Destroy(soundArmored, 3.0f);
            this.PlayAnim("Idle");
            ((Symeria)directCompanion.GetComponent(typeof(Symeria))).EnableSwap(true,3);
        
        }
        SetState(PLAYER_STATE_IDLE);
    }

    public virtual bool IsManBoobsOn()
    {
        return isManBoobsOn;
    }

    /// <summary>
    /// Static access to the player object, kept by Start, Update and setPlayer.
    /// </summary>
    public static GameObject getPlayer(){
        return playerReference;
    }

    /// <summary>
    /// Finds the CameraScript under the player once and caches it; later calls return the cached
    /// value even after the player changes.
    /// </summary>
    public static CameraScript getCameraScript(){
        if(camReference == null)
            camReference = (CameraScript)getPlayer().GetComponentInChildren(typeof(CameraScript));
        return camReference;
    }

    public static void setPlayer(GameObject player){
        playerReference = player;
    }
    public virtual void ShuffleInventory()
    {
        PlayerInventory.getInventory().ShuffleItems();

    }

    /// <summary>
    /// Armored uses jakeArmorReduction/100 (25 gives 0.25), Finn uses damageReduction/100 (50 gives
    /// 0.5), and otherwise 1.0 is returned.
    /// </summary>
    public virtual float GetDamageReduction()
    {
        float damageReduction = 0;
        if(IsArmored ())
            damageReduction = 1.0f*jakeArmorReduction/100;
        else
        if(IsFinn())
            damageReduction = 1.0f*this.damageReduction/100;
        else
            damageReduction = 1.0f;
        return damageReduction;
    }

    /// <summary>
    /// Sets the knockback target to the current x and z plus the direction. It is ignored under
    /// scripted control, godMode, stilts, armor that is not yet free, or disabled actions.
    /// </summary>
    public virtual void KnockBack(Vector3 direction)
    {
        if(entityMain.animationMachineHasControl) return;
        if(godMode)
            return;
        if(IsStillOn())
            return;
        if(isArmored && !freeToAction)
            return;
        if(!playerCanDoAction)
            return;
        knockBackX = this.transform.position.x+direction.x;
        knockBackZ = this.transform.position.z+direction.z;
        SetState(PLAYER_STATE_KNOCKBACK);
    }

    /// <summary>
    /// Same guards as KnockBack; the HIT state plays Hit_A and ends with the clip.
    /// </summary>
    public virtual void ReceiveHit()
    {
        if(entityMain.animationMachineHasControl) return;
        if(godMode)
            return;
        if(IsStillOn())
            return;
        if(isArmored && !freeToAction)
            return;
        if(!playerCanDoAction)
            return;

        SetState(PLAYER_STATE_HIT);
    }
    
    public virtual void GotoNextWorld()
    {
        GotoPlace place = NeutralPortalBehaviour.FactoryGotoPlace();
        place.world = QuestSystem.mapType+1;
        place.level = 0;
        if(place.level < 0)
            place.level = 0;
        place.toRoomId = 255;
        place.toX = 10;
        place.toZ = 7;
        EntityManager.getManager().GotoPlace(place);
        TurnOnLoadingMap();

    }

    /// <summary>
    /// Starts the LateUpdate life ramp toward life in steps of a twentieth of the gap; it is
    /// ignored while dead or invulnerable.
    /// </summary>
    public virtual void SetLifeOverTime(float life)
    {
        if(state != PLAYER_STATE_DIE && state != PLAYER_STATE_DEATH && state != PLAYER_STATE_INVULNERABLE)
        {
            lifeIncrement = (life - entityMain.GetCharacter().GetLife())/20;
            lifeIncrementCurrent = 0;
            incrementingLife = true;
            finalLife = life;
        }
    }

    public virtual void SetDecoyActive(bool enable)
    {
        decoyActive = enable;
    }

    public virtual bool IsDecoyActive()
    {
        return decoyActive;
    }

    public virtual GameObject GetDecoy()
    {
        return decoy;
    }

    public virtual void SetDecoy(GameObject newDecoy)
    {
        decoy = newDecoy;
    }

    /// <summary>
    /// The respawn in SetState gives this boss back a share of its HP.
    /// </summary>
    public virtual void SetActiveBoss(EnemyBehaviour boss)
    {
        activeBoss = boss;
    }

    public virtual bool IsRolling()
    {
        return state == PLAYER_STATE_ROLLING;
    }
    
    public virtual bool IsShielding()
    {
        return state == PLAYER_STATE_SHIELD;
    }

    public virtual float GetOriginalRollingSpeed()
    {
        return originalSpeed;
    }
    
	public virtual float GetAngleLooking()
	{
		if(character == null) return 0;
		return character.eulerAngles.y;
	}

    /// <summary>
    /// An interactable nearby wins with its own icon. Otherwise the icon comes from the weapon
    /// arrays, indexed by the int value of the active sword or hand.
    /// </summary>
    public virtual Texture2D GetAttackInteractIcon()
    {
        if(Interactuable.PlayerIsNextToInteractuable())
        {
            string interactuableType = Interactuable.InteractuableType();
            if(interactuableType=="Chest")
                return ScrollIconFactory.Instance.chest;
            else if(interactuableType=="Chat")
                return ScrollIconFactory.Instance.npcInteract;
            else if(interactuableType=="Portal")
                return ScrollIconFactory.Instance.portal;
        }

        if(IsFinn())
            return ScrollIconFactory.Instance.finnWeapons[(int)activeWeapon];
        else if(IsJake())
            return ScrollIconFactory.Instance.jakeWeapons[(int)activeHand];

        return null;
    }

    /// <summary>
    /// Stored under the current mapID; FALL reads the entry for mapID-1 (at least 0), so mapID must
    /// stay between 0 and 8 to fit the nine entries.
    /// </summary>
    public virtual void SetTeleportPosition(Vector3 pos)
    {
        teleportPosition[QuestSystem.mapID] = pos;
    }

    public virtual Vector3 GetTeleportPosition(int level)
    {
        return teleportPosition[level];
    }

    public virtual bool IsInvulnerable()
    {
        return state == PlayerController.PLAYER_STATE_INVULNERABLE;
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Cleared by EnableAttack(false), the lady, the stilts, god mode and ManBoobs; CheckAttack
    /// needs it.
    /// </summary>
    private bool playerCanAttack = true;
    private bool playerCanDoAction = true;
    /// <summary>
    /// Set by the mask, INVULNERABLE and TurnMaskOn; other code decides what it hides the player
    /// from.
    /// </summary>
    public bool invisible = false;
    private bool isArmored = false, isStillOn = false;
    private bool isOnAir = false;
    /// <summary>
    /// Target height of a flap; 0 means no rise is pending, and the gravity code clears it on
    /// arrival.
    /// </summary>
    private float impulseFutureY = 0f;
    private bool onLady = false;
    /// <summary>
    /// Last direction code on the lady; input equal to its negative is zeroed.
    /// </summary>
    private int ladyDirection = 0;

    private bool hasRubberRing = false;
    private bool hasMaskOn = false;

    private bool isGodModeOn = false;
    private bool isManBoobsOn = false;

    /// <summary>
    /// Direction code from CheckMovement (1, -1, 2, -2, 3, 4, -3, -4); the jump offset and the edge
    /// rule read it.
    /// </summary>
    int previousDirection;
    /// <summary>
    /// Offset per jump frame, scaled by 0.1 each frame; its y sign flips mid-jump.
    /// </summary>
    Vector3 jumpDestination;

    public ScrollBase activeScroll = null;
    private SwordNames activeWeapon = SwordNames.GOLDEN_SWORD_OLD;
    private HandNames activeHand = HandNames.JAKE_GAUNTLET;
    SwordNames futureWeapon = SwordNames.GOLDEN_SWORD_OLD;
    HandNames futureHand = HandNames.JAKE_GAUNTLET;
    public float damageReduction = 50;//Reduccion de danio cuando finn se defiende
    public GameObject dumbCameraPrefab;

    
    public float knockBackFactor;
    private float knockBackX = 0;
    private float knockBackZ = 0;

    private float lockPlayerTime = 2;

    private EnemyBehaviour grabbedBy = null;

    private bool isIdentifying = false;
    private int identifyCost = 0;
    public float waterDamage = 2;
    public float lavaDamage = 2.5f;
    public float trashDamage = 1;
    public float hpPerLevelIncrement = 25;
    /// <summary>
    /// Seconds of INVULNERABLE after a respawn.
    /// </summary>
    public float invulnerableTime = 1;
    private float invulnerableTimeCurrent = 0;

    /// <summary>
    /// State of the SetLifeOverTime ramp: the step, a frame-time counter that wraps at 0.1, the
    /// active flag, the count of steps taken and the clamp target.
    /// </summary>
    private float lifeIncrement, lifeIncrementCurrent;
    private bool incrementingLife;
    private int lifeIncrementCount;
    private float finalLife;


    /// <summary>
    /// Stays false until two seconds after StartInUpdate; swapEnabled below is the separate switch
    /// set by SetSwapEnabled.
    /// </summary>
    private bool swapEnable;


    /* Falling player vars */
    private float fallingIncrementTotalWings = 0.060f;
    /// <summary>
    /// Current winged and free-fall steps. Each grows by its tic per airborne frame up to its
    /// total, and each flap resets both to 0.
    /// </summary>
    private float fallingIncrementWings = 0;
    private float fallingIncrementTicWings = 0.001f;
    private float fallingIncrementTotal = 0.170f;
    private float fallingIncrement = 0;
    private float fallingIncrementTic = 0.0026f;

    private bool decoyActive = false;
    private GameObject decoy;
    /// <summary>
    /// Cleared after the one-time entrance with portal effects in LateUpdate.
    /// </summary>
    bool playerFirstApparition = true;
    /// <summary>
    /// Double-tap window in seconds; CheckRoll sets 0.17 on a press and counts down.
    /// </summary>
    private float tapTimer = 0;
    /// <summary>
    /// Direction code of the last tap: 1 left, 2 right, 4 up, 8 down.
    /// </summary>
    private int tapKeys = 0;
    private float originalSpeed;//velocidad original del persnaje a la hora de rodar

    public float rollSpeedFactor = 1.5f;
    private float jakeArmorReduction = 25;//Reduccion de danio usando armadura de Jake

    private EnemyBehaviour activeBoss = null;
    /// <summary>
    /// TRAP lasts trappedTimeMax; trappedTime counts down from it.
    /// </summary>
    private float trappedTimeMax = 0.5f;
    private float trappedTime = 0.5f;
    /// <summary>
    /// Sword bone found once in InitEquip; the trail effect is attached to it.
    /// </summary>
    Transform weaponTrail;
    /// <summary>
    /// Width of the combo window before the end of each step, for normal and armored attacks.
    /// </summary>
    public float comboDetection = 0.15f;
    public float comboArmorDetection = 0.25f;
    //bool to activate or deactivate actions
    public bool freeToAction = true;

    /// <summary>
    /// One spot per level, indexed by mapID, reset to (10, 0, 7) in StartInUpdate and used by
    /// FallBelow.
    /// </summary>
    Vector3[] teleportPosition = new Vector3[9];
    /// <summary>
    /// Keeps Finn's early third-step shout to one per combo step.
    /// </summary>
    bool huoPlayed=false;

    bool swapEnabled = true;

    /// <summary>
    /// Set by LevelUp; LateUpdate clears it and gives control back.
    /// </summary>
    bool haveLevelUp = false;
	
	/// <summary>
	/// Live wing instances, set by TurnWingsOn. A non-null jakeWings blocks rolling and shielding.
	/// </summary>
	public GameObject finnWings;
	public GameObject jakeWings;

    private bool trailActive=false;

    bool tapValid=false;

    /// <summary>
    /// Player object for the static accessors, separate from playerRef, which holds the component.
    /// </summary>
    [NonSerialized]
    private static GameObject playerReference = null;

    [NonSerialized]
    private static CameraScript camReference = null;

    /// <summary>
    /// One saved rig shared by TurnArmorOn, TurnLadyOn and TurnStillsOn; each Off restores whatever
    /// the last On stored here.
    /// </summary>
    private Transform previousAnimator;
    private float previousReduction;
    /// <summary>
    /// Saved rigs shared by GodModeOn and ManBoobsOn, in the same way as previousAnimator.
    /// </summary>
    private Transform previousFinnAnimator;
    private Transform previousJakeAnimator;

}
