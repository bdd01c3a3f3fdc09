using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Holds per-entity settings edited in the Inspector plus cached references to sibling components;
/// the methods are declared virtual so a subclass can replace individual steps.
/// </summary>
[System.Serializable]
public class EntityMain : MonoBehaviour
{
	public int entityType;
	public int entitySubType;
	public int entitySubSubType;
	/// <summary>
	/// Only values above zero are reported to the quest system by reportWithTag; zero or a negative
	/// value means the entity carries no tag.
	/// </summary>
	public int entityTag;
	/// <summary>
	/// Drop and gold group arrays may start null; addDropGroup and addGoldGroup then allocate a
	/// one-element array, and every later add replaces the array with a copy one element longer.
	/// </summary>
	public DropGroupIdData[] dropGroups;
	public DropGroupIdData[] goldGroups;
	public TreasureDrop[] treasureOnDeath;
	/// <summary>
	/// Added to the fixed base position (0, 2.4, 0) used by turnOnSign, so with signOffsetY set to
	/// 0.5 a new sign sits at local height 2.9 above the entity's origin.
	/// </summary>
	public float signOffsetX;
	public float signOffsetY;
	public float signOffsetZ;
	/// <summary>
	/// Kept in step with the shop sign's active state only through enableToShop; writing the field
	/// directly leaves the sign object as it was.
	/// </summary>
	public bool canShop = true;
	public int generationID = -1;

	/// <summary>
	/// Prefabs for the debug radius discs built in UpdateAreaShowing: red serves the attack and
	/// trigger areas, blue the back-to-wander area, and green the chase, eyes, transform, insane
	/// and teleport areas.
	/// </summary>
	public GameObject areaRed;
	public GameObject areaGreen;
	public GameObject areaBlue;
	
	/// <summary>
	/// Set true only as the last step of Start, after every component lookup, so isInitialized
	/// tells callers whether the cached references below have been filled in yet.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Maps an int key to the sign instance created for it; turnOnSign and turnOffSign keep at most
	/// one live instance per key.
	/// </summary>
	private Hashtable signsTable = new Hashtable();
	
	/// <summary>
	/// Assigned from outside through SetManager and null until then. The wrappers that test it do
	/// nothing or return a default when it is null, while SendEffect and FallBelow dereference it
	/// directly and so need SetManager to have run first.
	/// </summary>
	private EntityManager manager;
	/// <summary>
	/// Optional helper components, looked up once in Start. A null field means the object has no
	/// such helper, and the wrapper methods below turn each call into a no-op or a default value;
	/// only hasScriptAnimator repeats a lookup later.
	/// </summary>
	private EntityTurn scriptTurn;
	private EntityGoto scriptGoto;
	private EntityGotoAngle scriptGotoAngle;
	private EntityRenderArea scriptRenderArea;
	private CharacterAnimator scriptAnimator;
	private EntityCollisionAreaCheck scriptCollisionAreaCheck;
	private EntityMouseCollisionAreaCheck scriptMouseCollisionAreaCheck;
	private EntityTriggerAreaCheck scriptTriggerAreaCheck;
	private EntityAttackAreaCheck scriptAttackAreaCheck;
	private EntityLeaveAreaCheck scriptBackToWanderAreaCheck;
	private EntityChaseAreaCheck scriptChaseAreaCheck;
	private EntityEyesAreaCheck scriptEyesAreaCheck;
	private EntityTransformAreaCheck scriptTransformAreaCheck;
	private EntityInsaneAreaCheck scriptInsaneAreaCheck;
	private EntityTeleportAreaCheck scriptTeleportAreaCheck;
	private EntityGetCharacterRefs scriptGetCharacterRefs;
	private EntityKnockback scriptKnockback;
	private EntitySelection scriptSelection;
	private EntityCompanionsGroupAreaCheck scriptCompanionsGroupAreaCheck;
	private EntityCompanionsAttackAreaCheck scriptCompanionsAttackAreaCheck;
	private EntityAurasSystem scriptAurasSystem;
	
	/// <summary>
	/// Role behaviours: which of these are present decides what the entity is. GetCharacter and
	/// GetAngleLooking try them in the order player, companion, enemy, boss, so an object with more
	/// than one takes the first match.
	/// </summary>
	private PlayerController scriptPlayerController;
	private Symeria scriptCompanionBehaviour;
	private EnemyBehaviour scriptEnemyBehaviour;
	private BossBehaviour scriptBossBehaviour;
	private NeutralBehaviour scriptNeutralBehaviour;
	private NeutralPortalBehaviour scriptNeutralPortalBehaviour;
	private NPCBehaviour scriptNPCBehaviour;
	private ItemBehaviour scriptItemBehaviour;
	private ContainerBehaviour scriptContainerBehaviour;
	
	private bool needToSetIdle = false;
	/// <summary>
	/// Pending NPCGoto request: the flag marks that a target is waiting, and only the x and z
	/// components of npcGotoPosNext are ever written, leaving y at its default.
	/// </summary>
	private bool npcGotoPosWhenStart = false;
	private Vector3 npcGotoPosNext;
	/// <summary>
	/// Deferred companion request counters: 0 means nothing pending, 1 means just requested, and
	/// LateUpdate raises the value to 2 on one frame and makes the call on the next.
	/// </summary>
	private int companionWorkingWithPlayerNext = 0;
	private int companionStopWorkingWithPlayerNext = 0;
	private int companionStayIdleNext = 0;
	/// <summary>
	/// Counts of hitting enemies kept per (type, subtype, subsubtype) triple, read and changed only
	/// through GetEnemiesHittingCount, AddEnemyHitting and RemoveEnemyHitting.
	/// </summary>
	private EnemiesHitting enemiesHitting = new EnemiesHitting();
	   
    /// <summary>
    /// While true, CollidingWall skips its edge and fall handling, unless god mode, armor or
    /// rolling already took an earlier branch.
    /// </summary>
    public bool animationMachineHasControl;
	
	//Hazzard variables
	private float preHazzardMovingSpeed;
	/// <summary>
	/// Speed and life captured by HasEnteredHazzardArea and handed back by HasLeftHazzardArea,
	/// through SetOriginMoveSpeed and the player's SetLifeOverTime respectively.
	/// </summary>
	private float preHazzardLife;
    /// <summary>
    /// Pool state: enteringPool runs from entry until the model sinks below the swim depth,
    /// isSwimming from then until exit, and leavingPool from exit until LateUpdate has lifted the
    /// model back to y = 0.
    /// </summary>
    private bool isSwimming = false;
    private bool isInTrash = false;
    private bool leavingPool = false;
    private bool enteringPool = false;
	/// <summary>
	/// One-shot markers per entry: splashed guards the splash effect and splashSoundPlayed the
	/// splash sound. splashed is reset by both the water and trash exits, splashSoundPlayed only by
	/// the water exit.
	/// </summary>
	private bool splashed = false;
    /// <summary>
    /// The surface effect attached to the character model while swimming; the water exit stops its
    /// emission and destroys it two seconds later so remaining particles can fade.
    /// </summary>
    private GameObject bubbles;
    /// <summary>
    /// Per-frame flag: set when an enemy enters or stands in a hazard and cleared at the end of
    /// every LateUpdate, so IsSlowed only answers for the current frame.
    /// </summary>
    private bool slowed;
    /// <summary>
    /// Seconds spent on an edge while grounded. CollidingWall compares it with preFallTime, so with
    /// the default of 1 second the fall commits on the first call after a full second on the edge.
    /// </summary>
    private float preFallCurrentTime = 0;
    public float preFallTime = 1.0f;
    /// <summary>
    /// Stores the world x in its x component and the world z in its y component; CollidingWall
    /// reads it back that way when it moves the entity before a fall.
    /// </summary>
    private Vector2 fallPosition;
	/// <summary>
	/// Once set, CollidingWall stops checking edges altogether; FallBelow clears it together with
	/// the pre-fall timer.
	/// </summary>
	private bool isFalling = false;
    private bool isFlying = false;
	private bool isOnEdge = false;
	private bool isLadyInPool = false;
	/// <summary>
	/// Re-armed by the LAVA case on each report and cleared every FixedUpdate and on hazard exit,
	/// so it stays true only while lava contact keeps being reported.
	/// </summary>
	private bool isOnFire = false;
    /// <summary>
    /// Fire effects on each foot, created once by the LAVA case and destroyed by FixedUpdate on the
    /// first step where isOnFire is no longer set.
    /// </summary>
    private GameObject leftFeetEffect;
    private GameObject rightFeetEffect;
    /// <summary>
    /// Toe bone transforms found by LateUpdate once the animation machine's animator exists; they
    /// stay null until that search succeeds.
    /// </summary>
    private Transform leftFeet;
    private Transform rightFeet;
    /// <summary>
    /// Starts true and is cleared the first time LateUpdate sees loaded animations, so the bounding
    /// box adjustment runs once per instance.
    /// </summary>
    private bool setBounds = true;
    /// <summary>
    /// Looping AudioSources for underwater and fire, stored so that the exit code and FixedUpdate
    /// can destroy them; a null value lets the hazard code start a fresh one on the next contact.
    /// </summary>
    private AudioSource underWaterSound;
    private AudioSource onFireSound;
    private bool splashSoundPlayed = false;
    /// <summary>
    /// When set, the ring-loss sink is skipped. It is set during entry without a ring or once a
    /// sink has finished, and cleared on every hazard exit.
    /// </summary>
    private bool loseRubberOnWater = false;

    //Shop
    public GameObject shopSign;

    /// <summary>
    /// Reports this entity to the quest system when it carries a positive tag; the quest system is
    /// tested through Unity's implicit bool, so a missing or destroyed instance simply skips the
    /// report.
    /// </summary>
    public virtual void reportWithTag()
	{
		if(entityTag>0)
		{
			QuestSystem quest = QuestSystem.getQuestSystem();
			
			if(quest)
				quest.reportEntityTag(this);
		}
	}
	
	/// <summary>
	/// Runs once before the first frame: the quest and key reports come first, then each sibling
	/// component is cached. A wrapper called before this point finds null fields, which is why the
	/// companion and NPC wrappers store their requests for LateUpdate.
	/// </summary>
	public virtual void Start()
	{
        reportWithTag();

        // The KeyPerNPC singleton is queried twice; when it exists, this GameObject's name is
        // passed as the only argument of the report.
        if (KeyPerNPC.Get())
            KeyPerNPC.Get().ReportEnemy(gameObject.name);

        // GetComponent returns null for a missing component and a cast of null succeeds, so each
        // field simply stays null when the object lacks that helper.
        scriptTurn = (EntityTurn) GetComponent(typeof(EntityTurn));
		scriptGoto = (EntityGoto) GetComponent(typeof(EntityGoto));
		scriptGotoAngle = (EntityGotoAngle) GetComponent(typeof(EntityGotoAngle));
		scriptRenderArea = (EntityRenderArea) GetComponent(typeof(EntityRenderArea));
		scriptAnimator = (CharacterAnimator) GetComponent(typeof(CharacterAnimator));
		scriptCollisionAreaCheck = (EntityCollisionAreaCheck) GetComponent(typeof(EntityCollisionAreaCheck));
		scriptMouseCollisionAreaCheck = (EntityMouseCollisionAreaCheck) GetComponent(typeof(EntityMouseCollisionAreaCheck));
		scriptTriggerAreaCheck = (EntityTriggerAreaCheck) GetComponent(typeof(EntityTriggerAreaCheck));
		scriptAttackAreaCheck = (EntityAttackAreaCheck) GetComponent(typeof(EntityAttackAreaCheck));
		scriptBackToWanderAreaCheck = (EntityLeaveAreaCheck) GetComponent(typeof(EntityLeaveAreaCheck));
		scriptChaseAreaCheck = (EntityChaseAreaCheck) GetComponent(typeof(EntityChaseAreaCheck));
		scriptEyesAreaCheck = (EntityEyesAreaCheck) GetComponent(typeof(EntityEyesAreaCheck));
		scriptTransformAreaCheck = (EntityTransformAreaCheck) GetComponent(typeof(EntityTransformAreaCheck));
		scriptInsaneAreaCheck = (EntityInsaneAreaCheck) GetComponent(typeof(EntityInsaneAreaCheck));
		scriptTeleportAreaCheck = (EntityTeleportAreaCheck) GetComponent(typeof(EntityTeleportAreaCheck));
		scriptGetCharacterRefs = (EntityGetCharacterRefs) GetComponent(typeof(EntityGetCharacterRefs));
		scriptKnockback = (EntityKnockback) GetComponent(typeof(EntityKnockback));
		scriptSelection = (EntitySelection) GetComponent(typeof(EntitySelection));
		scriptCompanionsGroupAreaCheck = (EntityCompanionsGroupAreaCheck) GetComponent(typeof(EntityCompanionsGroupAreaCheck));
		scriptCompanionsAttackAreaCheck = (EntityCompanionsAttackAreaCheck) GetComponent(typeof(EntityCompanionsAttackAreaCheck));
		scriptAurasSystem = (EntityAurasSystem) GetComponent(typeof(EntityAurasSystem));
		
		scriptPlayerController = (PlayerController) GetComponent(typeof(PlayerController));
		scriptCompanionBehaviour = (Symeria) GetComponent(typeof(Symeria));
		scriptEnemyBehaviour = (EnemyBehaviour) GetComponent(typeof(EnemyBehaviour));
		scriptBossBehaviour = (BossBehaviour) GetComponent(typeof(BossBehaviour));
		scriptNeutralBehaviour = (NeutralBehaviour) GetComponent(typeof(NeutralBehaviour));
		scriptNeutralPortalBehaviour = (NeutralPortalBehaviour) GetComponent(typeof(NeutralPortalBehaviour));
		scriptNPCBehaviour = (NPCBehaviour) GetComponent(typeof(NPCBehaviour));
		scriptItemBehaviour = (ItemBehaviour) GetComponent(typeof(ItemBehaviour));
		scriptContainerBehaviour = (ContainerBehaviour) GetComponent(typeof(ContainerBehaviour));
		
		initialized = true;
	}
	
