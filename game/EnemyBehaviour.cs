/*
 * Drives one enemy as a state machine. SetState does the entry work for a state: animation,
 * movement, timers and attacker slots. LateUpdate, through LateUpdateCommon, advances those timers
 * each frame and picks the next state. Setup is split: Start caches components and enters START,
 * and the first LateUpdate runs StartInUpdate, which registers the enemy, may remove it if
 * persistence already flagged its spawn position, and enters WAITING. Decisions go through
 * CalculateNextAction and NextAttackingState, which mix EntityMain area checks with percentage
 * rolls. Death runs DIE then DEATH, and a boss instead reaches BOSS_ENDING, then BossEnd,
 * DropMoney and, for a final boss, FinalBoss.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Unity adds each listed component along with this script, so Start can fetch EntityMain and
/// AnimationMachine with GetComponent and use them without a null check.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(AnimationMachine))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(EntityChaseAreaCheck))]
[RequireComponent(typeof(EntityLeaveAreaCheck))]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityGotoAngle))]
[RequireComponent(typeof(EntityRenderArea))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(EntityAttackAreaCheck))]
[RequireComponent(typeof(EntityTriggerAreaCheck))]
[RequireComponent(typeof(EntityKnockback))]
public class EnemyBehaviour : MonoBehaviour{
	
	//Options
	public string title = "";
	/// <summary>
	/// Idle-type states play this only when it is not already the current animation, so a running
	/// idle is not restarted.
	/// </summary>
	public string idleAnim = "idle";
	public string moveAnim = "run";
	/// <summary>
	/// Only the first entry is played, on entering DIE, so the array needs at least one name.
	/// </summary>
	public string[] deathAnims;
	public string[] attackAnims;
	/// <summary>
	/// Indexed with the same random index as attackAnims, so it needs at least as many entries; an
	/// entry of 0.4 makes the hit land on the first frame whose animation time passes 0.4.
	/// </summary>
	public float[] hitAnimationsTimeToDamage;
	/// <summary>
	/// Drawn again on each fresh or repeated attack and kept when a hit-interrupted attack resumes.
	/// </summary>
	protected int currentHitAnimIndex;
	
	public DeathEffects deathExplosionType;
	/// <summary>
	/// Seconds into DIE after which rewards and the death explosion drop, unless the death
	/// animation stops first.
	/// </summary>
	public float dropDeathEffectTime = 0.75f;
	/// <summary>
	/// Counts up during DIE; it is set to -99999 once rewards are granted.
	/// </summary>
	protected float deadTimer;
	
	/// <summary>
	/// Replaced by the prototype's player in Start when PrefabSndSet returns a prototype.
	/// </summary>
	public SoundPlayer idleSounds;
	
	/// <summary>
	/// DropMoney picks one of these two voices from IsFinn.
	/// </summary>
	public SoundLibrary Finn_bossOnDefeatVoice;
	public SoundLibrary Jake_bossOnDefeatVoice;
	
	/// <summary>
	/// Bounds of the random gap between idle sounds, redrawn after each one plays; 3 and 6 give a
	/// gap somewhere from 3 to 6 seconds.
	/// </summary>
	public float timeToDropIdleSoundMin;
	public float timeToDropIdleSoundMax;
	
	public SoundLibrary deathSound;
	
	public SoundPlayer attackSounds;

	//Showing Options
	public int farIdleChances = 25;		//(%) Options when an enemy sees a non attackable player. In percentages
	/// <summary>
	/// Rolled only after the idle roll fails; with the defaults 25 and 50 a far decision gives idle
	/// 25% plus 37.5% from the fallback (62.5%) and wander 37.5%, unless the chase area check wins
	/// first.
	/// </summary>
	public int farWanderChancesIfNotIdle = 50;		
	
	public int closeIdleChances = 50;		//(%) Options when an enemy sees an attackable player. In percentages
	/// <summary>
	/// Rolled after the close idle roll fails; with the defaults 50 and 25 the split is 50% idle,
	/// 12.5% wander and 37.5% left to the fallback in NextAttackingState.
	/// </summary>
	public int closeWanderChancesIfNotIdle = 25;	
	
	public float wanderArcSizeTarget = 180; //Arc size half (max falue is 180) that allows to wander around the player
	public float searchTimeMin = 1.25f;				//The min time that an enemy indicates the AI that its target state is done
	public float searchTimeMax = 1.75f;				//The max time that an enemy indicates the AI that its target state is done
	/// <summary>
	/// Seconds between re-aims while chasing; in between, the facing stays and only the Goto
	/// direction follows the opponent.
	/// </summary>
	public float timeToUpdateTurn = 0.75f;
	
	//Attacking Options
	public int chancesToDoCriticalDamage = 2;
	
	//States
	private UnityScript.Lang.Array aurasStates;
	/// <summary>
	/// Holds health, shock, inventory and damage data; its IsDead drives the move into DIE.
	/// </summary>
	public Enemy components;
	
	//States's timers
	public float idleTimeMin = 0.75f; //How long it waits in idle state. In seconds
	public float idleTimeMax = 1.25f;
	public float wanderTimeMin = 1.0f; //How long it moves into wander state before change to other state
	public float wanderTimeMax = 1.5f;
	public float wanderBackTimeMin = 1.0f; //How long it moves into wander back state before change to other state
	public float wanderBackTimeMax = 1.5f;
	public float chaseTimeMin; //How long it moves into chase state before change to other state
	/// <summary>
	/// With both chase times at 0, chasingTimeNext is 0 and the first chasing update with a
	/// positive deltaTime ends the chase.
	/// </summary>
	public float chaseTimeMax;
	
	//Attack State vars
	public int attackRepeatTimesMin = 1; //How many times it will be repeated the current attack
	/// <summary>
	/// Drawn with the int overload of Random.Range, whose max is exclusive, so 1 and 4 give 1 to 3
	/// plays per attack sequence.
	/// </summary>
	public int attackRepeatTimesMax = 4;
	/// <summary>
	/// Seconds attackTimeCurrent must exceed before NextAttackingState returns ATTACKING again; the
	/// timer restarts at 0 each time an attack animation ends.
	/// </summary>
	public float attackFrequency = 1;
	
	//Attack's values
	public int maxAttackers = 0;
	
	//Attacking states are attack, attackingIdle, attackingWandering, and attackingCooldown.
	public int attackingWanderingRepetitions = 0; //How many times it will be repeated the attackingWandering state
	/// <summary>
	/// For this and attackingWanderingRepetitions, 0 removes the cap in NextAttackingState.
	/// </summary>
	public int attackingIdleRepetitions = 0; //How many times it will be repeated the attackingIdle state
	
	//"States" vars
	[System.NonSerialized]
	public const int ENEMY_STATE_START 				= 0;
	[System.NonSerialized]
	public const int ENEMY_STATE_WAITING 				= 1;	
	
	//Far states
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_SEARCH 			= 2;
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_IDLE 				= 3;
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_WANDER 			= 4;
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_WANDER_BACK		= 5;
	
	
	//Close States
	[System.NonSerialized]
	public const int ENEMY_STATE_CLOSE_ATTACK 			= 6;
	[System.NonSerialized]
	public const int ENEMY_STATE_CLOSE_IDLE 			= 7;
	[System.NonSerialized]
	public const int ENEMY_STATE_CLOSE_WANDER 			= 8;

	[System.NonSerialized]
	public const int ENEMY_STATE_DIE 					= 9;
	[System.NonSerialized]
	public const int ENEMY_STATE_DEATH 				= 10;
	
	/// <summary>
	/// State ids are plain ints; the far and close groups are numbered in a row so that membership
	/// can be tested by range.
	/// </summary>
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_REF_FIRST			= ENEMY_STATE_FAR_SEARCH;
	/// <summary>
	/// FAR_WANDER_BACK (5) lies outside this range, so LateUpdateCommon does not cut a wander back
	/// short when the opponent enters the attack area.
	/// </summary>
	[System.NonSerialized]
	public const int ENEMY_STATE_FAR_REF_LAST			= ENEMY_STATE_FAR_WANDER;
	[System.NonSerialized]
	public const int ENEMY_STATE_CLOSE_REF_FIRST		= ENEMY_STATE_CLOSE_ATTACK;
	[System.NonSerialized]
	public const int ENEMY_STATE_CLOSE_REF_LAST		= ENEMY_STATE_CLOSE_WANDER;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_IDLE					= 11;
	[System.NonSerialized]
	public const int ENEMY_STATE_WANDERING				= 12;
	[System.NonSerialized]
	public const int ENEMY_STATE_CHASING				= 13;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_ATTACKING				= 14;
	[System.NonSerialized]
	public const int ENEMY_STATE_ATTACKING_IDLE		= 15;
	[System.NonSerialized]
	public const int ENEMY_STATE_ATTACKING_WANDERING	= 16;
	[System.NonSerialized]
	public const int ENEMY_STATE_RETREAT				= 17;
	[System.NonSerialized]
	public const int ENEMY_STATE_GO_TO_RANGE			= 18;
	[System.NonSerialized]
	public const int ENEMY_STATE_BACK_TO_PATROL_AREA	= 19;
	[System.NonSerialized]
	public const int ENEMY_STATE_ATTACKING_COOLDOWN	= 20;
	[System.NonSerialized]
	public const int ENEMY_STATE_HIDDING				= 21;
	[System.NonSerialized]
	public const int ENEMY_STATE_LOOKING				= 22;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_INSANE				= 23;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_TELEPORTING_TO_ENEMY	= 24;
	[System.NonSerialized]
	public const int ENEMY_STATE_TELEPORTING_BACK		= 25;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_DANCING				= 26;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_KNOCKBACK				= 27;
	
	[System.NonSerialized]
	public const int ENEMY_STATE_HIT				= 28;
	[System.NonSerialized]
	public const int ENEMY_STATE_BOSS_ENDING			= 29;
	// References
	protected EntityMain 		entityMain;
	protected AnimationMachine	animator;
	/// <summary>
	/// Target of chasing, turning and attacks: the closest good guy, or the player's decoy while
	/// one is active; null until UpdateCurrentOponent finds one.
	/// </summary>
	protected GameObject		currentOponent;
	protected Transform 		character;
	/// <summary>
	/// Emission is switched off on every SetState call.
	/// </summary>
	protected ParticleEmitter particlesMove;
	
	/// <summary>
	/// Reset by each Turnto call, so it measures the time since the last turn.
	/// </summary>
	protected float timeToUpdateTurnCurr;
	
	/// <summary>
	/// Only SetState writes this, as its last step, so inside SetState it still holds the outgoing
	/// state.
	/// </summary>
	protected int state;
	
	protected float angleLooking;
	/// <summary>
	/// Degrees version of angleLooking; both setters keep the two in step.
	/// </summary>
	protected float angleLookingWT;
	
	/// <summary>
	/// Holds a bool: false when an attack animation starts, true once that play has dealt its
	/// damage, so Attack runs once per play.
	/// </summary>
	protected object tempHitImpacts;
	
	/// <summary>
	/// Kept so a hit-interrupted attack can replay the same animation.
	/// </summary>
	private string currentAnimHit;
	
	//Shock
	protected ShockOn prevShock;
	
	//Other Vars
	//State Timers's vars
	protected float idleTimeCurrent;
	protected float idleTimeNext;
	protected float wanderTimeCurrent;
	protected float wanderTimeNext;
	protected float wanderBackTimeCurrent;
	protected float wanderBackTimeNext;
	protected float chasingTimeCurrent;
	protected float chasingTimeNext;
	
	//Attacking
	protected float attackRepeatTimesCurrent;
	/// <summary>
	/// Number of attack plays before NextAttackingState is consulted; drawn only when an attack
	/// slot is taken.
	/// </summary>
	protected float attackRepeatTimesNext;
	
	/// <summary>
	/// Seconds since the last attack started or finished; it also sets the resume point of an
	/// attack cut short by a hit.
	/// </summary>
	protected float attackTimeCurrent;
	
	//Attacking states
	protected int attackingWanderingCurrentRepetitions;
	protected int attackingIdleCurrentRepetitions;
	
	/// <summary>
	/// Incremented only by Attack calls that have an effect to send.
	/// </summary>
	protected float attacksDone;
	
	/// <summary>
	/// Compared with the previous frame's value; a change from moving to stopped while wandering or
	/// chasing is read as being blocked.
	/// </summary>
	protected bool isMoving;
	
	protected float timeToDropIdleSoundCurrent;
	protected float timeToDropIdleSoundEnd;
	
	/// <summary>
	/// Opponent whose hitting count includes this enemy; cleared when the enemy leaves ATTACKING.
	/// </summary>
	protected GameObject attackedOponent;
	
	protected float dancingTime;
	
	protected float knockBackX;
	protected float knockBackZ;
	/// <summary>
	/// Any value above 0 makes Attack ask SendEffect for knockback.
	/// </summary>
	public float knockBackFactor;
	
	public bool isBoss = false;
	public bool alsoIsFinalBoss = false; //If has more than 1 boss 
	public GameObject bossPageToDrop;
	public DialogTexts[] bossDialogOnKill;
	
	/// <summary>
	/// Spawn position captured in Start; persistence uses it as the key both when reporting the
	/// enemy and when flagging it as killed.
	/// </summary>
	private Vector3 originalPos;
	
	/// <summary>
	/// Set by SetRespawnable; when true, DEATH only deactivates the object and skips the key,
	/// persistence and boss handling.
	/// </summary>
	protected bool canRespawn = false;
	
	protected bool canBeHit = true;
	
	/// <summary>
	/// Tells START that StartInUpdate has already run.
	/// </summary>
	protected bool started = false;
	
	public float afterHitDelay = 0.5f;
	/// <summary>
	/// Seconds left of the pause after a hit; SetState(HIT) sets it to 0.2, which overrides the
	/// afterHitDelay value.
	/// </summary>
	protected float afterHitDelayCurrent;
	
	/// <summary>
	/// Not updated while leaving HIT, so after a hit it still names the state the enemy was in
	/// before the hit.
	/// </summary>
	protected int previousState;
	
	protected bool mustShowHealth = false;
	
	protected bool giveExp = true;
	
	public SoundLibrary bossKilledSound;
	protected AudioSource bossKilledSource;
	/// <summary>
	/// Makes the BOSS_ENDING wait call BossEnd only once.
	/// </summary>
	private bool bossEnded;
	
	private Transform myTransform;
	
	/// <summary>
	/// Set once death rewards are granted, either by the DIE handling or by DropMoney.
	/// </summary>
	public bool deathActionedFlag;
	
	/// <summary>
	/// Starts the attack timer at attackFrequency, so the first ATTACKING pick needs only a little
	/// more time rather than a full wait, and primes the after-hit countdown.
	/// </summary>
	public EnemyBehaviour(){
		attackTimeCurrent = attackFrequency;
		afterHitDelayCurrent = afterHitDelay;
	}
	
	/// <summary>
	/// The EntityCommonAtts/Character/MoveParticles hierarchy must exist, or these lookups throw;
	/// the rest of setup waits for StartInUpdate, reached through the START state.
	/// </summary>
	public virtual void Start() {
		
		originalPos = 			transform.position;
		
		//Getting reference of attached entity main comp.
		entityMain	= 			(EntityMain) GetComponent(typeof(EntityMain));
		
		//Getting reference of attached animation manager comp.
		animator	= 			(AnimationMachine) GetComponent(typeof(AnimationMachine));
		
		//Getting reference of character
		character	= 			transform.Find("EntityCommonAtts").transform.Find("Character");
		
		//Getting reference of character's move particles
		particlesMove = 		(ParticleEmitter)character.Find("MoveParticles").GetComponent(typeof(ParticleEmitter));
		
		// START makes LateUpdateCommon call StartInUpdate on the next LateUpdate.
		SetState			(ENEMY_STATE_START);
		
		ResetCurrentOponent	();
		
		isMoving 			= false;
		
		prevShock 			= ShockOn.NONE;
		
		idleSounds.Initialize();
		
		timeToDropIdleSoundCurrent = 0;
		// The first idle sound comes after a random wait between the two bounds.
		timeToDropIdleSoundEnd = Random.Range(timeToDropIdleSoundMin, timeToDropIdleSoundMax);
		
		attackSounds.Initialize();
		
		if(isBoss) EntityManager.getManager().ReportBoss(this);
		// When a prototype exists, its sound settings replace this instance's, after this
		// instance's own players were initialised.
		GameObject proto = PrefabSndSet.Get().GetProto(gameObject);
        if(proto != null){
			EnemyBehaviour eb = (EnemyBehaviour)proto.GetComponent(typeof(EnemyBehaviour));
			idleSounds = eb.idleSounds;
			Finn_bossOnDefeatVoice = eb.Finn_bossOnDefeatVoice;
			Jake_bossOnDefeatVoice = eb.Jake_bossOnDefeatVoice;
			deathSound = eb.deathSound;
			attackSounds = eb.attackSounds;
		}
	
	}

	public virtual void AddToManager(){
		((EntityManager) EntityManager.getManager().GetComponent(typeof(EntityManager))).AddEnemy(gameObject);
	}
	
	/// <summary>
	/// Runs from LateUpdateCommon while state is START and started is false.
	/// </summary>
	public virtual void StartInUpdate(){
		components.Initialize	(components.inventory.weapon);
		CreateAurasTypes();
		AddToManager		();
		
		// Seeds the looking angle from the character's current yaw in degrees.
		SetAngleLookingWT	(character.transform.rotation.eulerAngles.y);
		
		SetState			(ENEMY_STATE_WAITING); //ENEMY_2D_STATE_WAITING waits until player is near to move
		
		// A true result for this spawn position pairs with FlagEntity in DEATH: the enemy is
		// deactivated and destroyed at once, though started still becomes true.
		if(Persistance.Get().ReportEntity(originalPos)){
			gameObject.SetActiveRecursively(false);
			EntityManager.getManager().destroyEntity(entityMain);
		}
		
		started = true;
		
	}
	
	/// <summary>
	/// Runs the entry actions of newState, releases the attack slot when leaving ATTACKING, records
	/// previousState and finally writes state. Cases that redirect call SetState again and return,
	/// so the shared tail runs only in the nested call. Calling it with the current state, as
	/// ResetState does, re-runs that state's entry actions.
	/// </summary>
	public virtual void SetState(int newState){
		
		switch(newState){
			case ENEMY_STATE_START:
				break;
	
			// Starts the idle at a random point of its length, so enemies entering together are
			// out of phase.
			case ENEMY_STATE_WAITING: //Enemigo en estado de espera. Espera hasta que este cerca el player
				if(entityMain.GetCurrentAnim() != idleAnim){
					PlayAnim(idleAnim);
					entityMain.SetAnimTime(Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.ActivateTriggerArea();
				// LateUpdateCommon leaves WAITING only once TriggerAreaIsOff reports true and an
				// opponent is checkable.
				entityMain.SetTriggerAreaType(EntityTriggerAreaCheck.TRIGGER_AREA_TYPE_WAIT_FOR_PLAYER);
				entityMain.StopGoto();
				break;
		
			// Stopping movement and collision checks keeps the body still during the first death
			// animation; a boss also disables player actions until DropMoney enables them again.
			case ENEMY_STATE_DIE: //Muerte de enemigo
				PlayAnim(deathAnims[0]);
				entityMain.StopGoto();
				entityMain.TurnOffCollisionCheck();
				AudioManager.Get().playSound3D(PlayerController.getPlayer(), deathSound);
				entityMain.StopEmittingAllAnimatorParticleSystems();
				
				if(PlayerController.GetPlayerRef().HasMaskOn())
					PlayerController.GetPlayerRef().activeScroll.Deactivate();
				if(isBoss){
					if(PlayerController.GetPlayerRef().activeScroll != null)
						PlayerController.GetPlayerRef().activeScroll.Deactivate();
					
					PlayerController.GetPlayerRef().EnableAction(false);
				}
				break;
			
			// A non-respawnable enemy reports its kill by object name to KeyPerNPC when one exists
			// and flags its spawn position; a boss then moves to BOSS_ENDING and stays active.
			case ENEMY_STATE_DEATH: //Se quita el object
				if(!canRespawn){
					if(KeyPerNPC.Get())
						KeyPerNPC.Get().DidEnemy(gameObject.name);
					Persistance.Get().FlagEntity(originalPos);
					if(isBoss){
						SetState(ENEMY_STATE_BOSS_ENDING);
						return;
					}
				}
				
				gameObject.SetActiveRecursively(false);
				break;
			
			//Far States

			case ENEMY_STATE_FAR_IDLE: //Estar quieto (mover cabeza quizas). Se queda quieto y observando al player
				
				if(entityMain.GetCurrentAnim() != idleAnim)
					PlayAnim(idleAnim);
				
				entityMain.StopGoto();
				
				// Faces the opponent; LateUpdate decides again after a random idleTimeMin to
				// idleTimeMax seconds.
				TurntoCurrentOponent();
				
				idleTimeCurrent = 0;
				idleTimeNext = Random.Range(idleTimeMin, idleTimeMax);
				
				break;

			// Walks at a random angle inside wanderArcSizeTarget degrees centred on the opponent's
			// direction; see GetWanderAngle.
			case ENEMY_STATE_FAR_WANDER: //Realizar una caminata en sentido de la espalda del enemigo. Vuelve a caminar buscando cierta abertura para ir a ese lado
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
				SearchFor(GetWanderAngle());
				
				wanderTimeCurrent = 0;
				wanderTimeNext = Random.Range(wanderTimeMin, wanderTimeMax);
				
				break;

			// Same random arc as FAR_WANDER turned by 180 degrees, so the enemy walks away from
			// the opponent.
			case ENEMY_STATE_FAR_WANDER_BACK: //Realizar una caminata en sentido del enemigo
				
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
				
				SearchFor(GetWanderAngleBack());
				
				wanderBackTimeCurrent = 0;
				wanderBackTimeNext = Random.Range(wanderBackTimeMin, wanderBackTimeMax);
				
				break;

			case ENEMY_STATE_IDLE: //Está quieto
				if(entityMain.GetCurrentAnim() != idleAnim){
					PlayAnim(idleAnim);
					entityMain.SetAnimTime(Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				
				break;

			case ENEMY_STATE_WANDERING:
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
				
				SearchFor(GetWanderAngle());
				
				wanderTimeCurrent = 0;
				wanderTimeNext = Random.Range(wanderTimeMin, wanderTimeMax);
				
				break;

			// Tutorial.ShowAttack is called on every entry. An invisible player with no decoy
			// turns the chase into WANDERING; otherwise the enemy faces and walks toward the
			// opponent for a random chaseTimeMin to chaseTimeMax seconds.
			case ENEMY_STATE_CHASING: //Perseguir target
				Tutorial.Get().ShowAttack();
				// Reads PlayerController from currentOponent, so without a decoy the opponent must
				// be non-null and carry that component.
				if(!PlayerController.GetPlayerRef().IsDecoyActive() &&((PlayerController)currentOponent.GetComponent(typeof(PlayerController))).invisible){
					SetState(ENEMY_STATE_WANDERING);
					return;
				}
				
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
				
				SearchForCurrentOponent();
				
				chasingTimeCurrent = 0;
				chasingTimeNext = Random.Range(chaseTimeMin, chaseTimeMax);
				
				break;

			//Attacking
			case ENEMY_STATE_ATTACKING: //Atacar/Pegar
				
				// The else branch resumes an attack cut short by a hit: with ATTACKING in
				// previousState and HIT as the current state, it replays the same animation from
				// attackTimeCurrent and leaves slots and repeat counts as they are.
				entityMain.StopGoto();
				TurntoCurrentOponent();
				if(previousState != ENEMY_STATE_ATTACKING || state != ENEMY_STATE_HIT){
					tempHitImpacts = false;
					attackTimeCurrent = 0;
					
					// maxAttackers 0 lifts the cap, and && binds before ||. With a cap of 2 and 2
					// enemies already counted on the opponent, a repeat from ATTACKING passes (2
					// <= 2, since this enemy is one of them), while a new attacker fails (2 < 2)
					// and goes to NextAttackingState instead.
					if(maxAttackers == 0 || (state == newState && CurrentOponentEnemies() <= maxAttackers || state != newState && CurrentOponentEnemies() < maxAttackers)){
						// A slot is taken on a first entry, or on a repeat whose opponent changed
						// after the old slot was released; a repeat against the same opponent
						// keeps its slot and its repeat count.
						if(state != ENEMY_STATE_ATTACKING || state == newState && attackedOponent !=currentOponent){
							if(state == newState)
								DecrementEnemiesHitting(attackedOponent);
							
							attackTimeCurrent = 0;
							
							CurrentOponentIncrementEnemiesHitting();
							attackedOponent = currentOponent;
							
							attackRepeatTimesCurrent = 0;
							attackRepeatTimesNext = Random.Range(attackRepeatTimesMin, attackRepeatTimesMax);
							
						}				
						
						// A new random animation and its sound are chosen on every entry, repeats
						// included.
						currentHitAnimIndex = Random.Range(0, attackAnims.Length);
				
						currentAnimHit = attackAnims[currentHitAnimIndex];
						
						PlayAnim(currentAnimHit);
						
						entityMain.PlaySoundAtObject(gameObject, attackSounds.SetAndGetNewSound());
						
					}
					else{
						SetState(NextAttackingState());
						return;
					}
				}else{
					PlayAnim(currentAnimHit);
					entityMain.SetAnimTime(attackTimeCurrent);
				}
				break;


			// On a re-entry from this same state the elapsed idle time is kept but a new end is
			// drawn, so the wait can shrink or grow.
			case ENEMY_STATE_ATTACKING_IDLE: //Estar quieto (mover cabeza quizas). Se queda quieto y observando al player
				
				if(entityMain.GetCurrentAnim() != idleAnim){
					PlayAnim(idleAnim);
					entityMain.SetAnimTime(Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				
				TurntoCurrentOponent();
				
				if(previousState != ENEMY_STATE_ATTACKING_IDLE)
					idleTimeCurrent = 0;
					
				idleTimeNext = Random.Range(idleTimeMin, idleTimeMax);
				
				break;

			// The wander timer follows the same rule as the idle timer in ATTACKING_IDLE.
			case ENEMY_STATE_ATTACKING_WANDERING: //Realizar una caminata buscando cierta abertura para ir a ese lado
				
				if(entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim(moveAnim);
				
				SearchFor(GetWanderAngle());
				
				if(previousState != ENEMY_STATE_ATTACKING_WANDERING)
					wanderTimeCurrent = 0;
					
				wanderTimeNext = Random.Range(wanderTimeMin, wanderTimeMax);
				
				break;
			
			// The dance lasts just over one second of LateUpdate time before a new decision.
			case ENEMY_STATE_DANCING:
				dancingTime = 0;
				entityMain.StopGoto();
				if(entityMain.GetCurrentAnim() != "Dance")
					PlayAnim("Dance");
				break;
			
			case ENEMY_STATE_KNOCKBACK:
				entityMain.StopGoto();
				break;
			
			// Random.Range(0, 2) returns 0 or 1, so each hit animation plays half the time; the
			// 0.2 s pause counts down only once LateUpdateCommon has switched to Idle.
			case ENEMY_STATE_HIT:
				entityMain.StopGoto();
				entityMain.PlayAnim(Random.Range(0, 2) == 1 ? "Hit_B" : "Hit_A", true);
				afterHitDelayCurrent = 0.2f;
				
				break;
			
			// A boss ended.
			case ENEMY_STATE_BOSS_ENDING:
				// Keeps the victory sound's source so LateUpdate can wait for it to stop before
				// calling BossEnd.
				DumbCamera.Get().ZoomIn(true);
				PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_DANCE);
				AudioManager.Get().FadeOffMusic(2.0f, 0.0f, false);
				bossKilledSource = AudioManager.Get().playSound3D(PlayerController.getPlayer(), bossKilledSound);
				break;
				
		}
		
		particlesMove.emit = false;
		
		// Leaving HIT keeps the pre-hit state here for CalculateNextActionAfterHit and for the
		// resume check in ATTACKING.
		if(state != ENEMY_STATE_HIT)
			previousState = state;
		
		// Any move out of ATTACKING releases this enemy's slot on the attacked target; this runs
		// after the switch, so the ATTACKING case still sees the old state when it compares state with
		// newState.
		if(state == ENEMY_STATE_ATTACKING && newState != state)
		{
			DecrementEnemiesHitting(attackedOponent);
			attackedOponent = null;
		}
		
		state = newState;
		
	}
	
	/// <summary>
	/// Inside the attack area, ATTACKING wins when more than attackFrequency seconds have passed
	/// and the opponent can be attacked (decoy active or player visible); otherwise the idle and
	/// wander rolls decide. With repetition limits and counters all at 0, the fallback picks
	/// ATTACKING_WANDERING because 0 &gt;= 0.
	/// </summary>
	public virtual int NextAttackingState(){		
		if(entityMain.PlayerIsInAttackArea()){
			
			if((attackTimeCurrent > attackFrequency) && (PlayerController.GetPlayerRef().IsDecoyActive() || !((PlayerController)currentOponent.GetComponent(typeof(PlayerController))).invisible))
				return ENEMY_STATE_ATTACKING;
			
			else if( (attackingIdleRepetitions == 0 || attackingIdleCurrentRepetitions < attackingIdleRepetitions) && Random.Range(0, 100) < closeIdleChances)
				return ENEMY_STATE_ATTACKING_IDLE;
			
			else if((attackingWanderingRepetitions == 0 || attackingWanderingCurrentRepetitions < attackingWanderingRepetitions) && Random.Range(0, 100) < closeWanderChancesIfNotIdle)
				return ENEMY_STATE_ATTACKING_WANDERING;
			else
				return (attackingIdleCurrentRepetitions >= attackingIdleRepetitions ? ENEMY_STATE_ATTACKING_WANDERING : ENEMY_STATE_ATTACKING_IDLE);
		}else{
			CalculateNextAction(false);
			// Returns the state CalculateNextAction just set, so that passing it to SetState keeps it.
			return state;
		}
		
	}
	
	/// <summary>
	/// Re-enters the current state to re-run its entry actions, which is how an attack repeats.
	/// </summary>
	public virtual void ResetState(){
		SetState(state);
	}
	
	public virtual int GetState(){
		return state;
	}
	
	/// <summary>
	/// An active decoy takes priority; otherwise a different closest good guy replaces the
	/// opponent, and a null result keeps the old one.
	/// </summary>
	public virtual void UpdateCurrentOponent(){
		GameObject reference = entityMain.GetClosestGoodGuy();
		
		if(PlayerController.GetPlayerRef().IsDecoyActive())
			SetCurrentOponent(PlayerController.GetPlayerRef().GetDecoy());
		else
		{
			if(reference == null)
				return;
			// Companions (Symeria) are never chosen as opponents.
			if((Symeria)reference.GetComponent(typeof(Symeria)) == null && reference != currentOponent)
				SetCurrentOponent(reference);
		}
	}
	
	public virtual void SetCurrentOponent(GameObject newOponent){
		currentOponent = newOponent;
	}
	
	public virtual void ResetCurrentOponent(){
		SetCurrentOponent(null);
	}
	
	//Evento ejecutado despues de calcular el siguiente movimiento
	public virtual void LateUpdate(){		
		// A set animationMachineHasControl pauses everything, even the attack and idle-sound
		// timers. After that, BOSS_ENDING blocks all other handling, LateUpdateCommon may claim
		// the frame, and each remaining branch advances its state's timer and calls a decision
		// method when the timer expires.
		if (entityMain.animationMachineHasControl)
			return;
		
		IncrementAttackAndDropIdleSoundTimes();
		
		if(state == ENEMY_STATE_BOSS_ENDING){
			if(!bossEnded){
				// A missing source ends the wait at once as well.
				if(bossKilledSource == null || !bossKilledSource.isPlaying){
					PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_IDLE);
					PlayerController.GetPlayerRef().directCompanion.SetState(CompanionState.FOLLOW_PLAYER);
					BossEnd();
				}
			}
			return;
		}
		if(LateUpdateCommon()) return;
				
		// isMoving is sampled once per frame; moving last frame and stopped now leads from the
		// wander and chase states to FAR_WANDER_BACK.
		bool tempWasMoving = isMoving;
		isMoving = entityMain.IsMoving();
		
		if(state == ENEMY_STATE_FAR_IDLE){ 
			idleTimeCurrent += Time.deltaTime;
			if(idleTimeCurrent >= idleTimeNext)
				CalculateNextActionFromDistance();
		}else if(state == ENEMY_STATE_IDLE){ 
			idleTimeCurrent += Time.deltaTime;
			UpdateCurrentOponent();
			
			if(idleTimeCurrent >= idleTimeNext){
				//HACK: Controls that the player is on attack area from idle state
				if(entityMain.PlayerIsInAttackArea())
					SetState(NextAttackingState());
				else
					CalculateNextActionFromDistance();
			}
			
		}else if(state == ENEMY_STATE_FAR_WANDER_BACK){ 
			wanderBackTimeCurrent += Time.deltaTime;
			if(wanderBackTimeCurrent >= wanderBackTimeNext){
				CalculateNextActionFromDistance();
			}
		}else if(state == ENEMY_STATE_FAR_WANDER || state == ENEMY_STATE_CLOSE_WANDER){ 
			wanderTimeCurrent += Time.deltaTime;
			if(wanderTimeCurrent >= wanderTimeNext)
				CalculateNextActionFromDistance();
			else if(tempWasMoving && !isMoving)
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
		}else if(state == ENEMY_STATE_CHASING){ 
			// Leaving the chase area or timing out comes before attacking. With timeToUpdateTurn
			// 0.75, GotoCurrentOponent runs every frame and the body re-faces the opponent about
			// every 0.75 s, because Turnto zeroes the timer.
			chasingTimeCurrent += Time.deltaTime;
			if(entityMain.PlayerIsInBackToWanderArea() || chasingTimeCurrent > chasingTimeNext)
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
			else if(entityMain.PlayerIsInAttackArea())
				SetState(NextAttackingState());
			else if(tempWasMoving && !isMoving)
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
			else{
				timeToUpdateTurnCurr += Time.deltaTime;
				if(timeToUpdateTurnCurr >= timeToUpdateTurn){
					GotoCurrentOponent();
					TurntoCurrentOponent();
				}else
					GotoCurrentOponent();
			}
		}else if(state == ENEMY_STATE_ATTACKING){ 
			// Both attacking repetition counters restart at 0 on every frame spent in ATTACKING.
			attackingWanderingCurrentRepetitions = 0;
			attackingIdleCurrentRepetitions = 0;
			// Fires Attack once per animation play, on the first frame whose animation time passes
			// the damage time of the chosen animation.
			if(!(tempHitImpacts is bool && (bool)tempHitImpacts) && entityMain.GetCurrentAnimTime() > hitAnimationsTimeToDamage[currentHitAnimIndex]){
				Attack();
				tempHitImpacts = true;
			}
			
			// When the animation ends the attack timer restarts at 0, so ATTACKING is not picked
			// again by NextAttackingState until attackFrequency seconds pass.
			if(!entityMain.CurrentAnimIsPlaying()){
				UpdateCurrentOponent();
				
				attackTimeCurrent = 0;
				
				if(CurrentOponentIsCheckable()){
					attackRepeatTimesCurrent += 1;
					
					if(attackRepeatTimesCurrent >= attackRepeatTimesNext)
						SetState(NextAttackingState());
					else
						ResetState();
				}
			}
		}else if(state == ENEMY_STATE_ATTACKING_IDLE){ 
			idleTimeCurrent += Time.deltaTime;
			UpdateCurrentOponent();
			if(idleTimeCurrent >= idleTimeNext)
				CalculateNextActionFromDistance();
				
		}else if(state == ENEMY_STATE_ATTACKING_WANDERING){ 
			wanderTimeCurrent += Time.deltaTime;
			if(wanderTimeCurrent >= wanderTimeNext)
				CalculateNextActionFromDistance();
			else if(tempWasMoving && !isMoving)
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
				
		}else if(state == ENEMY_STATE_WANDERING){ 
			wanderTimeCurrent += Time.deltaTime;
			if(wanderTimeCurrent >= wanderTimeNext)
				CalculateNextActionFromDistance();
			else if(tempWasMoving && !isMoving)
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
			
		}else if(state == ENEMY_STATE_DANCING){ 
			// Turnto takes radians, so the random turn faces somewhere from 0 to PI, that is 0 to
			// 180 degrees.
			timeToUpdateTurnCurr += Time.deltaTime;
			dancingTime += Time.deltaTime;
			if(dancingTime > 1){
				timeToUpdateTurnCurr = 0;
				CalculateNextActionFromDistance();
			}else if(timeToUpdateTurnCurr > 4){
				Turnto(Random.Range(0.0f, Mathf.PI));
				timeToUpdateTurnCurr = 0;
			}
			
		}else if(state == ENEMY_STATE_KNOCKBACK){ 
			// Each frame covers deltaTime*3 of the remaining distance; at 60 fps that is about 5%
			// per frame, so the slide slows near the target.
			Vector3 oldPos = transform.position;
            transform.position = Vector3.Lerp(transform.position,new Vector3 (knockBackX,transform.position.y,knockBackZ),Time.deltaTime*3);
            Collider[] hitColliders = Physics.OverlapSphere(new Vector3(transform.position.x,
                                                            transform.position.y+1,transform.position.z),((CharacterController)GetComponent(typeof(CharacterController))).radius);
            RaycastHit raycastHit;
        
			// The step is undone and the knockback ends when the sphere around the body (raised 1
			// unit, controller radius) touches more than one collider, or when no Terrain-layer
			// ground lies within 10 units below a point 0.5 above the position.
			if(hitColliders.Length > 1 || !Physics.Raycast(transform.position + new Vector3 (0,.5f,0) , -Vector3.up, out raycastHit, 10, (1 << LayerMask.NameToLayer("Terrain"))))
            {
                transform.position = oldPos;
                CalculateNextActionAfterKnockback();
            }
            // Otherwise the knockback ends once x and z are both within 0.03 of the target.
            if(transform.position.x < knockBackX + 0.03f && transform.position.x > knockBackX - 0.03f && transform.position.z < knockBackZ + 0.03f && transform.position.z > knockBackZ - 0.03f)
            {
                CalculateNextActionAfterKnockback();
            }
			
		}else
			print("WARNING!!! Updating an unknow state (" + state + ")");
		
		
	}
	
	//Management common of state of enemy movement
	public virtual bool LateUpdateCommon(){		
		
		// Returns true when it has handled the frame, and LateUpdate then skips its own branches.
		// It covers START, death, shocks, hits and waiting, a lost opponent, idle sounds, and a
		// FAR state whose opponent enters the attack area. A first START call finishes setup; a
		// later return to START goes straight to WAITING.
		if(state == ENEMY_STATE_START){
			if(!started)
				StartInUpdate();
			else
				SetState(ENEMY_STATE_WAITING);
			
			return true;
		}
		bool forIgnore = false;
		switch(state){
			case ENEMY_STATE_DIE:
				deadTimer += Time.deltaTime;
				
				// Rewards drop after dropDeathEffectTime seconds or as soon as the death animation
				// stops, whichever comes first; if the move to DEATH happens in the same frame,
				// the rewards come first.
				if(!deathActionedFlag)
					if(deadTimer >= dropDeathEffectTime || (!entityMain.CurrentAnimIsPlaying() && deadTimer >= 0)){
				
						// A large negative value keeps both the time check and the ">= 0" check
						// from firing again, so experience and treasure are granted once even
						// without deathActionedFlag.
						deadTimer = -99999;
						
						if(giveExp){
							// Experience equals max health truncated to an int; 37.9 gives 37.
							int experienceGiven = (int)(components.GetMaxHealth() * 1.0f);
							PlayerController.GetPlayerEntity().AddExperience(experienceGiven);
						}
						
						Tutorial.Get().ShowGold();
						
						GlobalEffectManager.Get().DropDeathExplosionEffect(transform.position,deathExplosionType);
						
						EntityManager.getManager().DropTreasure(entityMain);
						deathActionedFlag = true;
					}
				
				if(!entityMain.CurrentAnimIsPlaying())
					SetState(ENEMY_STATE_DEATH);
				
				
				forIgnore = true;
				
				break;
				
			case ENEMY_STATE_DEATH:
				forIgnore = true;
				break;
			
		}
		
		if(forIgnore){
			return true;
		}
		
		// Death is checked before components.Update runs.
		if(components.IsDead()){
			SetState(ENEMY_STATE_DIE);
		}else{

            components.Update();
			
			ShockOn currentShock = components.GetCurrentShock();
			// Only a change of shock acts: ending a shock triggers a new decision and starting one
			// stops the move particles. Any shock other than SPEED_CHANGE then freezes the state
			// logic for as long as it lasts.
			if(prevShock != currentShock){
				if(currentShock == ShockOn.NONE)
					CalculateNextActionFromDistance();
				else
					particlesMove.emit = false;
				
				prevShock = currentShock;
			}
			if(prevShock != ShockOn.NONE && prevShock != ShockOn.SPEED_CHANGE)
				return true;
			
			if(state == ENEMY_STATE_DANCING){
				return false;
			}else if(state == ENEMY_STATE_HIT){
				// The hit animation hands over to Idle, and the countdown runs only while Idle
				// plays, so the 0.2 s pause starts after the hit animation, not at the hit.
				if(entityMain.GetCurrentAnim().Contains("Hit") && !entityMain.CurrentAnimIsPlaying())
					PlayAnim("Idle");
				
				if(entityMain.GetCurrentAnim() == "Idle"){
					afterHitDelayCurrent -= Time.deltaTime;
					if(afterHitDelayCurrent <= 0){
						CalculateNextActionAfterHit();
					}
				}
				
				return true;
			}else if(state == ENEMY_STATE_WAITING){
				UpdateCurrentOponent();
				if(CurrentOponentIsCheckable() && entityMain.TriggerAreaIsOff()){
					CalculateNextActionFromDistance();
				}
				return true;
			}else{
				// An opponent that cannot be checked is looked up once more; if there is still
				// none, the enemy returns to WAITING.
				if(!CurrentOponentIsCheckable()){
					UpdateCurrentOponent();
					if(!CurrentOponentIsCheckable()){
						SetState(ENEMY_STATE_WAITING);
						return true;
					}
				}
				
				
				// Idle sounds play only in states that reach this point; WAITING, HIT and the
				// other early returns skip it.
				if(timeToDropIdleSoundCurrent >= timeToDropIdleSoundEnd){
					entityMain.PlaySoundAtObject(gameObject, idleSounds.SetAndGetNewSound());
					
					timeToDropIdleSoundCurrent = 0;
					timeToDropIdleSoundEnd = Random.Range(timeToDropIdleSoundMin, timeToDropIdleSoundMax);
				}
				
				// A FAR state (SEARCH, IDLE or WANDER) gives way at once when the opponent enters
				// the attack area.
				if(state >= ENEMY_STATE_FAR_REF_FIRST && state <= ENEMY_STATE_FAR_REF_LAST && entityMain.PlayerIsInAttackArea()){
					CalculateNextAction(true);
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Runs each LateUpdate before any state logic, including during death and BOSS_ENDING.
	/// </summary>
	public virtual void IncrementAttackAndDropIdleSoundTimes(){
		attackTimeCurrent += Time.deltaTime;
		timeToDropIdleSoundCurrent += Time.deltaTime;
	}
	
	/// <summary>
	/// Returns to the pre-hit state kept in previousState, or to IDLE if the player is dead; a dead
	/// enemy is left to LateUpdateCommon, which moves it to DIE.
	/// </summary>
	public virtual void CalculateNextActionAfterHit(){
		if(!components.IsDead())
		{
			if(!PlayerController.GetPlayerRef().components.IsDead())
				SetState(previousState);
			else
				SetState(ENEMY_STATE_IDLE);
		}
	}
	
	/// <summary>
	/// Resumes by chasing, whatever state the enemy was in before the knockback.
	/// </summary>
	public virtual void CalculateNextActionAfterKnockback(){
		if(!components.IsDead())
		{
			if(!PlayerController.GetPlayerRef().components.IsDead())
			{
				SetState(ENEMY_STATE_CHASING);
			}
			else
				SetState(ENEMY_STATE_IDLE);
		}
	}
	
	public virtual void CalculateNextActionFromDistance(){
		CalculateNextAction(entityMain.PlayerIsInAttackArea());
	}
	
	/// <summary>
	/// With no checkable opponent the result is FAR_IDLE; when far, the chase area check wins over
	/// the idle and wander rolls; when close, NextAttackingState picks.
	/// </summary>
	public virtual void CalculateNextAction(bool fromClose){
		
		if(!CurrentOponentIsCheckable())
			SetState(ENEMY_STATE_FAR_IDLE);
		else if(!fromClose){
			
			if(entityMain.PlayerIsInChaseArea())
				SetState(ENEMY_STATE_CHASING);
			else if(Random.Range(0, 100) < farIdleChances) //Ojear a fauna (esperar)
				SetState(ENEMY_STATE_FAR_IDLE);
			else if(Random.Range(0, 100) < farWanderChancesIfNotIdle) //Vagar (caminar)
				SetState(ENEMY_STATE_FAR_WANDER);
			else
				SetState(ENEMY_STATE_FAR_IDLE);
				
				
		}else
			SetState(NextAttackingState());
	}
	
	public virtual void SetAngleLooking(float angle){
		angleLooking = angle;
		// Radians to degrees; PI/2 gives 90.
		angleLookingWT = angleLooking * 180 / Mathf.PI;
	}
	
	public virtual void SetAngleLookingWT(float angleWT){
		angleLookingWT = angleWT;
		angleLooking = angleLookingWT * Mathf.PI / 180;
	}
	
	/// <summary>
	/// Atan2 of the x offset over the z offset gives a yaw in radians from +Z toward +X, in -PI to
	/// PI; a target straight along +X gives PI/2.
	/// </summary>
	public virtual float GetAngleFromTarget(float targetPosX, float targetPosZ){
		return Mathf.Atan2(targetPosX - transform.position.x, targetPosZ - transform.position.z);
	}
	
	public virtual float GetAngleFromCurrentOponent(){
		return GetAngleFromTarget(currentOponent.transform.position.x, currentOponent.transform.position.z);
	}
	
	public virtual float GetAngleWTFromCurrentOponent(){
		return GetAngleFromCurrentOponent() * 180 / Mathf.PI;
	}	
	
	/// <summary>
	/// Picks a random angle in degrees inside an arc of wanderArcSizeTarget centred on the
	/// opponent's direction, then returns radians. With the opponent at 170 degrees and an arc of
	/// 180, the pick lies from 80 to 260, and 230 wraps to -130.
	/// </summary>
	public virtual float GetWanderAngle(){
		float wanderAngleWT = GetAngleWTFromCurrentOponent() - wanderArcSizeTarget * 0.5f + Random.Range(0, wanderArcSizeTarget);
		wanderAngleWT = GetAngleInRanges(wanderAngleWT);
		return wanderAngleWT  * Mathf.PI / 180;
	}
	
	/// <summary>
	/// The same pick turned by 180 degrees and wrapped again: a pick of 30 becomes 210, which wraps
	/// to -150 and points away from the opponent.
	/// </summary>
	public virtual float GetWanderAngleBack(){
		float wanderAngleWT = GetAngleWTFromCurrentOponent() - wanderArcSizeTarget * 0.5f + Random.Range(0, wanderArcSizeTarget);
		wanderAngleWT = GetAngleInRanges(wanderAngleWT);
		wanderAngleWT = GetAngleInRanges(wanderAngleWT + 180);
		return wanderAngleWT  * Mathf.PI / 180;
	}
	
	/// <summary>
	/// Wraps by a single 360 step, so inputs must lie from -540 to 540 to land in -180 to 180.
	/// </summary>
	public virtual float GetAngleInRanges(float newAngle){
		if(newAngle < -180)
			newAngle += 360;
		else if(newAngle > 180)
			newAngle -= 360;
		
		return newAngle;
	}
	
	public virtual float GetAngleLooking(){
		return angleLooking;
	}
	
	/// <summary>
	/// Turnto stores the angle in angleLooking before Goto reads it, so the walk follows the new
	/// facing.
	/// </summary>
	public virtual void SearchFor(float angle){
		Turnto(angle);
		Goto(angleLooking);
	}
	
	public virtual void SearchForCurrentOponent(){
		SearchFor(GetAngleFromCurrentOponent());
	}
	
	public virtual void TurntoCurrentOponent(){
		Turnto(GetAngleFromCurrentOponent());
	}
	
	/// <summary>
	/// Callers pass radians, while the entity is turned in degrees; the re-aim timer restarts here.
	/// </summary>
	public virtual void Turnto(float angle){
		timeToUpdateTurnCurr = 0;
		
		SetAngleLooking(angle);
		entityMain.Turn(angleLookingWT, false);
	}
	
	/// <summary>
	/// A stuck entity switches to WANDERING instead of pressing on toward the opponent.
	/// </summary>
	public virtual void GotoCurrentOponent(){
		if(entityMain.IsStucking())
			SetState(ENEMY_STATE_WANDERING);
		else
			GotoFromTarget(currentOponent.transform.position.x, currentOponent.transform.position.z);
	}
	
	/// <summary>
	/// Requires being within half a unit on both x and z, with the Vector2's y holding the world z;
	/// an enemy at (1, 0, 2) and pos (1.4, 2.3) gives true.
	/// </summary>
	public virtual bool HasReached(Vector2 pos){
		bool res = Mathf.Abs(transform.position.x - pos.x) < 0.5f;
		if(res)
			res = Mathf.Abs(transform.position.z - pos.y) < 0.5f;
			
		return res;
	}
	
	public virtual void GotoFromTarget(float targetPosX, float targetPosZ){
		Goto(Mathf.Atan2(targetPosX - transform.position.x, targetPosZ - transform.position.z));
	}
	
	public virtual void Goto(float angle){
		entityMain.GotoAngle(angle);
	}
	
	/// <summary>
	/// Builds the weapon's effect for one hit: rotation and facing from this enemy, targets set
	/// from these components, a direction from the effect's start point on this character to the
	/// opponent's static centre (or to the decoy's position raised 0.5), extra damage from the main
	/// attribute, owner and critical chance. Without an effect nothing is sent and attacksDone
	/// stays the same.
	/// </summary>
	public virtual void Attack(){
		Effect theEffect = components.inventory.weapon.effect;
		
		if(theEffect == null)
			return;
			
		theEffect.SetCurrentRotation(character.rotation);
		theEffect.SetCurrentAngle(angleLookingWT);
		theEffect.SetTargetsOnlyFromCharacter(components);
		
		if(PlayerController.GetPlayerRef().IsDecoyActive())
			theEffect.SetCurrentDirection(entityMain.GetCharacterReference(theEffect.collidedStartLocation).position, currentOponent.transform.position + new Vector3(0, 0.5f, 0));
		else
			theEffect.SetCurrentDirection(entityMain.GetCharacterReference(theEffect.collidedStartLocation).position, ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetCharacterReference(CharacterRefference.STATIC_CENTER).position);
		
		theEffect.SetAdditionalBaseDamage((int)(components.GetMainAttributeDamageFromWeapon(components.inventory.weapon)));
		theEffect.SetOwner(this.gameObject);
		theEffect.SetCriticalChances(chancesToDoCriticalDamage);
		
		entityMain.SendEffect(theEffect, (knockBackFactor > 0));
		
		attacksDone += 1;
	}
	
	/// <summary>
	/// Builds one AuraState per aura type that EntityMain reports, indexed by the AuraType value;
	/// it leaves the list unset when EntityMain or its types are missing.
	/// </summary>
	private void CreateAurasTypes(){
		
		if(entityMain == null)
			return;
		
		if(entityMain.GetAurasTypes() == null)
			return;
				
		aurasStates = new UnityScript.Lang.Array(new UnityScript.Lang.Array[entityMain.GetAurasTypes().Length]);
		
		for(int a=0; a<aurasStates.length; a++)
		{
			aurasStates[a] = new AuraState();
			(aurasStates[a] as AuraState).Initialize();
		}
	}
	
	private void CheckAndCreateAuraStates(){
		if(aurasStates == null || aurasStates.length <= 0)
			CreateAurasTypes();
	}
	
	/// <summary>
	/// Aura states are reference counted: two adds of the same type give timesOn 2 and a single
	/// aura; the first decrease keeps it and the second destroys it.
	/// </summary>
	public virtual void AddAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
		(aurasStates[(int)auraType] as AuraState).timesOn += 1;
		RecalculateAuraState(auraType);
	}
	
	public virtual void DecreaseAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
		(aurasStates[(int)auraType] as AuraState).timesOn -= 1;
		RecalculateAuraState(auraType);
	}
	
	/// <summary>
	/// Creates the aura only when none exists and destroys it only when one does, so repeated calls
	/// do not stack auras.
	/// </summary>
	public virtual void RecalculateAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
		
		if((aurasStates[(int)auraType] as AuraState).timesOn > 0){
			if((aurasStates[(int)auraType] as AuraState).aura == null)
				(aurasStates[(int)auraType] as AuraState).aura = entityMain.CreateAura(auraType);
		}else{
			if((aurasStates[(int)auraType] as AuraState).aura != null){
				entityMain.DestroyAura((aurasStates[(int)auraType] as AuraState).aura);
				(aurasStates[(int)auraType] as AuraState).aura = null;
			}
		}
	}
	
	/// <summary>
	/// False with no opponent, true while a decoy is active, and otherwise the opponent
	/// EntityMain's IsAGoodGuyCheckable decides.
	/// </summary>
	public virtual bool CurrentOponentIsCheckable(){
		return currentOponent != null ?  !PlayerController.GetPlayerRef().IsDecoyActive() ? ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).IsAGoodGuyCheckable() : true : false;
	}
	
	/// <summary>
	/// Counts enemies of this one's type, subtype and sub-subtype already hitting the opponent; it
	/// is 0 with no opponent or while a decoy is active.
	/// </summary>
	public virtual int CurrentOponentEnemies(){
		return currentOponent != null ? !PlayerController.GetPlayerRef().IsDecoyActive() ? ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).GetEnemiesHittingCount(entityMain.entityType, entityMain.entitySubType, entityMain.entitySubSubType) : 0 : 0;
	}
	
	/// <summary>
	/// Both this and DecrementEnemiesHitting skip the count while a decoy is active, matching
	/// CurrentOponentEnemies.
	/// </summary>
	public virtual void CurrentOponentIncrementEnemiesHitting(){
		if(currentOponent != null && !PlayerController.GetPlayerRef().IsDecoyActive())
			((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).AddEnemyHitting(entityMain.entityType, entityMain.entitySubType, entityMain.entitySubSubType);
	}
	
	public virtual void DecrementEnemiesHitting(GameObject oponent){
		if(oponent != null && !PlayerController.GetPlayerRef().IsDecoyActive())
			((EntityMain)oponent.GetComponent(typeof(EntityMain))).RemoveEnemyHitting(entityMain.entityType, entityMain.entitySubType, entityMain.entitySubSubType);
	}
	
	public virtual void PlayAnim(string anim){
		entityMain.PlayAnim(anim, false);
	}
	
	
	/// <summary>
	/// Sets a target point along direction's x and z, scaled by the player's knockback factor, or
	/// by the companion's when the player is not Finn; direction (1, 0, 0) with factor 2 puts the
	/// target 2 units along +x, and LateUpdate then slides the enemy toward it.
	/// </summary>
	public virtual void KnockBack(Vector3 direction)
	{   
		float knockDir =  !PlayerController.GetPlayerRef().IsFinn() ? PlayerController.GetPlayerRef().directCompanion.knockBackFactor : PlayerController.GetPlayerRef().knockBackFactor;
        knockBackX = transform.position.x+direction.x*knockDir;
        knockBackZ = transform.position.z+direction.z*knockDir;
        SetState(ENEMY_STATE_KNOCKBACK);//enemy knockback state
    }

	/// <summary>
	/// The player's mask scroll is deactivated even when the animation machine has control; only
	/// the companion cheer and the hit reaction are skipped then.
	/// </summary>
	public virtual void ReceiveHit(){
		if(PlayerController.GetPlayerRef().HasMaskOn())
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		
		if(entityMain.animationMachineHasControl)
			return;
		
		PlayerController.GetPlayerRef().directCompanion.SetState(CompanionState.CHEER);
		SetState(ENEMY_STATE_HIT);//enemy TAKING HIT state
	}
	
	/// <summary>
	/// A negative amount lowers HP; LateUpdateCommon later sees IsDead and moves the enemy to DIE.
	/// </summary>
	public virtual void DoDamage(float damage){
		components.AddOrSustractHP(-damage);
	}
	
	public virtual void SetRespawnable(){
		canRespawn = true;
	}
	
	public virtual bool CanBeHit(){
		return canBeHit;
	}
	
	public virtual bool MustShowHealth(){
		return mustShowHealth;
	}
	
	public virtual void SetGiveExp(bool give){
		giveExp = give;
	}
	
	/// <summary>
	/// Called from LateUpdate once the boss victory sound ends.
	/// </summary>
	public virtual void BossEnd(){
		bossEnded = true;
		DumbCamera.Get().ZoomIn(false);
		// DropMoney runs as the dialog callback, or at once when the boss has no kill dialog.
		if(bossDialogOnKill.Length > 0)
			GUIRefresh.Get().ShowDialog(bossDialogOnKill, new CallableAction(DropMoney));
		else
			DropMoney();
	}
	
	/// <summary>
	/// Restores player action, shows a puff on the spine bone for 1 s, grants the death rewards and
	/// sets the same flags as the DIE handling, drops the boss page half a unit above the enemy,
	/// plays the defeat voice for the current character, and starts FinalBoss when alsoIsFinalBoss
	/// is set. The bone path must exist under the CharacterAnimator's animator.
	/// </summary>
	public virtual void DropMoney(){
		
		PlayerController.GetPlayerRef().EnableAction(true);
		
		Transform jkBody = ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2");
		GameObject puf = GlobalEffectManager.Get().AttachCommonEffect2(CommonEffectsEnum.GARDEN_WITCH_DEATH, new Vector3(0.0f, 0.0f, -0.5f), Quaternion.EulerAngles(0, 0, 0), jkBody);
		Object.Destroy(puf, 1.0f);
		// Blocks the time-based reward check in DIE.
		deadTimer = -99999;
		
		if(giveExp){
			int experienceGiven = (int)(components.GetMaxHealth() * 1.0f);
			PlayerController.GetPlayerEntity().AddExperience(experienceGiven);
		}
		Tutorial.Get().ShowGold();
		GlobalEffectManager.Get().DropDeathExplosionEffect(transform.position,deathExplosionType);
		EntityManager.getManager().DropTreasure(entityMain);
		deathActionedFlag = true;
		
		if(bossPageToDrop){
			GameObject newPage = (GameObject)GameObject.Instantiate(bossPageToDrop, transform.position, Quaternion.identity);
			float liftedY = newPage.transform.position.y + 0.5f;
			Vector3 pagePosition = newPage.transform.position;
			pagePosition.y = liftedY;
			newPage.transform.position = pagePosition;
			
		}
		
		if(isBoss)
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), !PlayerController.GetPlayerRef().IsFinn() ? Jake_bossOnDefeatVoice : Finn_bossOnDefeatVoice);
		
		if(alsoIsFinalBoss)
			StartCoroutine(FinalBoss());
		
	}
	
	/// <summary>
	/// Waits 4 s, opens portals at the player and the companion, disables actions and hides both
	/// models, then waits 2 s more and shows the story screen, whose callback QuitGame loads the
	/// Startup scene. This object is deactivated after the last yield, so that step does not cut
	/// the coroutine short.
	/// </summary>
	public virtual IEnumerator FinalBoss(){
		yield return new WaitForSeconds(4.0f);
		
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3(0, 0.8f, 0), PlayerController.GetPlayerRef().transform.position);
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3(0, 0.8f, 0), PlayerController.GetPlayerRef().directCompanion.transform.position);
		
		PlayerController.GetPlayerRef().EnableAction(false);
		
		((CharacterAnimator)PlayerController.GetPlayerRef().GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
		((CharacterAnimator)PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(CharacterAnimator))).animator.gameObject.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(2.0f);
		
		UStory.Get().Show(new CallableAction(QuitGame));
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void QuitGame(){
		Application.LoadLevel("Startup");
	}
	
	// Main
	public virtual void Main() {
	}
	
	// Wraps a parameterless method so it can be passed where a callable is expected.
	private class CallableAction : Boo.Lang.ICallable{
		private System.Action action;
		
		public CallableAction(System.Action action){
			this.action = action;
		}
		
		/// <summary>
		/// Ignores the arguments and returns null after running the wrapped method.
		/// </summary>
		public object Call(object[] args){
			action();
			return null;
		}
	}
	
}