	public virtual bool isInitialized()
	{
		return initialized;
	}
	
	public virtual EntityManager GetManager()
	{
		return manager;
	}
	
	/// <summary>
	/// Must be called before any manager-backed wrapper is used; no method in this class assigns
	/// manager itself.
	/// </summary>
	public virtual void SetManager(EntityManager entityManager)
	{
		manager = entityManager;
	}

    /// <summary>
    /// Lava contact re-arms isOnFire every physics step through IsInHazzardArea; this step clears
    /// it afterwards. The feet effects and fire sound therefore only survive while contact keeps
    /// being reported, and are destroyed on the first step without it.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (!isOnFire)
        {
            if (leftFeetEffect != null)
                Destroy(leftFeetEffect);

            if (rightFeetEffect != null)
                Destroy(rightFeetEffect);

            // Destroys the AudioSource component, not its GameObject. Once destruction has
            // happened the field compares equal to null under Unity's equality, which lets the
            // next lava contact start a fresh looping sound.
            Destroy(onFireSound);
        }

        // Cleared after the check so that the next step sees true only if the hazard reports
        // again.
        isOnFire = false;
    }

	/// <summary>
	/// Runs per frame in this order: bone lookup, a one-time bounds fix, replay of a deferred NPC
	/// target, the pool-exit rise, deferred companion requests, debug area discs, and last the
	/// reset of slowed.
	/// </summary>
	public virtual void LateUpdate()
	{
        // The toe bone transforms are searched for until the animation machine's animator exists.
        // They are used as anchors for the lava feet effects.
        if (leftFeet == null && GetComponent(typeof(AnimationMachine)) != null && ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator != null)
        {
            // Find returns null when the path is absent from the rig; leftFeet then stays null and
            // the whole lookup runs again on the next frame.
            leftFeet = ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/Bip001 L Toe0/Bip001 L Toe0Nub");
            rightFeet = ((AnimationMachine)GetComponent(typeof(AnimationMachine))).animator.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/Bip001 R Toe0/Bip001 R Toe0Nub");
        }
		
		// The bounding box is adjusted once, on the first frame the animator has its animations
		// loaded; setBounds keeps it from running again.
		if(setBounds && scriptAnimator!=null && scriptAnimator.animations!=null)
		{
			setBounds=false;
			CombineChildren.ModifyBoundingBox(gameObject);
		}
        
        // Replays an NPCGoto that arrived before the NPC behaviour existed. The flag is cleared
        // after the call, so if the behaviour is still missing, NPCGoto sets it again and the
        // retry keeps going.
        if (this.npcGotoPosWhenStart)
        {
            // The flag is cleared after NPCGoto returns, so a request that finds the behaviour
            // still null is not held for another frame. Start has already run before any
            // LateUpdate, so this replays targets that were set before Start cached the behaviour.
            this.NPCGoto(this.npcGotoPosNext.x, this.npcGotoPosNext.z);
            this.npcGotoPosWhenStart = false;
        }

        // Eases the character model back up to y = 0 after a pool exit. Once within 0.1 of the
        // surface it snaps to 0 and ends the exit, so the Lerp never has to converge fully.
        if (this.leavingPool == true)
        {
            // Relies on the EntityCommonAtts/Character child hierarchy; Find returns null for a
            // missing child and the following lookup would then throw.
            Transform entityCommonAtts = this.transform.Find("EntityCommonAtts");
            Transform character = entityCommonAtts.transform.Find("Character");

            // The Lerp factor is deltaTime * 15, so at 60 fps each frame closes about a quarter of
            // the remaining gap.
            character.position = Vector3.Lerp(character.position, new Vector3(character.position.x, 0, character.position.z), Time.deltaTime * 15);

            // The threshold works out to -0.1. Starting from y = -1 at 60 fps, y goes to -0.75,
            // -0.56, -0.42 and so on, and crosses -0.1 on about the ninth frame, where it snaps to
            // 0.
            if (character.position.y >= 0.0f - 0.1f){
                character.position = new Vector3(character.position.x, 0, character.position.z);
                this.leavingPool = false;
            }
               
        }
        
        // Deferred companion requests count up 1 -> 2 over two LateUpdates and then fire once. If
        // the behaviour is still missing then, the call sets the counter back to 1 and the wait
        // starts again.
        if(this.companionWorkingWithPlayerNext >= 1)
        {
            // Trace: a request made before Start sets 1; the first LateUpdate raises it to 2; the
            // second LateUpdate makes the call and then zeroes the counter. The zeroing follows
            // the call, so a value of 1 set by that call is overwritten at once.
            if(this.companionWorkingWithPlayerNext >= 2)
            {
                this.CompanionContinueWorkingWithPlayer();
                this.companionWorkingWithPlayerNext = 0;
            }
            else
            {
                ++this.companionWorkingWithPlayerNext;
            }
        }

        // Same two-frame delay for requests stored by CompanionStopWorkingWithPlayer.
        if (this.companionStopWorkingWithPlayerNext >= 1)
        {
            if (this.companionStopWorkingWithPlayerNext >= 2)
            {
                this.CompanionStopWorkingWithPlayer();
                this.companionStopWorkingWithPlayerNext = 0;
            }
            else
            {
                ++this.companionStopWorkingWithPlayerNext;
            }
        }

        // Same two-frame delay for requests stored by CompanionStayIdle, which end in the
        // behaviour's FreeStop.
        if (this.companionStayIdleNext >= 1)
        {
            if (this.companionStayIdleNext >= 2)
            {
                this.CompanionStayIdle();
                this.companionStayIdleNext = 0;
            }
            else
            {
                ++this.companionStayIdleNext;
            }
        }

        // Called every frame so that a disc appears as soon as any area's showArea is switched on
        // at run time.
        this.UpdateAreaShowing();

        // slowed only lasts for the frame in which an enemy reported a hazard. It is reset here
        // after every update, so IsSlowed is true only between the report and this point.
        this.slowed = false;
	}
	
	/// <summary>
	/// Nothing here removes a disc when showArea is switched off again; each check only creates one
	/// while GetAreaDisplay is null, and SetAreaDisplay then blocks further copies.
	/// </summary>
	public virtual void UpdateAreaShowing()
	{
        // Each debug area disc is created only while showArea is set and no display exists yet.
        // The cylinder is scaled to twice the radius for its diameter and flattened to 0.01 in
        // height. Example: radius 3 gives a scale of (6, 0.01, 6).
        if (scriptAttackAreaCheck != null && scriptAttackAreaCheck.showArea == true && scriptAttackAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaRed);
            // Parenting before setting the local scale and position makes both relative to the
            // entity, so the disc follows it, sits centred on its origin and is also multiplied by
            // any scale the entity carries.
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptAttackAreaCheck.GetRadius() * 2, 0.01f, scriptAttackAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptAttackAreaCheck.SetAreaDisplay(area);
        }

        if (scriptChaseAreaCheck != null && scriptChaseAreaCheck.showArea == true && scriptChaseAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaGreen);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptChaseAreaCheck.GetRadius() * 2, 0.01f, scriptChaseAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptChaseAreaCheck.SetAreaDisplay(area);
        }

        if (scriptBackToWanderAreaCheck != null && scriptBackToWanderAreaCheck.showArea == true && scriptBackToWanderAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaBlue);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptBackToWanderAreaCheck.GetRadius() * 2, 0.01f, scriptBackToWanderAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptBackToWanderAreaCheck.SetAreaDisplay(area);
        }

        if (scriptTriggerAreaCheck != null && scriptTriggerAreaCheck.showArea == true && scriptTriggerAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaRed);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptTriggerAreaCheck.GetRadius() * 2, 0.01f, scriptTriggerAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptTriggerAreaCheck.SetAreaDisplay(area);
        }

        if (scriptEyesAreaCheck != null && scriptEyesAreaCheck.showArea == true && scriptEyesAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaGreen);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptEyesAreaCheck.GetRadius() * 2, 0.01f, scriptEyesAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptEyesAreaCheck.SetAreaDisplay(area);
        }

        if (scriptTransformAreaCheck != null && scriptTransformAreaCheck.showArea == true && scriptTransformAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaGreen);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptTransformAreaCheck.GetRadius() * 2, 0.01f, scriptTransformAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptTransformAreaCheck.SetAreaDisplay(area);
        }

        if (scriptInsaneAreaCheck != null && scriptInsaneAreaCheck.showArea == true && scriptInsaneAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaGreen);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptInsaneAreaCheck.GetRadius() * 2, 0.01f, scriptInsaneAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptInsaneAreaCheck.SetAreaDisplay(area);
        }

       if (scriptTeleportAreaCheck != null && scriptTeleportAreaCheck.showArea == true && scriptTeleportAreaCheck.GetAreaDisplay() == null)
        {
            GameObject area = (GameObject)Instantiate(this.areaGreen);
            area.transform.parent = transform;
            area.transform.localScale = new Vector3(scriptTeleportAreaCheck.GetRadius() * 2, 0.01f, scriptTeleportAreaCheck.GetRadius() * 2);
            area.transform.localPosition = new Vector3(0, 0, 0);
			scriptTeleportAreaCheck.SetAreaDisplay(area);
        }
	}
	
	/// <summary>
	/// Only x and z reach the mover; the y of pos is dropped.
	/// </summary>
	public virtual void GotoPlace(Vector3 pos)
	{
        this.GotoPlace(pos.x, pos.z);
	}
	
	public virtual void GotoPlace(float posX, float posZ)
	{
	    // The player path calls scriptGoto without a null check, unlike the other path.
	    if(scriptPlayerController != null)
            scriptGoto.SetGotoPos(posX, posZ);
		else	
		{
			if(scriptGoto == null)
			   return;
		   	scriptGoto.SetGotoPos(posX, posZ);
		}
	}
	
	/// <summary>
	/// Angle-based movement goes through EntityGotoAngle and is silently ignored on objects without
	/// that component, as is AdvanceInAngle below.
	/// </summary>
	public virtual void GotoAngle(float angle)
	{
		if(scriptGotoAngle == null)
		   return;
		   
		scriptGotoAngle.Goto(angle);
	}
	
	public virtual void AdvanceInAngle(float angle, float force)
	{
		if(scriptGotoAngle == null)
		   return;
		   
		scriptGotoAngle.Advance(angle, force);
	}
	
	/// <summary>
	/// Stops both movers. StopGotoAngle stops only the angle mover, StopGotoIfMoving leaves movers
	/// that are already idle untouched, and ResetGoto clears the target position instead of only
	/// the moving flag.
	/// </summary>
	public virtual void StopGoto()
	{
        if (scriptGoto != null)
            scriptGoto.SetIsMoving(false);

        if (scriptGotoAngle != null)
            scriptGotoAngle.StopMoving();
	}
	
	public virtual void StopGotoAngle()
	{
        if (scriptGotoAngle != null)
            scriptGotoAngle.StopMoving();
	}
	
	public virtual void StopGotoIfMoving()
	{
        if (scriptGoto != null && scriptGoto.IsMoving())
            scriptGoto.SetIsMoving(false);

        if (scriptGotoAngle != null && scriptGotoAngle.IsMoving())
            scriptGotoAngle.StopMoving();
	}
	
	public virtual void ResetGoto()
	{
        if (scriptGoto != null)
            scriptGoto.ResetGotoPos();

        if (scriptGotoAngle != null)
            scriptGotoAngle.StopMoving();
	}
	
	/// <summary>
	/// Only the position mover has a minimum distance and a default speed; the stuck time and stuck
	/// range setters below write to both movers when present.
	/// </summary>
	public virtual void SetGotoDistanceMin(float distanceMin)
	{
        if (scriptGoto != null)
            scriptGoto.distanceMin = distanceMin;
	}
	
	public virtual void SetGotoStuckedTimeMax(float stuckedTimeMax)
	{
        if (scriptGoto != null)
            scriptGoto.stuckedTimeMax = stuckedTimeMax;

        if (scriptGotoAngle != null)
            scriptGotoAngle.stuckedTimeMax = stuckedTimeMax;
	}
	
	public virtual void SetGotoStuckedRangeMax(float stuckedRangeMax)
	{
        if (scriptGoto != null)
            scriptGoto.stuckedRangeMax = stuckedRangeMax;

        if (scriptGotoAngle != null)
            scriptGotoAngle.stuckedRangeMax = stuckedRangeMax;
	}
	
	public virtual void SetGotodefaultSpeed(float defaultSpeed)
	{
        if (scriptGoto != null)
            scriptGoto.defaultSpeed = defaultSpeed;
	}
	
	public virtual void ResetGotoPublicVariables()
	{
        if (scriptGoto != null)
            scriptGoto.ResetPublicVariables();

        if (scriptGotoAngle != null)
            scriptGotoAngle.ResetPublicVariables();
	}
	
	/// <summary>
	/// The player moves through PlayerController.Goto instead of EntityGoto; objects without a
	/// player controller ignore the call.
	/// </summary>
	public virtual void GotoPlacePlayer(float posX, float posZ)
	{
        if (scriptPlayerController == null)
            return;

        scriptPlayerController.Goto(posX, posZ);
	}
	
	/// <summary>
	/// The bool tells callers whether a turn component was present to take the request; the
	/// TurnFromPos overloads give no such answer.
	/// </summary>
	public virtual bool Turn(float angle, bool foced)
	{
		if(scriptTurn == null)
			return false;
		
		scriptTurn.turn(angle, foced);
		
		return true;
	}
	
	public virtual void TurnFromPos(Vector3 pos, bool foced)
	{
		TurnFromPos(pos.x, pos.z, foced);
	}
	
	public virtual void TurnFromPos(float posX, float posZ, bool foced)
	{
		if(scriptTurn == null)
			return;
		
		scriptTurn.turnFromPos(posX, posZ, foced);
	}
	
	/// <summary>
	/// LookFor is resolved by name at run time through UnityRuntimeServices, with x and z boxed
	/// into the argument array.
	/// </summary>
	public virtual void TurnFromPosPlayer(float posX, float posZ)
	{
        if (scriptPlayerController == null)
            return;

        UnityRuntimeServices.Invoke(scriptPlayerController, "LookFor", new object[] { posX, posZ }, typeof(MonoBehaviour));
	}
	
	public virtual void ActivateCollisionAreaCheck()
	{
		if(scriptCollisionAreaCheck == null) return;
		
		scriptCollisionAreaCheck.Activate();
	}
	
	public virtual void TurnOffCollisionCheck()
	{
        if (scriptCollisionAreaCheck != null)
            scriptCollisionAreaCheck.TurnOffController();
	}
	
	public virtual void TurnOnCollisionCheck()
	{
        if (scriptCollisionAreaCheck != null)
            scriptCollisionAreaCheck.TurnOnController();
	}
	
	public virtual void DropText(string text, FeedbackTextType type, Vector3 pos, float fontSize, float duration, float upDistance, float colorRed, float colorGreen, float colorBlue)
	{
		DropText(text, type, pos, fontSize, duration, upDistance, colorRed, colorGreen, colorBlue, null);
	}
	
	/// <summary>
	/// followed is passed through to the manager unchanged; the shorter overload supplies null for
	/// it. Without a manager no text appears.
	/// </summary>
	public virtual void DropText(string text, FeedbackTextType type, Vector3 pos, float fontSize, float duration, float upDistance, float colorRed, float colorGreen, float colorBlue, GameObject followed)
	{
	    if(manager == null)
	      return;
	
		manager.DropFeedbackText(text, type, pos, fontSize, duration, upDistance, colorRed, colorGreen, colorBlue, followed);
	}
	
	public virtual void DropLevelUpFeedback()
	{
        if (this.manager == null)
            return;

        this.manager.DropLevelUpFeedback(this.gameObject);
	}
	
	public virtual void PickupItem(GameObject item)
	{
        if (manager == null)
            return;

        manager.PickupItem(item);
	}
	
	public virtual void PickupItemSelf()
	{
        if (scriptItemBehaviour == null)
            return;

        scriptItemBehaviour.Pickup();
    }
	
	public virtual void PickupItemReject()
	{
        if (scriptItemBehaviour == null)
            return;

        scriptItemBehaviour.Drop();
    }
	
	public virtual void RemoveItemSelf()
	{
		if(manager == null)
			return;
		
		manager.RemoveItem(gameObject);
	}
	
	public virtual void WakeUpEnemiesInArea(Vector3 pos, float range, bool selfWakeUp, EntityTriggerSubType[] enemiesToAvoid)
	{
		if(manager == null)
			return;
		
		manager.WakeUpEnemiesInArea(pos, range, (!selfWakeUp) ? gameObject : null, enemiesToAvoid);
	}
	
	public virtual void WakeUpFromTrigger()
	{
        if(scriptTriggerAreaCheck != null)
            scriptTriggerAreaCheck.WakeUpTrigger();

        // Boss wake-ups switch the music to an intro and a loop track, both looked up by property
        // name on MusicLibrary at run time.
        if (this.IsABoss())
        {
            AudioManager audioManager = AudioManager.Get();
            audioManager.PlayMusic((MusicLibrary)UnityRuntimeServices.GetProperty(typeof(MusicLibrary), "Boss1_Intro"), (MusicLibrary)UnityRuntimeServices.GetProperty(typeof(MusicLibrary), "Boss1_Loop"));
        }
	}
	
	/// <summary>
	/// The trigger area is only driven while its component is enabled; DesactivateTriggerArea and
	/// SetTriggerAreaType follow the same rule, so a disabled component ignores all three.
	/// </summary>
	public virtual void ActivateTriggerArea()
	{
        if (this.scriptTriggerAreaCheck == null)
			return;

        if(this.scriptTriggerAreaCheck.enabled)
			this.scriptTriggerAreaCheck.Activate();
	}

	public virtual void DesactivateTriggerArea()
	{
		if(this.scriptTriggerAreaCheck == null)
			return;

        if (this.scriptTriggerAreaCheck.enabled)
            this.scriptTriggerAreaCheck.Desactivate();
	}
	
	public virtual void SetTriggerAreaType(int triggerType)
	{
		if(this.scriptTriggerAreaCheck == null)
			return;

        if (this.scriptTriggerAreaCheck.enabled)
            this.scriptTriggerAreaCheck.SetTriggerType(triggerType);
	}
	
	/// <summary>
	/// Called every frame while the entity stands in a hazard. Enemies are only marked slowed. The
	/// player side is skipped when the player is dead or invulnerable, and while the lady is on it
	/// only closes the chest.
	/// </summary>
	public virtual void IsInHazzardArea(string hazzardType)
	{
        if(gameObject.layer == LayerMask.NameToLayer("Enemies")){
            this.slowed = true;
        }
        else
        {
            //Ignore when player is dead or has invulnerability
            if (PlayerController.GetPlayerRef().AmIDead() || PlayerController.GetPlayerRef().IsInvulnerable()) return;

            //Ignore if lady is on
            if (PlayerController.GetPlayerRef().IsLadyOn())
            {
                UChest.GetChest().Open(false);
                return;
            }

            // Same EntityCommonAtts/Character hierarchy requirement as the pool exit in
            // LateUpdate.
            Transform entityCommonAtts = this.transform.Find("EntityCommonAtts");
            Transform character = entityCommonAtts.transform.Find("Character");
        
            // Target depths for the swimming model: offset is the resting depth, offset2 the
            // splash depth and offset3 the depth that counts as swimming. The rubber ring cases
            // give shallower values, and the values are swapped when this object carries Symeria.
            float offset = -1.0f;
            float offset2 = -0.8f;
            float offset3 = -0.9f;

            // Reset before the switch so that only the LAVA case leaves it set for FixedUpdate to
            // see.
            this.isOnFire = false;

            // Matched by exact string: WATER, LAVA and TRASH have handling, while SALIVA and any
            // other value do nothing in the switch.
            switch(hazzardType)
			{	
		        case "WATER":

                    // Entry phase: runs only between HasEnteredHazzardArea setting enteringPool
                    // and the moment the model drops below offset3.
                    if(enteringPool == true)
                    {
                        // Worked values: with no ring the defaults (-1.0, -0.8, -0.9) stay; a ring
                        // with IsFinn gives (-0.6, -0.5, -0.55), or (-0.3, -0.2, -0.25) on a
                        // Symeria object; a ring without IsFinn gives the same two sets the other
                        // way round.
                        if(PlayerController.GetPlayerRef().HasRubberRing())
                        {
		                    if(PlayerController.GetPlayerRef().IsFinn())
                            {
                                offset = -0.6f;
                                offset2 = -0.5f;
                                offset3 = -0.55f;

                                if(GetComponent(typeof(Symeria)) != null)
                                {
                                    offset = -0.3f;
                                    offset2 = -0.2f;
                                    offset3 = -0.25f;
                                }
                            }else{
                                offset = -0.3f;
                                offset2 = -0.2f;
                                offset3 = -0.25f;

                                if(GetComponent(typeof(Symeria)) != null)
                                {
                                    offset = -0.6f;
                                    offset2 = -0.5f;
                                    offset3 = -0.55f;
                                }
                            }
                        }

                        //In & out water animation
                        if(GetCurrentAnim() == "Jump" && GetCurrentAnimTime() > 0.25f || this.isLadyInPool)
                            character.position = Vector3.Lerp(character.position, new Vector3(character.position.x, offset, character.position.z), Time.deltaTime * 5);

                        //Splash sound
                        if(this.splashed == false && this.splashSoundPlayed == false)
                            if (character.position.y < offset2 + 0.4f)
                            {
                                // The sound threshold sits 0.4 above the splash depth, so it plays
                                // before the splash effect: with no ring the sound fires once the
                                // model is below -0.4 and the effect once it is below -0.8.
                                AudioManager.Get().playSound3D(gameObject, PlayerController.GetPlayerRef().splashSound);
                                this.splashSoundPlayed = true;
                            }

                        if(this.splashed == false)
                            if (character.position.y < offset2)
                            {
                                GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.SPLASH, character.rotation, new Vector3(0.1f, 0.06f, 0), character.position);
                                this.splashed = true;
                            }
                        
                        // Once below offset3, the bubble or swim effect is attached once and the
                        // entering phase ends. The effect is lifted by -offset so that it sits at
                        // the surface.
                        if(this.isSwimming == false)
                            if (character.position.y < offset3)
                            {
		                        // Choice of surface effect: WATER_SWIM is used when the ring is
		                        // on, or when the object is named Finn(Clone) while IsFinn is
		                        // true; BUBBLES only when neither holds.
		                        if(!this.gameObject.name.Equals("Finn(Clone)") || !PlayerController.GetPlayerRef().IsFinn())
                                {
                                    if(!PlayerController.GetPlayerRef().HasRubberRing())
                                        this.bubbles = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.BUBBLES, new Vector3(0, -offset, 0), character);
                                    else
                                        this.bubbles = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.WATER_SWIM, new Vector3(0, -offset, 0), character);
                                }
                                else
                                    this.bubbles = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.WATER_SWIM, new Vector3(0, -offset, 0), character);
				
				                // Setting isSwimming here ends the entry phase and enables the
				                // ring-loss and damage checks that follow on later calls.
				                this.isSwimming = true;
                                this.enteringPool = false;
                            }

                        // Without a ring, loseRubberOnWater is marked during entry so that the
                        // ring-loss sink in the next block is skipped.
                        if(this.isSwimming == false && !PlayerController.GetPlayerRef().HasRubberRing())
                            this.loseRubberOnWater = true;
                    }
		        
                    // Runs when the ring is lost mid-swim. The model sinks toward -1, and below
                    // -0.9 the surface effect is replaced once; loseRubberOnWater keeps this from
                    // repeating.
                    if(this.isSwimming == true && !PlayerController.GetPlayerRef().HasRubberRing() && this.loseRubberOnWater == false)
                    {
                        character.position = Vector3.Lerp(character.position, new Vector3(character.position.x, -1.0f, character.position.z), Time.deltaTime * 5);

				        if (character.position.y < -0.9f)
				        {
				            this.loseRubberOnWater = true;

                            Destroy(this.bubbles);
				            // The replacement sits 1.0 above the model, matching the -1.0 sink
				            // depth; BUBBLES is used unless the object is named Finn(Clone) while
				            // IsFinn is true.
				            if(this.gameObject.name.Equals("Finn(Clone)") && PlayerController.GetPlayerRef().IsFinn())
					            this.bubbles = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.WATER_SWIM, new Vector3(0, 1.0f, 0), character);
				            else
					            this.bubbles = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.BUBBLES, new Vector3(0, 1.0f, 0), character);
				        }
		            }

                    //Damage per second
                    float dmg = -Time.deltaTime * PlayerController.GetPlayerRef().waterDamage; 
                    // dmg is a negative amount per call: with waterDamage 10 and a 1/60 s frame it
                    // is about -0.17, so a report every frame removes 10 HP per second. Damage
                    // needs swimming, no ring and IsStillOn false.
                    if (this.isSwimming == true && !PlayerController.GetPlayerRef().HasRubberRing() && !PlayerController.GetPlayerRef().IsStillOn())
                    {   
                        GetCharacter().AddOrSustractHP(dmg);
                
                        // The looping underwater sound is started once and only for objects
                        // without Symeria. It is destroyed on leaving the water.
                        if (this.underWaterSound == null && GetComponent(typeof(Symeria)) == null)
                        {
                            // The IsFinn result picks one of the two underwater clips; the looping
                            // source is kept so that the water exit can destroy it.
                            this.underWaterSound = AudioManager.Get().playSound3D(gameObject, (!PlayerController.GetPlayerRef().IsFinn()) ? PlayerController.GetPlayerRef().jakeUnderWaterSound : PlayerController.GetPlayerRef().finnUnderWaterSound);
                            this.underWaterSound.loop = true;
                        }
                    }

			        break;
		        case "LAVA":

                    // Set before anything else so the feet effects created below survive the next
                    // FixedUpdate, which clears the flag after each step.
                    this.isOnFire = true;

                    //Damage per second & get touched
                    float dmgLava = -Time.deltaTime * PlayerController.GetPlayerRef().lavaDamage;

			        // Symeria objects get no fire sound; other objects start a single looping
			        // source and keep it until FixedUpdate destroys it.
			        if (this.onFireSound == null && GetComponent(typeof(Symeria)) == null)
                    {
                        this.onFireSound = AudioManager.Get().playSound3D(gameObject, (!PlayerController.GetPlayerRef().IsFinn()) ? PlayerController.GetPlayerRef().jakeOnFireSound : PlayerController.GetPlayerRef().finnOnFireSound);
                        this.onFireSound.loop = true;
                    }

                    //Feet effects
                    if(this.leftFeetEffect == null)
                        this.leftFeetEffect = GlobalEffectManager.Get().AttachCommonEffect2(CommonEffectsEnum.FEET_ON_FIRE, new Vector3(0, 0, 0), Quaternion.identity, leftFeet);

                    // Each foot effect is created once and anchored at the toe transforms that
                    // LateUpdate found, with no offset and identity rotation.
                    if(this.rightFeetEffect == null)
                        this.rightFeetEffect = GlobalEffectManager.Get().AttachCommonEffect2(CommonEffectsEnum.FEET_ON_FIRE, new Vector3(0, 0, 0), Quaternion.identity, rightFeet);

                    // A false result from AddOrSustractHP clears isOnFire. FixedUpdate then
                    // removes the fire effects.
                    if(GetCharacter().AddOrSustractHP(dmgLava) == false)
                        this.isOnFire = false;
			
                    break;
		        case "TRASH":

                    if(enteringPool == true)
                    {
                        // Without a ring trash sits deeper than water: (-1.1, -0.9, -1.0) against
                        // (-1.0, -0.8, -0.9). The ring values match the water case.
                        offset = -1.1f;
				        offset2 = -0.9f;
                        offset3 = -1.0f;

                        if(PlayerController.GetPlayerRef().HasRubberRing())
                        {
		                    if(PlayerController.GetPlayerRef().IsFinn())
                            {
                                offset = -0.6f;
                                offset2 = -0.5f;
                                offset3 = -0.55f;

                                if(GetComponent(typeof(Symeria)) != null)
                                {
                                    offset = -0.3f;
                                    offset2 = -0.2f;
                                    offset3 = -0.25f;
                                }
                            }else{
                                offset = -0.3f;
                                offset2 = -0.2f;
                                offset3 = -0.25f;

                                if(GetComponent(typeof(Symeria)) != null)
                                {
                                    offset = -0.6f;
                                    offset2 = -0.5f;
                                    offset3 = -0.55f;
                                }
                            }
                        }

                        // Trash sinks much slower than water (deltaTime * 0.3) and plays no splash
                        // sound or effect. Without a ring the entity is always treated as having
                        // lost it.
                        if(!PlayerController.GetPlayerRef().HasRubberRing())
                            this.loseRubberOnWater = true;

                        //In & out water move
                        if(character.position.y > -1.0f || this.isLadyInPool)
				            character.position = Vector3.Lerp(character.position, new Vector3(character.position.x, offset, character.position.z), Time.deltaTime * 0.3f);
		
                        // Trash only records reaching the splash depth; no effect or sound is
                        // dropped for it.
                        if(this.splashed == false)
                            if(character.position.y < offset2)
                            {
                                this.splashed = true;
                            }
		
                        if(this.isSwimming == false)
                            if(character.position.y < offset3)
                            {   
                                // Unlike water, reaching the swim depth in trash attaches no
                                // surface effect.
                                this.isSwimming = true;
                                this.enteringPool = false;
                            }
                    }

                    // Ring loss in trash sinks toward -1.1 at the slow trash rate and only sets
                    // loseRubberOnWater once below -1.0; no effect is swapped.
                    if(this.isSwimming == true && !PlayerController.GetPlayerRef().HasRubberRing() && this.loseRubberOnWater == false)
                    {
				        character.position = Vector3.Lerp(character.position, new Vector3(character.position.x, -1.1f, character.position.z), Time.deltaTime * 0.3f);

				        if (character.position.y < -1.0f)
				        {
					        this.loseRubberOnWater = true;
				        }
			        }
			
                    //Damage per second
			        float dmgTrash = -Time.deltaTime * PlayerController.GetPlayerRef().trashDamage; 
                    // Same per-call damage rule as water with trashDamage: trashDamage 6 at a 1/60
                    // s frame gives -0.1 per call, 6 HP per second.
                    if (this.isSwimming == true && !PlayerController.GetPlayerRef().HasRubberRing() && !PlayerController.GetPlayerRef().IsStillOn())
				        GetCharacter().AddOrSustractHP(dmgTrash);
			
                    break;
		        // SALIVA changes no state; the player still gets the chest close that follows the
		        // switch.
		        case "SALIVA":

			        break;
		        default :
	
			        break;
	        }
            
            // The chest is closed every frame the player is in any hazard.
            UChest.GetChest().Open(false);
        }
    }
	
	/// <summary>
	/// Restores the speed and life-over-time captured on entry, except for enemies or when the lady
	/// is on. The flags at the end are reset in every case, so isOnFire and the pool state never
	/// carry over.
	/// </summary>
	public virtual void HasLeftHazzardArea(string hazzardType)
	{
        // Enemies and the lady-on state skip restoring speed, life and effects, but the flag
        // resets after this block still run for them.
        if (PlayerController.GetPlayerRef().IsLadyOn() == false && gameObject.layer != LayerMask.NameToLayer("Enemies"))
        {
            Transform entityCommonAtts = this.transform.Find("EntityCommonAtts");
            Transform character = entityCommonAtts.transform.Find("Character");
            Transform effectOrigin;

            switch (hazzardType)
            {
                case "WATER":

                    // EffectsStart is used only to place the exit splash and must exist under the
                    // character model.
                    effectOrigin = character.transform.Find("References/EffectsStart");

                    //Make character jump out of water
                    if(this.leavingPool == false)
                    {
                        // Speed is restored for every object taking this branch; life over time
                        // only for objects without Symeria.
                        this.GetCharacter().SetOriginMoveSpeed(preHazzardMovingSpeed);
                        if (GetComponent(typeof(Symeria)) == null) PlayerController.GetPlayerRef().SetLifeOverTime(preHazzardLife);

                        // Starts the rise that LateUpdate performs. While leavingPool is still
                        // true a second exit report skips this block, so the jump, restore and
                        // splash happen once per exit.
                        this.leavingPool = true;
                        this.isSwimming = false;
                        this.enteringPool = false;
                        PlayAnim("Jump", false);
                        splashed = false;

                        //Remove bubbles
                        if (this.bubbles != null)
                        {
			                ((ParticleSystem)bubbles.GetComponent(typeof(ParticleSystem))).enableEmission = false;
                            // Only the effect's own particle system and its first child system
                            // stop emitting; any further children keep emitting until the object
                            // is destroyed.
                            if(bubbles.transform.GetChildCount() > 0)
				                ((ParticleSystem)bubbles.transform.GetChild(0).GetComponent(typeof(ParticleSystem))).enableEmission = false;

                            // Emission is stopped first and the object destroyed after 2 seconds
                            // so that live particles can fade out.
                            Destroy(this.bubbles, 2);
                        }
                     
                        // The exit splash is placed on the opposite side of the EffectsStart
                        // reference, at 0.7 of its offset from the character.
                        GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.SPLASH, character.rotation, new Vector3(0.1f, 0.06f, 0), character.position - (effectOrigin.position - character.position) * 0.7f);
                    }
                    
                    //Stop udnerwater sounds                
                    Destroy(this.underWaterSound);
                    // Without the else braces, this else binds to the inner Symeria check, so the ring
                    // case falls to the outer branch only through that nesting.
                    if (!PlayerController.GetPlayerRef().HasRubberRing())
                        if(GetComponent(typeof(Symeria)) == null)
                            AudioManager.Get().playSound3D(gameObject, (!PlayerController.GetPlayerRef().IsFinn()) ? PlayerController.GetPlayerRef().jakeExitWaterSound : PlayerController.GetPlayerRef().finnExitWaterSound);
		            else
                            AudioManager.Get().playSound3D(gameObject, (!PlayerController.GetPlayerRef().IsJake()) ? PlayerController.GetPlayerRef().jakeExitWaterSound : PlayerController.GetPlayerRef().finnExitWaterSound);

                    //Exit water sound
                    AudioManager.Get().playSound3D(gameObject, PlayerController.GetPlayerRef().splashSound);
                    // Cleared so that the next water entry can play its splash sound again.
                    this.splashSoundPlayed = false;

                    break;

                case "TRASH":

                    effectOrigin = character.transform.Find("References/EffectsStart");

                    //Make character jump out of water
                    if (this.leavingPool == false)
                    {
                        this.GetCharacter().SetOriginMoveSpeed(preHazzardMovingSpeed);
                        if (GetComponent(typeof(Symeria)) == null) PlayerController.GetPlayerRef().SetLifeOverTime(preHazzardLife);
                        // Undoes the 0.2 animator speed factor set on every trash entry path.
                        this.scriptAnimator.SetSpeedFactor(1);

                        this.leavingPool = true;
                        this.isSwimming = false;
                        this.enteringPool = false;
                        PlayAnim("Jump", false);
                        splashed = false;
                    }                       

                    // Cleared even when leavingPool was already set and the block above was
                    // skipped.
                    this.isInTrash = false;
                    break;

                case "SALIVA":
                    break;
                 
                default:
                   break;
            }
        }

        // isSwimming and leavingPool are not among these resets; they only change inside the
        // player branch above.
        this.isLadyInPool = false;
        this.loseRubberOnWater = false;
        this.enteringPool = false;
        this.isOnFire = false;
	}

    public virtual void SetIsLadyInPool(bool isInPool)
    {
        isLadyInPool = isInPool;
    }

    /// <summary>
    /// Captures the speed and life to restore on exit. enteringPool keeps that capture from
    /// repeating on re-entry, except on the rolling and lady paths, which overwrite it each call.
    /// </summary>
    public virtual void HasEnteredHazzardArea(string hazzardType)
    {
        // Objects on the NEPTR layer only cancel the player's active scroll; no pool state or
        // capture is recorded for them.
        if (gameObject.layer == LayerMask.NameToLayer("NEPTR")){
            PlayerController.GetPlayerRef().activeScroll.Deactivate();
            return;
        }

        // Enemies are only marked slowed on entry, the same as while they stay inside the hazard.
        if(gameObject.layer == LayerMask.NameToLayer("Enemies")){
            this.slowed = true;
            return;
        }

        switch(hazzardType)
		{	
		    case "WATER":

                // Rolling entry captures the rolling speed rather than the move speed and
                // overwrites the capture on every call, without the enteringPool guard.
                if(PlayerController.GetPlayerRef().IsRolling()){

                    this.enteringPool = true;
                    preHazzardMovingSpeed = PlayerController.GetPlayerRef().GetOriginalRollingSpeed();
                    preHazzardLife = GetCharacter().GetLife();

                    isLadyInPool = true;
                }

                else if(PlayerController.GetPlayerRef().IsStillOn())
                {
                    // The guard keeps a repeated entry report from overwriting the speed and life
                    // captured the first time.
                    if(this.enteringPool == false)
                    {
                        this.enteringPool = true;
                        preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                        preHazzardLife = GetCharacter().GetLife();

                        isLadyInPool = true;
                    }
                }
                else if(PlayerController.GetPlayerRef().IsLadyOn())
                {
                    this.enteringPool = true;

                    isLadyInPool = true;
                    
                    preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                    preHazzardLife = GetCharacter().GetLife();
                }
                else
                {
                    if(this.enteringPool == false)
                    {
                        this.enteringPool = true;

                        preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                        preHazzardLife = GetCharacter().GetLife();

                        // Wings or spit-bubbles scrolls are cancelled on entering water. The
                        // player and direct companion are dropped to y = 0 and flagged as
                        // lady-in-pool so the sink animation runs.
                        if(PlayerController.GetPlayerRef().activeScroll is WingsScroll || PlayerController.GetPlayerRef().activeScroll is SpitBubblesScroll){

                            PlayerController.GetPlayerRef().activeScroll.Deactivate();

                            // Both the player entity and the direct companion are marked, so each
                            // sinks right away instead of waiting for the Jump check in
                            // IsInHazzardArea.
                            PlayerController.GetPlayerEntity().SetIsLadyInPool(true);
                            ((EntityMain)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(EntityMain))).SetIsLadyInPool(true);

                            PlayerController.GetPlayerRef().transform.position = new Vector3(PlayerController.GetPlayerRef().transform.position.x, 0, PlayerController.GetPlayerRef().transform.position.z);
                            PlayerController.GetPlayerRef().directCompanion.transform.position = new Vector3(PlayerController.GetPlayerRef().directCompanion.transform.position.x, 0, PlayerController.GetPlayerRef().directCompanion.transform.position.z);
                        }

                        // Restarting Jump at time 0 feeds the sink condition in IsInHazzardArea,
                        // which starts lowering the model once Jump has run past 0.25.
                        this.PlayAnim("Jump", false);
                        this.SetAnimTime(0);
                    }
                }
                break;
                
            case "TRASH":

                if(PlayerController.GetPlayerRef().IsRolling()){
                    this.enteringPool = true;
                    
                    preHazzardMovingSpeed = PlayerController.GetPlayerRef().GetOriginalRollingSpeed();
                    preHazzardLife = GetCharacter().GetLife();

                    // Trash slows the animator to 0.2 speed. The trash exit sets it back to 1.
                    this.scriptAnimator.SetSpeedFactor(.2f);

                    isLadyInPool = true;
                }
                else
                {
                    if(PlayerController.GetPlayerRef().IsStillOn())
                    {
                        if(this.enteringPool == false)
                        {
                            this.enteringPool = true;
                            preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                            preHazzardLife = GetCharacter().GetLife();

                            this.scriptAnimator.SetSpeedFactor(.2f);

                            isLadyInPool = true;
                        }
                    }
                    else if(!PlayerController.GetPlayerRef().IsLadyOn())
                    {
                        if(this.enteringPool == false)
                        {
                            this.enteringPool = true;
                            preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                            preHazzardLife = GetCharacter().GetLife();

                            this.scriptAnimator.SetSpeedFactor(.2f);

                            // Trash entry cancels only the wings scroll; the spit-bubbles cancel
                            // from the water case is not repeated here.
                            if(PlayerController.GetPlayerRef().activeScroll is WingsScroll)
                                PlayerController.GetPlayerRef().activeScroll.Deactivate();
                        }
                    }
                    else
                    {
                        this.enteringPool = true;

                        isLadyInPool = true;
                        
                        preHazzardMovingSpeed = this.GetCharacter().GetOriginMoveSpeed();
                        preHazzardLife = GetCharacter().GetLife();

                        this.scriptAnimator.SetSpeedFactor(.2f);
                    }

                    // isInTrash is set on every non-rolling path; the rolling path leaves it
                    // unchanged.
                    this.isInTrash = true;
                }
                break;
            
            case "SALIVA":
                break;

	        default :

		        break;
        }

        
    }

	public virtual bool IsEnteringPool(){
		
		return this.enteringPool;
	}

    /// <summary>
    /// Clears only the entry flag; captured speed and life are left as they are.
    /// </summary>
    public virtual void ResetEnteringPool()
    {
        this.enteringPool = false;
    }

	public virtual bool IsSwimming(){
        
        return this.isSwimming;
    }

    public virtual bool IsOnFire()
    {

        return this.isOnFire;
    }

    public virtual bool IsSlowed()
    {

        return this.slowed;
    }

    public virtual bool IsInTrash()
    {
        return this.isInTrash;
    }
	
	public virtual bool IsLeavingPool(){
		
		return this.leavingPool;
	}

    public virtual bool IsFlying()
    {

        return this.isFlying;
    }

    public virtual void SetIsFlying(bool flying)
    {
        
        this.isFlying = flying;
    }
	
	public virtual bool IsOnEdge(){
		return this.isOnEdge;
	}
	
	/// <summary>
	/// basicStyle picks PlayAnimBasic; otherwise the animator's default fade is used. Both are
	/// skipped without an animator.
	/// </summary>
	public virtual void PlayAnim(string anim, bool basicStyle)
	{
        if (this.scriptAnimator == null)
            return;

        if (basicStyle)
            this.scriptAnimator.PlayAnimBasic(anim);
        else
            this.scriptAnimator.PlayAnimFadeDefault(anim);
	}
	
	public virtual void StopCurrentAnim()
	{
		if(this.scriptAnimator == null)
			return;
		
		this.scriptAnimator.StopAnim();
	}
	
	public virtual void SetAnimSpeed(float speed)
	{
        if (this.scriptAnimator == null)
            return;

        this.scriptAnimator.SetSpeed(speed);
	}
	
	public virtual void SetAnimTime(float animTime)
	{
		if(this.scriptAnimator == null)
			return;
		
		this.scriptAnimator.SetAnimCurrentTime(animTime);
	}
	
	public virtual void ActivateAnimator()
	{
        if (this.scriptAnimator == null)
            return;

        this.scriptAnimator.ActivateAnimator();
	}
	
	public virtual void DeactivateAnimator()
	{
		if(this.scriptAnimator == null)
			return;
		
		this.scriptAnimator.DeactivateAnimator();
	}
	
	public virtual void SetDefaultAnimator()
	{
		if(this.scriptAnimator == null)
			return;
		
		this.scriptAnimator.SetDefaultAnimator();
	}
	
	public virtual void StopEmittingAllAnimatorParticleSystems()
	{
		if(this.scriptAnimator == null)
			return;
		
		this.scriptAnimator.StopEmittingAllParticleSystems();
	}
    
    public virtual void AnimatorReceiveImpact()
    {
        if (this.scriptAnimator == null)
            return;

        this.scriptAnimator.ReceiveImpact();
    }
	
	public virtual void SendEffect(Effect effect)
	{
		SendEffect(effect, null, false);
	}
	
	public virtual void SendEffect(Effect effect, bool knockBack)
	{
		SendEffect(effect, null, knockBack);
	}
	
	public virtual void SendEffect(Effect effect, Weapon weapon, bool knockBack, ICallable callback)
	{
		// OWN_PLACE effects resolve at this transform. COLLIDER and FREE effects spawn a colliding
		// object, and LOCALICED effects are handed to the manager. Any other style does nothing.
		var effectStyle = effect.style;
		
		if(effectStyle == (EffectStyle.OWN_PLACE))
		{
			effect.SetCurrentPos(this.transform.position);
			// manager is dereferenced without a test on each of the three routes, so SetManager
			// must have run before any effect is sent.
			manager.ReceiveEffect(effect, weapon, knockBack);
			return;
		}
		else if(effectStyle == (EffectStyle.COLLIDER) || effectStyle == (EffectStyle.FREE))
		{
			// Only COLLIDER moves the start point to a character reference; FREE keeps whatever
			// position the effect already holds.
			if(effectStyle == (EffectStyle.COLLIDER))
			{
				// Falls back to this transform when no reference is found for the collided start
				// location.
				if(GetCharacterReference(effect.collidedStartLocation) != null)
					effect.SetCurrentPos(GetCharacterReference(effect.collidedStartLocation).position);
				else
					effect.SetCurrentPos(this.transform.position);
			}
			
			if(effect.collidedType == (CollidingType.SHOOT_BASIC) || effect.collidedType == (CollidingType.SHOOT_SHOTGUN))
			{
				// A basic or shotgun shot is retyped by its elemental modifiers: exactly one
				// element gives that element's projectile, two or more give the generic ball, and
				// none keeps the shot type.
				int typesQtd = 0;
				
				if(effect.HasModifier(ModifierType.DAMAGE_FIRE))
				{
					typesQtd++;
				}
				if(effect.HasModifier(ModifierType.DAMAGE_ICE))
				{
					typesQtd++;
				}
				if(effect.HasModifier(ModifierType.DAMAGE_ACID))
				{
					typesQtd++;
				}
				if(effect.HasModifier(ModifierType.DAMAGE_LIGHTNING))
				{
					typesQtd++;
				}
				
				// Examples: fire alone gives FIRE_01; fire plus ice counts 2 and gives
				// BOSS_GENERIC_BALL; acid alone reads ACID_02 from CollidingType by property name
				// at run time.
				if(typesQtd == 1)
				{
					if(effect.HasModifier(ModifierType.DAMAGE_FIRE))
						effect.collidedType = CollidingType.FIRE_01;
					else if(effect.HasModifier(ModifierType.DAMAGE_ICE))
						effect.collidedType = CollidingType.ICE_01;
					else if(effect.HasModifier(ModifierType.DAMAGE_ACID))
						effect.collidedType = (CollidingType)UnityRuntimeServices.GetProperty(typeof(CollidingType), "ACID_02");
					else if(effect.HasModifier(ModifierType.DAMAGE_LIGHTNING))
						effect.collidedType = CollidingType.LIGHTNING_01;
				}
				else if(typesQtd > 1)
				{
					effect.collidedType = CollidingType.BOSS_GENERIC_BALL;
				}
			}
			
			// The colliding object is dropped with this GameObject as its source; the callback is
			// passed on unchanged and is null from the shorter overloads.
			manager.DropCollidingObject(this.gameObject, effect, weapon, callback);
			return;
		}
		else if(effectStyle == (EffectStyle.LOCALICED))
		{
			manager.DropLocalicedEffect(effect, weapon);
			return;
		}
	}
	
	public virtual void SendEffect(Effect effect, Weapon weapon, bool knockBack)
	{
		SendEffect(effect, weapon, knockBack, null);
	}
	
	public virtual void CompanionContinueWorkingWithPlayer()
	{
        // A companion behaviour that is not yet present defers the request. Setting the counter to
        // 1 makes LateUpdate retry it two frames later.
        if (this.scriptCompanionBehaviour == null)
            this.companionWorkingWithPlayerNext = 1;
        else
		    this.scriptCompanionBehaviour.ContinueWorkingWithPlayer();
	}

    public virtual void CompanionStopWorkingWithPlayer()
    {
        // Same deferral as CompanionContinueWorkingWithPlayer, through
        // companionStopWorkingWithPlayerNext.
        if (this.scriptCompanionBehaviour == null)
            this.companionStopWorkingWithPlayerNext = 1;
        else if(this.scriptCompanionBehaviour != null)
            this.scriptCompanionBehaviour.StopWorkingWithPlayer();
    }

	/// <summary>
	/// Unlike the other companion requests, a goto without a companion behaviour is dropped rather
	/// than deferred.
	/// </summary>
	public virtual void CompanionGotoPlace(float posX, float posZ)
	{
        if (this.scriptCompanionBehaviour == null)
            return;

        if(this.scriptCompanionBehaviour != null)
            this.scriptCompanionBehaviour.FreeGotoPos(posX, posZ);
	}

    /// <summary>
    /// Deferred through companionStayIdleNext when the behaviour is missing, otherwise handed to
    /// FreeStop at once.
    /// </summary>
    public virtual void CompanionStayIdle()
    {
        if (this.scriptCompanionBehaviour == null)
            this.companionStayIdleNext = 1;
        else
            this.scriptCompanionBehaviour.FreeStop();
    }
	
	/// <summary>
	/// Applies to all companions through the manager; healthInc is an untyped object passed through
	/// as given.
	/// </summary>
	public virtual void StartIncreasingAllCompanionsAtts(int levelInc, System.Object healthInc, int mainAttInc)
	{
		if(manager == null)
			return;
		
		manager.StartIncreasingAllCompanionsAtts(levelInc, healthInc, mainAttInc);
	}

	public virtual void IncreaseCompanionAtts(int levelInc, System.Object healthInc, int mainAttInc)
	{
		if(this.scriptCompanionBehaviour == null)
			return;
		
		this.scriptCompanionBehaviour.IncreaseAtts(levelInc, true);
	}
	
	public virtual void PushCompanions(float force)
	{
		if(manager == null)
			return;
		
		manager.PushCompanions(this.gameObject, force);
	}
	
	public virtual void NPCGoto(float posX, float posZ)
    {
        if (this.scriptNPCBehaviour == null)
        {
            // With no NPC behaviour yet, the target is stored and replayed by the next LateUpdate.
            // Only x and z are kept; y is ignored.
            this.npcGotoPosWhenStart = true;
            this.npcGotoPosNext.x = posX;
            this.npcGotoPosNext.z = posZ;
        }
        else
            this.scriptNPCBehaviour.Goto(posX, posZ);
    }

    public virtual void NPCSetOriginAngle(float angle)
    {
        if (this.scriptNPCBehaviour == null)
            return;

        this.scriptNPCBehaviour.SetOriginAngle(angle);
    }

    /// <summary>
    /// Disabling the component stops Unity from calling its update methods, but the reference stays
    /// cached, so the other NPC wrappers still reach it.
    /// </summary>
    public virtual void NPCBehaviourOff()
    {
        if (this.scriptNPCBehaviour == null)
            return;

        this.scriptNPCBehaviour.enabled = false;
    }

    public virtual void NPCTalkToEntity(GameObject entity)
    {
        if (this.scriptNPCBehaviour == null)
            return;

        this.scriptNPCBehaviour.TalkToEntity(entity);
    }

    public virtual void NPCStopTalking()
    {
        if (this.scriptNPCBehaviour == null)
            return;

        this.scriptNPCBehaviour.StopTalking();
    }
	
	public virtual void SetContainerStateAsClose()
	{
		if(this.scriptContainerBehaviour == null)
			return;
		
		this.scriptContainerBehaviour.SetStateAsClose();
	}
	
	public virtual void SetContainerStateAsOpen()
	{
		if(this.scriptContainerBehaviour == null)
			return;
		
		this.scriptContainerBehaviour.SetStateAsOpen();
	}
	
	public virtual void OpenContainer()
	{
		if(this.scriptContainerBehaviour == null)
			return;
		
		this.scriptContainerBehaviour.Open();
	}
	
	public virtual void ContainerWasOpend()
	{
		if(manager == null)
			return;
		
		manager.ContainerWasOpend(this);
	}
	
	/// <summary>
	/// Falling sends the player to the level before the current map, clamped at 0, at the given x
	/// and z, arriving from the sky. Room id 255 is passed as given.
	/// </summary>
	public virtual void FallBelow(Vector3 pos)
	{
		// Resetting the fall flag and timer first lets CollidingWall detect edges again after the
		// teleport. Level example: mapID 3 sends the player to level 2, while mapID 0 gives -1 and
		// is clamped to 0.
		isFalling = false;
		this.preFallCurrentTime = 0;
        // Requires the player to have a direct companion carrying Symeria; its queued movements
        // are cleared before the jump.
        PlayerController.GetPlayerRef().directCompanion.GetComponent<Symeria>().ClearMovements();

		GotoPlace teleportTo = NeutralPortalBehaviour.FactoryGotoPlace();
		teleportTo.world = QuestSystem.mapType;
		teleportTo.level = QuestSystem.mapID - 1;
		if(teleportTo.level < 0)
			teleportTo.level = 0;
		
		teleportTo.toRoomId = 255;
		teleportTo.toX = pos.x;
		teleportTo.toZ = pos.z;
        teleportTo.fromSky = true;

        WorldArtifact.ResetArtifactCount();

		manager.GotoPlace(teleportTo);
	}
	
	public virtual void GotoPlaceFromPortal(GameObject portal)
	{
		if(manager == null)
			return;
		
		// The achievement is triggered before the teleport, and the portal's
		// NeutralPortalBehaviour supplies the target place.
		AchievementController.GetInstance().TriggerThisWasATriumph();
		manager.GotoPlace(((NeutralPortalBehaviour)portal.GetComponent(typeof(NeutralPortalBehaviour))).goToPlace);
	}
	
	public virtual void InteractWithEntity(EntityMain entityMain)
	{
		if(manager == null)
			return;
		
		manager.InteractWithEntity(entityMain);
	}
	
	/// <summary>
	/// Forwards to the container's own EntityMain, which does nothing unless that object has a
	/// ContainerBehaviour.
	/// </summary>
	public virtual void OpenContainer(GameObject container)
	{
		((EntityMain)container.GetComponent(typeof(EntityMain))).OpenContainer();
	}
	
	public virtual void DestroyAura(GameObject aura)
	{
		if(manager == null)
			return;
		
		manager.DestroyAura(aura);
	}
	
	/// <summary>
	/// The sound wrappers return null without a manager, so a caller that keeps the AudioSource
	/// must test it before use.
	/// </summary>
	public virtual AudioSource PlaySoundAtObject(GameObject obj, SoundLibrary soundIndex)
	{
        if (manager == null)
            return null;

        return manager.PlaySoundAtObject(obj, soundIndex);
	}

	public virtual AudioSource PlaySoundAtObject(GameObject obj, SoundLibrary soundIndex, float volume)
	{
        if (manager == null)
            return null;

        return manager.PlaySoundAtObject(obj, soundIndex, volume);
	}

	public virtual AudioSource PlaySoundAtObjectPosition(GameObject obj, SoundLibrary soundIndex)
	{
        if (manager == null)
            return null;

        return manager.PlaySoundAtObjectPosition(obj, soundIndex);
	}
	
	public virtual AudioSource PlaySoundAtObjectPosition(GameObject obj, SoundLibrary soundIndex, float volume)
	{
        if (manager == null)
            return null;

        return manager.PlaySoundAtObjectPosition(obj, soundIndex, volume);
	}
	
	public virtual void AddStatsPackage(CharStats stats, float duration, AuraType auraType, int uniqueID)
	{
		// GetCharacter returns null for items, containers, NPCs and neutrals, so this only works
		// on player, companion, enemy or boss objects.
		this.GetCharacter().AddAdditionalStatsPackage(this.gameObject, stats, duration, auraType, uniqueID);
	}

    public virtual void AddAuraState(AuraType auraType)
    {
        // An auras system takes precedence; enemies without one keep aura state in their
        // behaviour. DecreaseAuraState routes the same way, while RemoveAura only reaches the
        // auras system.
        if (this.scriptAurasSystem != null)
            this.scriptAurasSystem.AddAuraState(auraType);
        else if (this.scriptEnemyBehaviour != null)
            this.scriptEnemyBehaviour.AddAuraState(auraType);
    }

    public virtual void DecreaseAuraState(AuraType auraType)
    {
        if (this.scriptAurasSystem != null)
            this.scriptAurasSystem.DecreaseAuraState(auraType);
        else if (this.scriptEnemyBehaviour != null)
            this.scriptEnemyBehaviour.DecreaseAuraState(auraType);
    }
	
	public virtual void RemoveAura(AuraType auraType)
	{
        if (this.scriptAurasSystem != null)
		    this.scriptAurasSystem.RemoveAura(auraType);
	}
	
	public virtual void DropItems(GameObject[] items, bool removeCollisionCheckWhenOpen, float angleOpeningToDropItemsFromFront)
	{
		// A single item with removeCollisionCheckWhenOpen is placed at the static bottom
		// reference, or at this transform if there is none, with no fan spread.
		if(items.Length <= 0) return;
		
		// Check for the exceptional controll for removeCollisionCheckWhenOpen and angleOpeningToDropItemsFromFront
			
		if(removeCollisionCheckWhenOpen && items.Length == 1)
		{
			Transform staticBottomTransform = GetCharacterReference(CharacterRefference.STATIC_BOTTOM);
			if(staticBottomTransform == null) staticBottomTransform = this.transform;
			items[0].transform.position = staticBottomTransform.position;
			items[0].transform.rotation = staticBottomTransform.rotation;
			// active is the legacy GameObject switch; the item is shown only after it has been
			// moved into place.
			items[0].active = true;
			return;
		}

        // Drop items
        Vector3 wishedPos = new Vector3();
        float originalAngle = this.transform.eulerAngles.y;
        // Items fan out evenly across the opening angle, centred on the facing. Example: 3 items
        // over 90 degrees gives 30 degrees each, starting at facing - 30 and placed at facing -
        // 30, facing and facing + 30, each 1.21 units away.
        float eachAngle = angleOpeningToDropItemsFromFront / items.Length;
        float currentAngle = originalAngle ;

        // With one item, when the single-item rule above does not apply, no shift is made and the
        // item lands straight ahead of the facing.
        if(items.Length > 1)
            currentAngle -= eachAngle * (items.Length - 1) / 2;

        float eachDistance = 1.21f;
        foreach (GameObject eachItem in items)
        {
            // Set Positioning
            wishedPos = this.transform.position;
            // Sine feeds x and cosine feeds z, so angle 0 points along +z: at facing 90 a single
            // item lands 1.21 along +x.
            wishedPos.x += Mathf.Sin((currentAngle) * Mathf.PI/180) * eachDistance;
            wishedPos.z += Mathf.Cos((currentAngle) * Mathf.PI/180) * eachDistance;
            
            // Each spot is passed through AreaScript.getLocation with its parameters before the
            // item is placed.
            wishedPos = AreaScript.getLocation(wishedPos, 0.2f, 1, 100, Vector3.zero);
            
            eachItem.transform.position = wishedPos;
            eachItem.transform.rotation = this.transform.rotation;
            eachItem.active = true;
            
            // Center Reference Angle
            currentAngle += eachAngle;
        }
	}

	/// <summary>
	/// The array is grown by one, copying the old entries, and the new group is appended with 100
	/// as its second value. Duplicate groups are not checked.
	/// </summary>
	public virtual void addDropGroup(int group)
	{
		if( dropGroups != null )
		{
			DropGroupIdData [] oldGroups = dropGroups;
			dropGroups = new DropGroupIdData[oldGroups.Length+1];
			for(int i=0; i<oldGroups.Length; i++)
				dropGroups[i] = oldGroups[i];
		}
		else
		{
			dropGroups = new DropGroupIdData[1];
		}
		dropGroups[dropGroups.Length-1] = new DropGroupIdData(group, 100);
	}
	
	/// <summary>
	/// Same grow-and-append as addDropGroup: with two gold groups the array becomes length 3 and
	/// the new group goes at index 2 with 100 as its second value.
	/// </summary>
	public virtual void addGoldGroup(int group)
	{
		if( goldGroups != null )
		{
			DropGroupIdData [] oldGroups = goldGroups;
			goldGroups = new DropGroupIdData[oldGroups.Length+1];
			for(int i=0; i<oldGroups.Length; i++)
				goldGroups[i] = oldGroups[i];
		}
		else
		{
			goldGroups = new DropGroupIdData[1];
		}
		goldGroups[goldGroups.Length-1] = new DropGroupIdData(group, 100);
	}
	
	/// <summary>
	/// Waiting turns the trigger area on so the entity can be woken later; EnemyStopWaiting
	/// reverses both steps, moving enemies to far idle and bosses to working.
	/// </summary>
	public virtual void EnemyWait()
	{
        this.ActivateTriggerArea();

        if(this.scriptEnemyBehaviour != null)
            this.scriptEnemyBehaviour.SetState(EnemyBehaviour.ENEMY_STATE_WAITING);

        if(this.scriptBossBehaviour != null)
            this.scriptBossBehaviour.SetState(BossState.WAITING);
    }
    
    public virtual void EnemyStopWaiting()
    {
        this.DesactivateTriggerArea();

        if(this.scriptEnemyBehaviour != null)
            this.scriptEnemyBehaviour.SetState(EnemyBehaviour.ENEMY_STATE_FAR_IDLE);
			
		if(this.scriptBossBehaviour != null)
			this.scriptBossBehaviour.SetState(BossState.WORKING);
	}

    public virtual void TurnOnLaver()
    {
        if (this.scriptNeutralBehaviour == null)
            return;

        this.scriptNeutralBehaviour.TurnOnLaver();
    }

    /// <summary>
    /// Does nothing when the lever is already open, so repeated calls do not restart the opening
    /// state.
    /// </summary>
    public virtual void OpenLever()
    {
        if (this.scriptNeutralBehaviour == null)
            return;

        if (this.scriptNeutralBehaviour.LeverIsOpen())
            return;

        this.scriptNeutralBehaviour.SetState(NeutralBehaviour.NEUTRAL_STATE_OPENING);
    }
	
	public virtual void ShakeCamera()
	{
		if(this.scriptPlayerController != null)
			this.scriptPlayerController.ShakeCamera();
	}
	
	public virtual void PlayerDies(){
		
		if(manager == null)
			return;
		
		manager.PlayerDies();
	}
	
	public virtual void CheckAndCloseShopIfOpen()
	{
		if(manager == null)
			return;
		
		manager.CheckAndCloseShopIfOpen();
	}

    public virtual void ActivateRenderArea()
	{
        if (scriptRenderArea == null)
            return;

        scriptRenderArea.Activate();
	}

	public virtual void AddExperience(int points)
	{
        // Experience goes to the player and companion components independently, so an object
        // carrying both behaviours receives the points twice.
        if (this.scriptPlayerController != null)
            scriptPlayerController.components.AddExperience(points);

        if (this.scriptCompanionBehaviour != null)
            scriptCompanionBehaviour.components.AddExperience(points);
    }

    public virtual void TurnOnSelection()
    {
        if (this.scriptSelection == null)
            return;

        this.scriptSelection.TurnOn();
    }

    public virtual void TurnOffSelection()
    {
        if (this.scriptSelection == null)
            return;

        this.scriptSelection.TurnOff();
    }
	
	/// <summary>
	/// Only player objects can be invulnerable here: god mode or a map load in progress returns
	/// true.
	/// </summary>
	public virtual bool IsInvulnerable()
	{
        if (this.scriptPlayerController != null)
        {
            if (this.scriptPlayerController.godMode == true)
                return true;

            if(this.scriptPlayerController.IsLoadingMap())
                return true;
        }

		return false;
	}

    /// <summary>
    /// A good guy is checkable unless dead, a player whose controller is off, or a companion not
    /// working with the player; objects with no character and no such behaviour count as checkable.
    /// </summary>
    public virtual bool IsAGoodGuyCheckable()
    {
        // RuntimeServices.EqualityOperator makes the null comparison through the scripting runtime
        // before IsDead is asked.
        if (!RuntimeServices.EqualityOperator(GetCharacter(), null) && GetCharacter().IsDead())
            return false;

        if (this.scriptPlayerController != null && !this.scriptPlayerController.controllerOn)
            return false;

        if (this.scriptCompanionBehaviour != null && this.scriptCompanionBehaviour.workingWithPlayer == false)
            return false;

        return true;
    }

    public virtual int GetEnemiesHittingCount(int pEntityType, int pEntitySubType, int pEntitySubSubType)
    {
        return this.enemiesHitting.GetEnemiesHittingCount(pEntityType, pEntitySubType, pEntitySubSubType);
    }

    public virtual void AddEnemyHitting(int pEntityType, int pEntitySubType, int pEntitySubSubType)
    {
        this.enemiesHitting.AddEnemyHitting(pEntityType, pEntitySubType, pEntitySubSubType);
    }

    public virtual void RemoveEnemyHitting(int pEntityType, int pEntitySubType, int pEntitySubSubType)
    {
       this.enemiesHitting.RemoveEnemyHitting(pEntityType, pEntitySubType, pEntitySubSubType);
    }

    public virtual CharacterController GetCollisionCheckController()                    { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetController() : null; }

	/// <summary>
	/// With no collision helper the radius is 0 in town and 1 elsewhere.
	/// </summary>
	public virtual float GetCollisionAreaRadius()                                       { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetRadius() : (QuestSystem.isTown()) ? 0 : 1; }

	/// <summary>
	/// Fallbacks without a collision helper: doubled radius 2, height 10, centre at zero, step
	/// offset 0 and not grounded.
	/// </summary>
	public virtual float GetCollisionAreaRadiusDouble()                                 { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetRadiusDouble() : 2; }

	public virtual float GetCollisionAreaHeight()                                       { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetHeight() : 10; }

	public virtual Vector3 GetCollisionAreaCenter()                                     { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetCenter() : Vector3.zero; }
	
	public virtual float GetCollisionAreaStepOffset()                                   { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.GetStepOffset() : 0; }
	
	public virtual bool IsGrouned()                                                     { return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.IsGrounded() : false; }
	
	/// <summary>
	/// Item overlap uses this entity's collision radius, which is 0 in town or 1 elsewhere when the
	/// collision helper is absent.
	/// </summary>
	public virtual GameObject CollidesWithItems3D()                                     { return (this.manager != null) ? this.manager.CollidesWithItems3D(true, this.gameObject, this.transform.position, this.GetCollisionAreaRadius()) : null; }
	
	public virtual Symeria GetCompanionBehaviour()                                           { return this.scriptCompanionBehaviour; }
	
	public virtual ItemBehaviour GetItemBehaviour()                                     { return this.scriptItemBehaviour; }
	
	/// <summary>
	/// Area checks use radius 0 when the matching helper is missing, and return false without a
	/// manager.
	/// </summary>
	public virtual bool AttackAreaCollidesWithEntity(GameObject entity)                 { return (this.manager != null) ? this.manager.EntityCollidesWithEntity3D(this.gameObject, entity, (this.scriptAttackAreaCheck != null) ? this.scriptAttackAreaCheck.GetRadius() : 0) : false; }
	
	public virtual bool PlayerIsInAttackArea()                                          { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptAttackAreaCheck != null) ? this.scriptAttackAreaCheck.GetRadius() : 0) : false; }
	
	public virtual bool ACompanionIsInAttackArea()                                      { return (this.manager != null) ? this.manager.ACompanionIsInRange3D(this.transform.position, (this.scriptAttackAreaCheck != null) ? this.scriptAttackAreaCheck.GetRadius() : 0) : false; }
	
	/// <summary>
	/// The manager is tested once; the companion range check then runs only when the player is
	/// outside the attack area.
	/// </summary>
	public virtual bool AGoodGuyIsInAttackArea()                                        { return (this.manager != null) ? this.PlayerIsInAttackArea() || this.ACompanionIsInAttackArea() : false; }
    
    public virtual bool AnEnemyIsInAttackArea()                                         { return (this.manager != null) ? this.manager.AnEnemyIsInRange3D(this.transform.position, (this.scriptAttackAreaCheck != null) ? this.scriptAttackAreaCheck.GetRadius() : 0) : false; }
	
	/// <summary>
	/// Note the negation: true means the player is outside the back-to-wander radius.
	/// </summary>
	public virtual bool PlayerIsInBackToWanderArea()                                    { return (this.manager != null) ? !this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptBackToWanderAreaCheck != null) ? this.scriptBackToWanderAreaCheck.GetRadius() : 0) : false; }
	
	public virtual bool PlayerIsInChaseArea()                                           { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptChaseAreaCheck != null) ? this.scriptChaseAreaCheck.GetRadius() : 0) : false; }
	
	public virtual bool PlayerIsInEyesArea()                                            { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptEyesAreaCheck != null) ? this.scriptEyesAreaCheck.GetRadius() : 0) : false; }
	
    public virtual bool PlayerIsInTransformArea()                                       { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptTransformAreaCheck != null) ? this.scriptTransformAreaCheck.GetRadius() : 0) : false; }
	
    public virtual bool PlayerIsInInsaneArea()                                          { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptInsaneAreaCheck != null) ? this.scriptInsaneAreaCheck.GetRadius() : 0) : false; }

    public virtual bool PlayerIsInTeleportArea()                                        { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, (this.scriptTeleportAreaCheck != null) ? this.scriptTeleportAreaCheck.GetRadius() : 0) : false; }
	
	/// <summary>
	/// The 2D form compares x and z only. Both forms return false when no manager is set, even
	/// though the distance test itself runs locally.
	/// </summary>
	public virtual bool EntityIsInCurrentArea2D(GameObject entity, float range)         { return (this.manager != null) ? SymeriaUtils.CheckRange2D(this.transform.position.x, this.transform.position.z, entity.transform.position.x, entity.transform.position.z, range) : false; }
	
	public virtual bool EntityIsInCurrentArea3D(GameObject entity, float range)         { return (this.manager != null) ? SymeriaUtils.CheckRange3D(this.transform.position, entity.transform.position, range) : false; }
	
	public virtual Character GetCharacter()          
    { 
        Character c;

        // Resolution order matters when several behaviours share one object: player first, then
        // companion, enemy, boss. Returns null for items, containers, NPCs and neutrals, so
        // callers must null-check before using the result.
        if (this.scriptPlayerController != null)
            c = this.scriptPlayerController.components;
        else if (this.scriptCompanionBehaviour != null)
            c = this.scriptCompanionBehaviour.components;
        else if (this.scriptEnemyBehaviour != null)
            c = this.scriptEnemyBehaviour.components;
        else if (this.scriptBossBehaviour != null)
            c = this.scriptBossBehaviour.components;
        else
            c = null;
        
        return c;
    }

    public virtual bool IsAlive()
    {
        Character character = GetCharacter();
        // Entities without a character count as neither alive nor dead.
        return !RuntimeServices.EqualityOperator(character, null) ? character.IsAlive() : false;
    }

    public virtual bool IsAlive(GameObject entity)
    {
        // Requires the other object to carry EntityMain; the same holds for the IsDead overload
        // below.
        Character character = ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter();
        return !RuntimeServices.EqualityOperator(character, null) ? character.IsAlive() : false;
    }

    public virtual bool IsDead()
    {
	    Character character = GetCharacter();
	    return !RuntimeServices.EqualityOperator(character, null) ? character.IsDead() : false;
    }

    public virtual bool IsDead(GameObject entity)
    {
        Character character = ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter();
        return !RuntimeServices.EqualityOperator(character, null) ? character.IsDead() : false;
    }
	
	/// <summary>
	/// Either mover counts; &amp;&amp; binds tighter than ||, so each component's null test guards
	/// only its own call.
	/// </summary>
	public virtual bool IsMoving()                                   { return (this.scriptGoto != null && this.scriptGoto.IsMoving() || this.scriptGotoAngle != null && this.scriptGotoAngle.IsMoving()) ? true : false; }
	
	public virtual bool IsMovingInAngle()                            { return (this.scriptGotoAngle != null && this.scriptGotoAngle.IsMoving()) ? true : false; }
	
	public virtual bool ArrivesToDestiny()                           { return (this.scriptGoto != null) ? this.scriptGoto.ArrivesToDestiny() : false; }
	
	public virtual bool IsStucking()                                 { return (this.scriptGoto != null && this.scriptGoto.IsStucking() || this.scriptGotoAngle != null && this.scriptGotoAngle.IsStucking()) ? true : false; }
	
	public virtual bool IsStucked()                                  { return (this.scriptGoto != null && this.scriptGoto.IsStucked() || this.scriptGotoAngle != null && this.scriptGotoAngle.IsStucked()) ? true : false; }
	
	public virtual float GetCloseEntityAreaRadius()                  { return (this.scriptCompanionsGroupAreaCheck != null) ? this.scriptCompanionsGroupAreaCheck.GetRadius() : 0; }
	
	public virtual float GetCloseEntityAreaRadiusDouble()            { return (this.scriptCompanionsGroupAreaCheck != null) ? this.scriptCompanionsGroupAreaCheck.GetRadiusDouble() : 0; }

	/// <summary>
	/// Example: the other entity's close radius 3 less this entity's doubled collision radius 2
	/// leaves 1 for the overlap test; with neither helper present it is 0 - 2 = -2.
	/// </summary>
	public virtual bool IsInCloseEntityArea(GameObject entityToBeClose)
	{
		// The close radius of the other entity is reduced by this entity's doubled collision
		// radius before the overlap test.
		return (this.manager != null) ? this.manager.EntityCollidesWithEntity3D(this.gameObject, entityToBeClose, ((EntityMain)entityToBeClose.GetComponent(typeof(EntityMain))).GetCloseEntityAreaRadius() - GetCollisionAreaRadiusDouble()) : false;
	}
	
	public virtual float GetCompanionsAttackAreaRadius()             { return (this.scriptCompanionsAttackAreaCheck != null) ? this.scriptCompanionsAttackAreaCheck.GetRadius() : 0; }
	
	public virtual float GetCompanionsAttackAreaRadiusDouble()       { return (this.scriptCompanionsAttackAreaCheck != null) ? this.scriptCompanionsAttackAreaCheck.GetRadiusDouble() : 0; }

	/// <summary>
	/// Same reduction with the companions attack radius: a radius of 4 less a doubled collision
	/// radius of 2 leaves 2.
	/// </summary>
	public virtual bool IsInCompanionsAttackArea(GameObject entityToBeClose)
	{
		return (this.manager != null) ? this.manager.EntityCollidesWithEntity3D(this.gameObject, entityToBeClose, ((EntityMain)entityToBeClose.GetComponent(typeof(EntityMain))).GetCompanionsAttackAreaRadius() - GetCollisionAreaRadiusDouble()) : false;
	}
	
	/// <summary>
	/// Uses the same priority as GetCharacter and falls back to 0 for objects with none of the four
	/// behaviours.
	/// </summary>
	public virtual float GetAngleLooking()
	{
		return (this.scriptPlayerController != null) ? this.scriptPlayerController.GetAngleLooking() :
			(this.scriptCompanionBehaviour != null) ? this.scriptCompanionBehaviour.GetAngleLooking() :
			(this.scriptEnemyBehaviour != null) ? this.scriptEnemyBehaviour.GetAngleLooking() :
			(this.scriptBossBehaviour != null) ? this.scriptBossBehaviour.GetAngleLooking() : 0;
	}
	
	public virtual bool PlayerIsInArea(float radius)                                  { return (this.manager != null) ? this.manager.PlayerIsInRange3D(this.transform.position, radius) : false; }
	
	public virtual bool ACompanionIsInRange3D(float radius)                           { return (this.manager != null) ? this.manager.ACompanionIsInRange3D(this.transform.position, radius) : false; }
	
	/// <summary>
	/// A missing or disabled trigger area counts as on for TriggerAreaIsOn and as not off for
	/// TriggerAreaIsOff.
	/// </summary>
	public virtual bool TriggerAreaIsOn()                                             { return (this.scriptTriggerAreaCheck != null) ? (this.scriptTriggerAreaCheck.enabled) ? this.scriptTriggerAreaCheck.IsOn() : true : true; }
	
	public virtual bool TriggerAreaIsOff()                                            { return (this.scriptTriggerAreaCheck != null) ? (this.scriptTriggerAreaCheck.enabled) ? this.scriptTriggerAreaCheck.IsOff() : false : false; }
	
	public virtual bool IsAnEnemy()                                                   { return (this.scriptEnemyBehaviour != null || this.scriptBossBehaviour != null) ? true : false; }
	
	/// <summary>
	/// Returns string.Empty for objects that are neither enemy nor boss.
	/// </summary>
	public virtual string GetEnemyName()                                              { return (this.scriptEnemyBehaviour != null) ? this.scriptEnemyBehaviour.title : (this.scriptBossBehaviour != null) ? this.scriptBossBehaviour.title : string.Empty; }
	
	/// <summary>
	/// The enemy's isBoss flag is read by property name at run time and converted with
	/// RuntimeServices.ToBool.
	/// </summary>
	public virtual bool IsABoss()                                                     { return (this.scriptEnemyBehaviour != null && RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.scriptEnemyBehaviour, "isBoss")) || this.scriptBossBehaviour != null && this.scriptBossBehaviour.IsABoss) ? true : false; }
	
	public virtual bool EnemyIsWaiting()                                              { return (this.scriptEnemyBehaviour != null && this.scriptEnemyBehaviour.GetState() == EnemyBehaviour.ENEMY_STATE_WAITING || this.scriptBossBehaviour != null && this.scriptBossBehaviour.GetState() == BossState.WAITING) ? true : false; }
	
	public virtual GameObject GetClosestEnemyInArea(Vector3 areaPos, float areaRange) { return (this.manager != null) ? this.manager.GetClosestEnemyInArea(this.transform.position, areaPos, areaRange) : null; }

	/// <summary>
	/// The only wrapper that repeats its lookup, so it can succeed when called before Start has
	/// cached the animator.
	/// </summary>
	public virtual bool hasScriptAnimator()                                           
    { 
        if (this.scriptAnimator == null)
            this.scriptAnimator = (CharacterAnimator)GetComponent(typeof(CharacterAnimator));

        return (this.scriptAnimator != null) ? true : false; 
    }
	
	/// <summary>
	/// Defaults for a missing animator: an empty name, time 0 and duration 0.
	/// </summary>
	public virtual string GetCurrentAnim()                                            { return (this.scriptAnimator != null) ? this.scriptAnimator.GetAnim() : string.Empty; }
	
	public virtual float GetCurrentAnimTime()                                         { return (this.scriptAnimator != null) ? this.scriptAnimator.GetAnimCurrTime() : 0; }
	
	public virtual float GetCurrentAnimDuration()                                     { return (this.scriptAnimator != null) ? this.scriptAnimator.GetAnimDuration() : 0; }
	
	public virtual bool IsAnimPlaying(string animation)                               
	{ 
		// True only when the named animation is current and has ended, despite the method name.
		bool res = this.GetCurrentAnim() == animation;
		
		if(res)
		{
			res = this.CurrentAnimEnded();
		}
		
		return res;
	}
	
	public virtual bool CurrentAnimIsPlaying()                                        { return (this.scriptAnimator != null) ? this.scriptAnimator.AnimIsPlaying() : false; }
	
	/// <summary>
	/// This has no null check, unlike the getters around it.
	/// </summary>
	public virtual bool CurrentAnimEnded()                                            { return this.scriptAnimator.AnimEnded(); }
	
	public virtual bool AnimatorIsOn()                                                { return (this.scriptAnimator != null) ? this.scriptAnimator.AnimatorIsOn() : false; }
	
	public virtual GameObject GetClosestGoodGuy()                                     { return (this.manager != null) ? this.manager.GetClosestGoodGuy(this.transform.position) : null; }
	
	/// <summary>
	/// Falls back to this object's own transform when there is no references helper; SendEffect
	/// still tests the result for null.
	/// </summary>
	public virtual Transform GetCharacterReference(CharacterRefference referenceType) { return (this.scriptGetCharacterRefs != null) ? this.scriptGetCharacterRefs.GetFromType(referenceType) : this.gameObject.transform; }

    /// <summary>
    /// Each present behaviour can veto mouse interaction; an object with none of them is always
    /// checkable.
    /// </summary>
    public virtual bool IsMouseCheckable()
    {
        if (this.scriptCompanionBehaviour != null && !this.scriptCompanionBehaviour.IsInFreeState())
            return false;

        if (this.scriptContainerBehaviour != null && !this.scriptContainerBehaviour.IsOpenable()){
            return false;
		}
		
		if (this.scriptItemBehaviour != null && !this.scriptItemBehaviour.IsPickupable())
            return false;
			
		if (this.scriptNeutralBehaviour != null && !this.scriptNeutralBehaviour.IsMouseCheckable())
			return false;
			
		if (this.scriptNPCBehaviour != null && !this.scriptNPCBehaviour.IsMouseCheckable())
			return false;

        return true;
    }

    public virtual bool CompanionIsWorkingWithPlayer()               { return (this.scriptCompanionBehaviour != null) ? this.scriptCompanionBehaviour.workingWithPlayer : false; }
	
	public virtual bool ContainerIsBreackable()                      { return (this.scriptContainerBehaviour != null) ? this.scriptContainerBehaviour.IsBreackable() : false; }
	
	public virtual GameObject[] GetAurasTypes()                      { return (this.manager != null) ? this.manager.GetAurasTypes() : null; }
	
	public virtual bool MouseClick1Down()                            { return (this.manager != null) ? this.manager.MouseClick1Down() : false; }

    public virtual bool MouseClick2Down()                            { return (this.manager != null) ? this.manager.MouseClick2Down() : false; }

    public virtual bool MouseClick1Pressed()                            { return (this.manager != null) ? this.manager.MouseClick1Pressed() : false; }

    public virtual bool MouseClick2Pressed()                            { return (this.manager != null) ? this.manager.MouseClick2Pressed() : false; }
	
	/// <summary>
	/// -1 cast to eMapType marks that no manager is set, while GetCurrentMapaID uses 0 instead.
	/// </summary>
	public virtual eMapType GetCurrentMapaType()                     { return (this.manager != null) ? this.manager.GetCurrentMapaType() : (eMapType)(-1); }

	public virtual int GetCurrentMapaID()                            { return (this.manager != null) ? this.manager.GetCurrentMapaID() : 0; }
	
	public virtual bool TurningIsOn()                                { return (this.scriptTurn != null) ? this.scriptTurn.TurningIsOn() : false; }
	
	public virtual float GetTurningAngle()                           { return (this.scriptTurn != null) ? this.scriptTurn.GetTurningAngle() : 0; }
	
	public virtual float GetTurningAngleNext()                       { return (this.scriptTurn != null) ? this.scriptTurn.GetTurningAngleNext() : 0; }
	
	public virtual bool IsVisible()                                  { return (this.scriptRenderArea != null) ? this.scriptRenderArea.IsVisible() : false; }
	
	public virtual GameObject CheckMouseCollision(Ray ray)           { return (this.manager != null) ? this.manager.CheckEntitiesMouseCollision(ray) : null; }
	
	public virtual Vector3 GetMouseCollWorldPos()                    { return (this.scriptMouseCollisionAreaCheck != null) ? this.scriptMouseCollisionAreaCheck.GetWorldPos() : Vector3.zero; }
	
	public virtual float GetMouseCollAreaRadius()                    { return (this.scriptMouseCollisionAreaCheck != null) ? this.scriptMouseCollisionAreaCheck.GetRadius() : 0; }

	/// <summary>
	/// Writes gravityOn directly, whereas TurnOffGravity and TurnOnGravity go through the helper's
	/// methods and report whether it existed.
	/// </summary>
	public virtual void SetGravity(bool val)
    {
		if(scriptCollisionAreaCheck == null)
			return;
			
		scriptCollisionAreaCheck.gravityOn = val;
	}
	
	public virtual bool GetGravity()
	{
		return (this.scriptCollisionAreaCheck != null) ? this.scriptCollisionAreaCheck.gravityOn : false;
    }
	
	public virtual bool TurnOffGravity()
	{
		if(scriptCollisionAreaCheck == null)
			return false;
			
		scriptCollisionAreaCheck.TurnOffGravity();
		return true;
	}
	
	public virtual bool TurnOnGravity()
	{
		if(scriptCollisionAreaCheck == null)
			return false;
			
		scriptCollisionAreaCheck.TurnOnGravity();
		return true;
	}
	
	public virtual GameObject CreateAura(AuraType auraType)
	{
		return (manager != null) ? manager.CreateAura(auraType, this.gameObject) : null;
	}
	
	public virtual void DropTeleportDisapparition()
	{
        if (this.scriptNPCBehaviour != null)
            this.scriptNPCBehaviour.DropTeleportDisapparition();
	}
	
	public virtual void DropTeleportApparition()
	{
        if (this.scriptNPCBehaviour != null)
            this.scriptNPCBehaviour.DropTeleportApparition();
	}
    
    /// <summary>
    /// The sign is tested through Unity's implicit bool, so a missing or destroyed sign is skipped
    /// and only the field changes.
    /// </summary>
    public virtual void enableToShop(bool enabled)
    {
        canShop = enabled;
        if(this.shopSign) this.shopSign.active = this.canShop;
    }

	/// <summary>
	/// The prefab is instantiated and parented to this entity, and the instance, not the prefab, is
	/// what the table keeps.
	/// </summary>
	public virtual void turnOnSign(int key, GameObject go)
	{
		if(!signsTable.ContainsKey(key))
	    {
			GameObject signObj = (GameObject) Instantiate(go);
			signsTable[key] = signObj;
            signObj.transform.parent = this.transform;
			// Signs sit 2.4 above the origin plus the configured offset. Each key creates at most
			// one sign; a second call with the same key is ignored.
			signObj.transform.localPosition = new Vector3(0 + signOffsetX, 2.4f + signOffsetY, 0 + signOffsetZ);
		}
	}

	/// <summary>
	/// Unknown keys are ignored; a known key destroys its instance and frees the key for a later
	/// turnOnSign.
	/// </summary>
	public virtual void turnOffSign(int key)
	{
      if(signsTable.ContainsKey(key))
      {
			GameObject signObj = signsTable[key] as GameObject;
            Destroy(signObj);
            signsTable.Remove(key);
		}
	}
	
	
	/// <summary>
	/// Relies on scriptPlayerController, so it only works on the player object. Example: (0.5, 0.5,
	/// 5) is inside; (1.2, 0.5, 5) or (0.5, 0.5, -3) is not. The bounds are inclusive, so exactly 0
	/// or 1 still counts.
	/// </summary>
	public virtual bool isInViewPort(Vector3 target)
	{
	  Camera cam = scriptPlayerController.GetCamera();
	  Vector3 pos3D = cam.WorldToViewportPoint(target);
	  // The target is visible only inside the 0..1 viewport square and in front of the camera (z
	  // >= 0).
	  if( pos3D.x < 0 )
	    return false;
	  if( pos3D.x > 1 )
	    return false;
		
	  if( pos3D.y < 0 )
	    return false;
  	  if( pos3D.y > 1 )
	    return false;
	 
	  if( pos3D.z < 0 )
	    return false;
		
	  return true;
	} 

    /// <summary>
    /// Edge handling. God mode or armor stops movement, rolling only records the edge, and a
    /// still-on player jumps instead. Otherwise, while on an edge and not airborne, a ray is cast
    /// 0.6 ahead of the facing down to terrain. With no ground below, the PreFall, Fall_Loop and
    /// fall state play in turn once preFallTime has passed.
    /// </summary>
    public virtual void CollidingWall(bool isColliding)
    {
        if ( ( PlayerController.GetPlayerRef().IsGodModeOn() ) || ( PlayerController.GetPlayerRef().IsArmored() ) ){
            StopGoto();
        }
        else if (PlayerController.GetPlayerRef().IsRolling()){
            // Rolling records the edge but never starts a pre-fall or fall.
            isOnEdge = isColliding;
        }
        else
        {
            if (this.animationMachineHasControl == false)
            {
                if (isColliding && PlayerController.GetPlayerRef().IsStillOn())
                {
                    // A still-on player at an edge is switched to jumping and nothing else is
                    // updated on this call.
                    PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_JUMPING);
                    return;
                }

                if (PlayerController.GetPlayerRef().IsLadyOn())
                    return;

                isOnEdge = isColliding;
                if (isFalling == false)
                    if (isColliding && !PlayerController.GetPlayerRef().IsOnAir())
                    {
                        // Accumulated per call, so the delay assumes one call per frame; a call
                        // that is not colliding or is airborne resets it.
                        preFallCurrentTime += Time.deltaTime;
                        RaycastHit hit;

                        Transform entityCommonAtts = this.transform.Find("EntityCommonAtts");
                        Transform character = entityCommonAtts.transform.Find("Character");

                        float characterRotation = character.rotation.eulerAngles.y * Mathf.Deg2Rad;

                        // The probe point lies 0.6 ahead of the model's facing: at yaw 0 it is
                        // +0.6 on z, at yaw 90 +0.6 on x. The ray reaches 10 units down.
                        Vector3 newPos = this.transform.position + new Vector3(Mathf.Sin(characterRotation) * 0.6f, 0, Mathf.Cos(characterRotation) * 0.6f);
                        // The layer index is masked to 0..31 before the shift so the bit mask
                        // stays within 32 bits.
                        if (!Physics.Raycast(newPos, -Vector3.up, out hit, 10, 1 << (LayerMask.NameToLayer("Terrain") & 0x1f)))
                        {
                            // Only objects with a PlayerController commit to falling, so the
                            // companion branch below only runs on an object that also carries one.
                            // The entity is moved back to the stored fall position first.
                            if (preFallCurrentTime > preFallTime && (PlayerController)this.GetComponent(typeof(PlayerController)) != null)
                            {
                                // Committing sets isFalling, which stops further edge checks until
                                // FallBelow.
                                isFalling = true;

                                if (this.scriptPlayerController != null)
                                {
                                    // fallPosition.y holds the world z; the current height is
                                    // kept.
                                    this.transform.position = new Vector3(fallPosition.x, this.transform.position.y, fallPosition.y);
                                    this.scriptPlayerController.SetState(PlayerController.PLAYER_STATE_FALL);
                                }
                                else if (this.scriptCompanionBehaviour != null)
                                {
                                    this.transform.position = new Vector3(fallPosition.x, this.transform.position.y, fallPosition.y);
                                    this.scriptCompanionBehaviour.SetState(CompanionState.FALL);
                                }
                            }
                            else if (this.transform.position.y < -0.05f)
                            {
                                if (GetCurrentAnim() != "Fall_Loop" || !CurrentAnimIsPlaying())
                                    PlayAnim("Fall_Loop", false);
                            }
                            else if (GetCurrentAnim() != "PreFall" || !CurrentAnimIsPlaying())
                                PlayAnim("PreFall", false);
                        }
                        else
                        {
                            // Ground found ahead cancels the edge and resets the timer.
                            preFallCurrentTime = 0;
                            PlayAnim("Idle", false);
                            isOnEdge = false;
                        }
                    }
                    else
                        preFallCurrentTime = 0;

            }

        }
    }

    /// <summary>
    /// Stored as a Vector2 with z in its y component and read back by CollidingWall when a fall
    /// commits.
    /// </summary>
    public virtual void SetFallPosition(float posX, float posZ)
    {
        fallPosition = new Vector2(posX, posZ);
    }
    
	public virtual void Main(){}
}
