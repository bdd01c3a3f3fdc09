/*
 * Keeps the per-level lists of the player, companions, enemies, neutrals, items and containers in
 * a MonoBehaviour reachable through a static reference, and answers range, collision,
 * mouse-picking and lookup queries against those lists. Setup runs as a staged counter advanced
 * from Start and Update until the audio manager and player exist; until the last stage is reached,
 * Update does nothing else. Once ready, Update switches entities on or off by visibility each
 * frame, paces queued companion attribute increases and sets the cursor. An effect reaches its
 * targets through ReceiveEffect, which vets each candidate with CheckAndGetEffectOnEntity, keeps
 * the nearest ones with AddAndGetEntitiesToAffect and applies modifiers through
 * ApplyEffectToEntity or ApplyEffectToBreackableContainer. GotoPlace starts a level change, and
 * OnLevelWasLoaded completes it by rebuilding setup and the quest system.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
[RequireComponent(typeof(EntityMain))]
public class EntityManager : MonoBehaviour
{
	/// <summary>
	/// One candidate target of an effect: the GameObject, its category, its distance to the effect
	/// and the range value it was tested against. approved is set only after every check in
	/// CheckAndGetEffectOnEntity passes, and AddAndGetEntitiesToAffect ignores records that are not
	/// approved.
	/// </summary>
	[Serializable]
	public class EntityToApplyEffect
	{
		public GameObject entity;

		public EntityToApplyEffectType entityType;

		/// <summary>
		/// 3D distance from the effect's current position. It stays 0 for effects whose area is
		/// AREA_RANGE_ALL_ON_SCREEN, and a distance of 0 turns off cone falloff in
		/// ApplyEffectToEntity.
		/// </summary>
		public float distance;

		/// <summary>
		/// Result of SymeriaUtils.GetRangeQuad for the effect's area range plus the target's
		/// collision radius; ApplyEffectToEntity divides by it when scaling cone falloff.
		/// </summary>
		public float rangeQuad;

		public bool approved;

		/// <summary>
		/// Copies all five fields from copy; a null copy throws as soon as its fields are read.
		/// </summary>
		public EntityToApplyEffect(EntityToApplyEffect copy)
		{
			SetVariablesFromCopy(copy);
		}

		public EntityToApplyEffect(GameObject newEntity, EntityToApplyEffectType newEntityType, float newDistance, float newRangeQuad, bool newApproved)
		{
			SetVariables(newEntity, newEntityType, newDistance, newRangeQuad, newApproved);
		}

		public virtual void SetVariablesFromCopy(EntityToApplyEffect copy)
		{
			SetVariables(copy.entity, copy.entityType, copy.distance, copy.rangeQuad, copy.approved);
		}

		public virtual void SetVariables(GameObject newEntity, EntityToApplyEffectType newEntityType, float newDistance, float newRangeQuad, bool newApproved)
		{
			entity = newEntity;
			entityType = newEntityType;
			distance = newDistance;
			rangeQuad = newRangeQuad;
			approved = newApproved;
		}

		/// <summary>
		/// Returns a new copy of from, or null when from is null.
		/// </summary>
		public static EntityToApplyEffect SetOrCreate(EntityToApplyEffect from)
		{
			return SetOrCreate(from, null);
		}

		/// <summary>
		/// Creates a copy only when from is non-null and the slot value to is still null. In every
		/// other case from itself is returned and to is never written, so a filled slot ends up
		/// holding the same object as from rather than a copy. Example: SetOrCreate(A, null) gives
		/// a new object equal to A, SetOrCreate(A, B) gives A, and SetOrCreate(null, B) gives null.
		/// </summary>
		public static EntityToApplyEffect SetOrCreate(EntityToApplyEffect from, EntityToApplyEffect to)
		{
			return (!RuntimeServices.EqualityOperator(from, null) && RuntimeServices.EqualityOperator(to, null)) ? new EntityToApplyEffect(from) : from;
		}
	}

	/// <summary>
	/// Category recorded for each candidate so that ReceiveEffect can choose the follow-up after
	/// the modifiers are applied; Unknown is not assigned anywhere in this class.
	/// </summary>
	[Serializable]
	public enum EntityToApplyEffectType
	{
		Unknown = 0,
		Player = 1,
		Companion = 2,
		Enemy = 3,
		Container = 4
	}

	public GameObject entityAreaPrefab;

	/// <summary>
	/// Indexed by the integer value of a treasure entry's treasureType in DropTreasure, so the
	/// array order has to follow that enum.
	/// </summary>
	public GameObject[] treasurePrefabs;

	/// <summary>
	/// These manager objects are searched for their component on every call that uses them, so a
	/// missing component fails at that call rather than at startup.
	/// </summary>
	public GameObject collidingObjectsManager;

	public GameObject localicedEffectsManager;

	public GameObject feedbackManager;

	public GameObject globalEffectManager;

	public GameObject auraManager;

	/// <summary>
	/// Replaced in setup stage 1 by the GameObject of AudioManager.Get(), so the inspector value
	/// matters only before that stage.
	/// </summary>
	public GameObject audioManager;

	public int maxEnemiesAttacking;

	/// <summary>
	/// Seconds between two companions during a staged attribute increase; Update compares the
	/// accumulated delta time against it. The constructor sets it to 0.5.
	/// </summary>
	public float timeToLevelUpNextCompanion;

	/// <summary>
	/// When set, the player is moved to this object's position as setup completes, before the
	/// vertical lift by posYHardcodedOffWhenAppear is applied.
	/// </summary>
	public GameObject startLocation;

	/// <summary>
	/// When true, which is the constructor default, Update activates, parks or removes enemies each
	/// frame according to their visibility. When false, enemies are left as they are and
	/// enemiesRemaining stays at the full list length.
	/// </summary>
	public bool automaticDisabler;

	public GameObject itemHealthPotion;

	[NonSerialized]
	public static float gravity = 0.25f;

	/// <summary>
	/// Height added to the player's Y when setup completes, just before gravity is turned on; for
	/// example, a start location at Y 0 leaves the player at 1.125.
	/// </summary>
	[NonSerialized]
	public static float posYHardcodedOffWhenAppear = 1.125f;

	private GameObject player;

	/// <summary>
	/// Each list is a UnityScript Array of GameObjects and is null until the first Add call for its
	/// kind creates it.
	/// </summary>
	private Array companions;

	private Array enemies;

	private Array neutrals;

	private Array items;

	private Array containers;

	/// <summary>
	/// Set in the constructor, so getManager returns the most recently constructed instance.
	/// </summary>
	[NonSerialized]
	private static EntityManager manager;

	/// <summary>
	/// The entity last hit by CheckEntitiesMouseCollision. Update reads it to choose the cursor,
	/// and Initialize clears it.
	/// </summary>
	private GameObject selectedEntity;

	private int enemiesAttackingCurrent;

	/// <summary>
	/// Values passed to IncreaseCompanionAtts for every companion during a staged increase;
	/// StartIncreasingAllCompanionsAtts stores them.
	/// </summary>
	private int companionsNextIncrementLevel;

	private int companionsNextIncrementHealth;

	private int companionsNextIncrementMainAtt;

	/// <summary>
	/// State of a staged increase: the flag keeps Update pacing it, the index is the next companion
	/// to raise, and the time accumulates since the last raise.
	/// </summary>
	private bool incrementingCompanionsAtts;

	private int incrementingCompanionsAttsCurrentIndex;

	private float incrementingCompanionsAttsTime;

	private Camera cam;

	/// <summary>
	/// Count computed by Update: the enemy list length minus the dead enemies found in that pass,
	/// or 255 when there is no enemy list. KillEnemyResult reads it.
	/// </summary>
	private int enemiesRemaining;

	/// <summary>
	/// Passed with each timed stat package so that all packages from one application share an ID.
	/// It advances once for each ApplyEffectToEntity call that reaches its end, and setup stage 0
	/// resets it to 0.
	/// </summary>
	private int entityEffectAppliedID;

	/// <summary>
	/// Setup stage from 0 to 5: 0 resets the lists, 1 waits for the audio manager, 2 and 3 pass
	/// straight through, 4 waits for the player, and 5 means ready.
	/// </summary>
	private int hasBeenInitialized;

	[NonSerialized]
	public static object mouseLButtonDenied;

	[NonSerialized]
	public static object mouseRButtonDenied;

	/// <summary>
	/// Synthetic input flags. LateUpdate clears all three, so each one lasts until the end of the
	/// frame in which it was set.
	/// </summary>
	[NonSerialized]
	public static bool fakeLClick;

	[NonSerialized]
	public static bool fakeRClick;

	[NonSerialized]
	public static bool fakeShift;

	private EnemyBehaviour activeBoss;

	/// <summary>
	/// Sets the inspector defaults, claims the static manager slot and starts setup at stage 0.
	/// </summary>
	public EntityManager()
	{
		maxEnemiesAttacking = 10;
		timeToLevelUpNextCompanion = 0.5f;
		automaticDisabler = true;
		manager = this;
		hasBeenInitialized = 0;
	}

	public virtual void ReportBoss(EnemyBehaviour boss)
	{
		activeBoss = boss;
	}

	/// <summary>
	/// Unity's overloaded == treats a destroyed component or GameObject as null, so a boss that has
	/// been destroyed is reported as null rather than as a stale reference.
	/// </summary>
	public virtual EnemyBehaviour GetBoss()
	{
		return (!(activeBoss == null) ? (!(activeBoss.gameObject == null) ? activeBoss : null) : null);
	}

	/// <summary>
	/// Runs after every Update of the frame, so fake inputs set during the frame are visible to
	/// queries in that frame only.
	/// </summary>
	public virtual void LateUpdate()
	{
		fakeLClick = false;
		fakeRClick = false;
		fakeShift = false;
	}

	/// <summary>
	/// Stage 5 is reached only in the last branch of Initialize.
	/// </summary>
	public virtual bool isInitialized()
	{
		return hasBeenInitialized >= 5;
	}

	public static EntityManager getManager()
	{
		return manager;
	}

	/// <summary>
	/// If setup cannot finish here, Update keeps calling Initialize every frame until it does.
	/// </summary>
	public virtual void Start()
	{
		if (hasBeenInitialized < 5)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Runs after a new level loads. It discards every child of this object, restarts setup from
	/// stage 0, then resets the quest system and re-enables it, since GotoPlace disabled it.
	/// </summary>
	public virtual void OnLevelWasLoaded()
	{
		// Object.Destroy is deferred to the end of the frame, so the children can still be
		// enumerated while they are marked for destruction.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			Transform child = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
			UnityEngine.Object.Destroy(child.gameObject);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, child);
		}
		base.transform.eulerAngles = Vector3.zero;
		// Forcing stage 0 makes Initialize clear and rebuild the lists even though setup had
		// already finished for the previous level.
		hasBeenInitialized = 0;
		Initialize();
		QuestSystem qs = QuestSystem.getQuestSystem();
		if (qs != null)
		{
			// needResetQS is a one-shot flag. It is cleared, then the quest scripts are wiped and
			// the saved quest data is reloaded from the player, or from an empty array when the
			// player holds none.
			if (MapType.needResetQS)
			{
				MapType.needResetQS = false;
				qs.scripts.Clear();
				QuestSystem.setSaveQuestData(PlayerController.GetPlayerRef().questDatas != null ? PlayerController.GetPlayerRef().questDatas : new SaveQuestData[0]);
			}
			qs.resetLevel();
			qs.changeLevel();
			qs.enabled = true;
		}
	}

	/// <summary>
	/// Both calls are made only when the player exists and has a PlayerController.
	/// </summary>
	public virtual void OnLevelWasLoadedFadeFinished()
	{
		if (player != null)
		{
			PlayerController playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
			if (playerController != null)
			{
				playerController.TurnOffLoadingMap();
				Persistance.Get().LevelHasLoaded();
			}
		}
	}

	/// <summary>
	/// Gravity is turned off whenever the player exists, even when it has no PlayerController.
	/// </summary>
	public virtual void OnLevelFinish()
	{
		if (player != null)
		{
			PlayerController playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
			if (playerController != null)
			{
				playerController.LevelFinishes();
			}
			((EntityMain)player.GetComponent(typeof(EntityMain))).TurnOffGravity();
		}
	}

	/// <summary>
	/// Advances the setup stage as far as current conditions allow in a single call. A stage that
	/// waits on something leaves the counter unchanged, so a later call from Update can retry it.
	/// Example: with the audio manager present but no player, one call moves the stage from 0 to 4
	/// and stops there, and later calls retry only stage 4.
	/// </summary>
	public virtual void Initialize()
	{
		if (hasBeenInitialized == 0)
		{
			// Companions are rebuilt only if their list already exists; a null list stays null
			// here and is created later by AddCompanion.
			if (!RuntimeServices.EqualityOperator(companions, null))
			{
				companions.Clear();
				CompanionManager.ResetTheMissignCompnanionsThatNeverHaveBeenInitializedToTheArrayForEverAndEverAgainIfThePlayerNeedsToZalvonorDotCom();
				int length = CompanionManager.getCompanions().length;
				for (int i = 0; i < length; i++)
				{
					object companionEntry = CompanionManager.getCompanions()[i];
					if (!(companionEntry is Symeria))
					{
						companionEntry = RuntimeServices.Coerce(companionEntry, typeof(Symeria));
					}
					Symeria companion = (Symeria)companionEntry;
					// Only root-level companions, those with no parent transform, go into the
					// list, but the Symeria component is re-enabled on every entry either way.
					if (companion.transform.parent == null)
					{
						companions.Push(companion.gameObject);
					}
					((Symeria)companion.GetComponent(typeof(Symeria))).enabled = true;
				}
			}
			if (!RuntimeServices.EqualityOperator(enemies, null))
			{
				enemies.Clear();
			}
			if (!RuntimeServices.EqualityOperator(neutrals, null))
			{
				neutrals.Clear();
			}
			if (!RuntimeServices.EqualityOperator(items, null))
			{
				items.Clear();
			}
			if (!RuntimeServices.EqualityOperator(containers, null))
			{
				containers.Clear();
			}
			entityEffectAppliedID = 0;
			selectedEntity = null;
			hasBeenInitialized = 1;
		}
		// Stage 1 waits until an AudioManager exists, then uses its GameObject in place of the
		// inspector value.
		if (hasBeenInitialized == 1 && AudioManager.Get() != null)
		{
			audioManager = AudioManager.Get().gameObject;
			hasBeenInitialized = 2;
		}
		if (hasBeenInitialized == 2)
		{
			hasBeenInitialized = 3;
		}
		if (hasBeenInitialized == 3)
		{
			hasBeenInitialized = 4;
		}
		// Stage 4 waits for the player. The cached player reference is kept across calls and
		// fetched again only when it reads as null, which includes the case where Unity has
		// destroyed it.
		if (hasBeenInitialized == 4 && PlayerController.getPlayer() != null)
		{
			if (player == null)
			{
				player = PlayerController.getPlayer();
			}
			PlayerController playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
			// A pending respawn is handled on every stage-4 attempt, independently of the
			// isTiroStart check below.
			if (playerController.needToRespawn)
			{
				playerController.components.ReplenishLife();
				playerController.SetState(PlayerController.PLAYER_STATE_IDLE);
				playerController.needToRespawn = false;
			}
			// The rest of setup waits until PlayerController.isTiroStart() returns true; until
			// then the stage stays at 4.
			if (player != null && PlayerController.isTiroStart())
			{
				((EntityMain)player.GetComponent(typeof(EntityMain))).SetManager(this);
				// The player's dumb camera is enabled only when a WebAssetsManager exists and the
				// current scene is not the one named in this comparison.
				if (!(WebAssetsManager.Get() == null) && WebAssetsManager.Get().GetSceneName() != "VillageToonSelect")
				{
					((PlayerController)player.GetComponent(typeof(PlayerController))).GetDumbCamera().enabled = true;
				}
				if ((bool)startLocation)
				{
					// X and Y are taken from the start location and Z from the same position, so
					// the player ends up at the start location's full position.
					float startX = startLocation.transform.position.x;
					float startY = startLocation.transform.position.y;
					Vector3 position = startLocation.transform.position;
					Vector3 startPosition = new Vector3(startX, startY, position.z);
					player.transform.position = startPosition;
				}
				cam = (Camera)player.GetComponentInChildren(typeof(Camera));
				// Stage 5 is set here, and the lift and gravity below still happen in this same
				// call.
				hasBeenInitialized = 5;
				if (player != null)
				{
					// Raises the player by posYHardcodedOffWhenAppear before gravity is switched
					// on; for example, Y 2 becomes 3.125.
					float raisedY = player.transform.position.y + posYHardcodedOffWhenAppear;
					Vector3 playerPosition = player.transform.position;
					playerPosition.y = raisedY;
					player.transform.position = playerPosition;
					((EntityMain)player.GetComponent(typeof(EntityMain))).TurnOnGravity();
				}
			}
		}
	}

	/// <summary>
	/// Until setup reaches stage 5 this only advances setup and returns. After that it runs the
	/// per-frame upkeep in a fixed order: companion gravity, enemy visibility, container and item
	/// visibility, staged companion increases, cursor, then time and achievement tracking.
	/// </summary>
	public virtual void Update()
	{
		if (!isInitialized())
		{
			Initialize();
			return;
		}
		// Every frame, each companion receives the player's current gravity through dynamic calls
		// on the untyped list entry.
		if (companions != null && player)
		{
			int index;
			for (index = 0; index < companions.length; index++)
			{
				object companion = companions[index];
				UnityScript.Lang.UnityRuntimeServices.Invoke(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityMain) }), "SetGravity", new object[1] { ((EntityMain)player.GetComponent(typeof(EntityMain))).GetGravity() }, typeof(MonoBehaviour));
			}
		}
		// enemiesRemaining starts at the list length, or 255 when there is no list, and the loop
		// below subtracts one for each dead enemy it visits.
		enemiesRemaining = ((!RuntimeServices.EqualityOperator(enemies, null)) ? enemies.length : 255);
		if (automaticDisabler && !RuntimeServices.EqualityOperator(enemies, null))
		{
			GameObject enemy = null;
			EntityMain entityMain = null;
			// Walks the list from the end so that RemoveAt does not shift entries that have not
			// been visited yet.
			int index = enemies.length;
			while (--index >= 0)
			{
				enemy = enemies[index] as GameObject;
				entityMain = (EntityMain)enemy.GetComponent(typeof(EntityMain));
				if (!entityMain.IsAlive())
				{
					enemiesRemaining--;
				}
				// Visible enemies get gravity and are reactivated. Hidden living enemies lose
				// gravity, are told to wait, and are deactivated with their render area switched
				// on. Hidden dead enemies are removed from the list and destroyed.
				if (EntityIsVisible(enemy))
				{
					entityMain.TurnOnGravity();
					if (!enemy.active)
					{
						enemy.SetActiveRecursively(true);
					}
				}
				else
				{
					entityMain.TurnOffGravity();
					if (entityMain.IsAlive())
					{
						if (!entityMain.EnemyIsWaiting())
						{
							entityMain.EnemyWait();
						}
						if (enemy.active)
						{
							enemy.SetActiveRecursively(false);
							entityMain.ActivateRenderArea();
						}
					}
					else
					{
						enemies.RemoveAt(index);
						UnityEngine.Object.Destroy(enemy);
					}
				}
			}
		}
		// Containers and items are only shown or hidden by visibility here; this pass never
		// removes them.
		UpdateNoLifeEntitiesVisibility(containers);
		UpdateNoLifeEntitiesVisibility(items);
		// Once timeToLevelUpNextCompanion seconds have built up, the next companion is raised, and
		// IncrementCurrentCompanionAtts resets the timer while companions remain. Example: with
		// 0.5 seconds and three companions, they are raised about 0.5, 1.0 and 1.5 seconds after
		// the start.
		if (incrementingCompanionsAtts)
		{
			incrementingCompanionsAttsTime += Time.deltaTime;
			if (!(incrementingCompanionsAttsTime < timeToLevelUpNextCompanion))
			{
				IncrementCurrentCompanionAtts();
			}
		}
		if (!RuntimeServices.EqualityOperator(typeof(UGUI), null) && UGUI.root != null)
		{
			// Cursor 2 while the selected entity is an enemy or a breakable container, 1 while
			// either mouse button is held, otherwise 0.
			if (selectedEntity != null && (((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).IsAnEnemy() || ContainerIsBreackable(selectedEntity)))
			{
				UGUI.root.SetCursor(2);
			}
			else if (Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1))
			{
				UGUI.root.SetCursor(1);
			}
			else
			{
				UGUI.root.SetCursor(0);
			}
		}
		((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.UpdateTimeInGame();
		AchievementController.GetInstance().TriggerCouchPotatoe();
	}

	/// <summary>
	/// Shows or hides each entity by visibility, switching its render area on when hiding it. It
	/// walks backwards even though it removes nothing, and skips a null list.
	/// </summary>
	public virtual void UpdateNoLifeEntitiesVisibility(Array entities)
	{
		GameObject entity = null;
		if (!RuntimeServices.EqualityOperator(entities, null))
		{
			int index = entities.length;
			while (--index >= 0)
			{
				entity = entities[index] as GameObject;
				if (EntityIsVisible(entity))
				{
					if (!entity.active)
					{
						entity.SetActiveRecursively(true);
					}
				}
				else if (entity.active)
				{
					entity.SetActiveRecursively(false);
					((EntityMain)entity.GetComponent(typeof(EntityMain))).ActivateRenderArea();
				}
			}
		}
	}

	/// <summary>
	/// Creates the list on first use, gives the companion the cached player reference and this
	/// manager, then appends it. The player reference may still be null before setup stage 4. There
	/// is no duplicate check, so adding the same object twice lists it twice.
	/// </summary>
	public virtual void AddCompanion(GameObject companion)
	{
		if (RuntimeServices.EqualityOperator(companions, null))
		{
			companions = new Array();
		}
		((Symeria)companion.GetComponent(typeof(Symeria))).SetPlayerReference(player);
		((EntityMain)companion.GetComponent(typeof(EntityMain))).SetManager(this);
		companions.Push(companion);
	}

	/// <summary>
	/// Follows the same pattern as AddCompanion without the player reference: create the list if
	/// needed, point the entity at this manager, then append.
	/// </summary>
	public virtual void AddEnemy(GameObject enemy)
	{
		if (RuntimeServices.EqualityOperator(enemies, null))
		{
			enemies = new Array();
		}
		((EntityMain)enemy.GetComponent(typeof(EntityMain))).SetManager(this);
		enemies.Push(enemy);
	}

	public virtual void AddNeutral(GameObject neutral)
	{
		if (RuntimeServices.EqualityOperator(neutrals, null))
		{
			neutrals = new Array();
		}
		((EntityMain)neutral.GetComponent(typeof(EntityMain))).SetManager(this);
		neutrals.Push(neutral);
	}

	public virtual void AddItem(GameObject item)
	{
		if (RuntimeServices.EqualityOperator(items, null))
		{
			items = new Array();
		}
		((EntityMain)item.GetComponent(typeof(EntityMain))).SetManager(this);
		items.Push(item);
	}

	public virtual void AddContainer(GameObject container)
	{
		if (RuntimeServices.EqualityOperator(containers, null))
		{
			containers = new Array();
		}
		((EntityMain)container.GetComponent(typeof(EntityMain))).SetManager(this);
		containers.Push(container);
	}

	/// <summary>
	/// Removes and destroys the entity's GameObject from the first list that holds it, searching
	/// companions, neutrals, items, enemies and then containers; the found flag stops the later
	/// searches. A null entity, or one that is in no list, leaves everything unchanged.
	/// </summary>
	public virtual void destroyEntity(EntityMain entity)
	{
		if (!(entity == null))
		{
			int index = 0;
			GameObject candidate = null;
			bool found = false;
			if (companions != null)
			{
				index = companions.length;
				// Each search walks backwards and stops at its first match.
				while (!found && --index >= 0)
				{
					candidate = companions[index] as GameObject;
					if (candidate == entity.gameObject)
					{
						companions.RemoveAt(index);
						UnityEngine.Object.Destroy(candidate);
						found = true;
					}
				}
			}
			if (neutrals != null)
			{
				index = neutrals.length;
				while (!found && --index >= 0)
				{
					candidate = neutrals[index] as GameObject;
					if (candidate == entity.gameObject)
					{
						neutrals.RemoveAt(index);
						// Before it is destroyed, a neutral with a NeutralPortalBehaviour also
						// clears the used flag on its aparitionAreaRef.
						NeutralPortalBehaviour neutralPortalBehaviour = (NeutralPortalBehaviour)entity.GetComponent(typeof(NeutralPortalBehaviour));
						if ((bool)neutralPortalBehaviour)
						{
							neutralPortalBehaviour.aparitionAreaRef.used = false;
						}
						UnityEngine.Object.Destroy(candidate);
						found = true;
					}
				}
			}
			if (items != null)
			{
				index = items.length;
				while (!found && --index >= 0)
				{
					candidate = items[index] as GameObject;
					if (candidate == entity.gameObject)
					{
						items.RemoveAt(index);
						UnityEngine.Object.Destroy(candidate);
						found = true;
					}
				}
			}
			if (enemies != null)
			{
				index = enemies.length;
				while (!found && --index >= 0)
				{
					candidate = enemies[index] as GameObject;
					if (candidate == entity.gameObject)
					{
						enemies.RemoveAt(index);
						UnityEngine.Object.Destroy(candidate);
						found = true;
					}
				}
			}
			// With no container list the method ends here; this is the last search, so nothing
			// else is skipped.
			if (containers == null)
			{
				return;
			}
			index = containers.length;
			while (!found && --index >= 0)
			{
				candidate = containers[index] as GameObject;
				if (candidate == entity.gameObject)
				{
					containers.RemoveAt(index);
					UnityEngine.Object.Destroy(candidate);
					found = true;
				}
			}
		}
	}

	/// <summary>
	/// Adds a vetted candidate to the target list and returns the array the caller must use from
	/// then on, which may be a new one. A candidate that is not approved leaves the list unchanged.
	/// With a positive limit and a fixed array of that length, the list stays sorted by distance:
	/// the candidate goes before the first empty or farther slot, and the last entry drops out.
	/// Otherwise, including a limit of 0, which means all targets, the array grows by one and the
	/// candidate is appended without sorting.
	/// </summary>
	public virtual EntityToApplyEffect[] AddAndGetEntitiesToAffect(int maxAffectedEntitiesAccepted, EntityToApplyEffect[] currentAffectedEntities, EntityToApplyEffect newAffectedEntity)
	{
		if (!newAffectedEntity.approved)
		{
			return currentAffectedEntities;
		}
		int index = 0;
		// Example with a limit of 2: [A(3), empty] plus B(5) fills the empty slot, giving [A, B].
		// Then C(1) is nearer than A, so A moves to slot 1, B drops out, and the result is [C, A].
		// A candidate farther than every filled slot is not added.
		if (maxAffectedEntitiesAccepted > 0 && maxAffectedEntitiesAccepted <= currentAffectedEntities.Length)
		{
			for (index = 0; index < currentAffectedEntities.Length; index++)
			{
				// Ties do not displace anything: an existing entry at an equal distance stays
				// ahead, so among equally distant targets the one offered first is kept.
				if (!RuntimeServices.EqualityOperator(currentAffectedEntities[index], null) && !(newAffectedEntity.distance < currentAffectedEntities[index].distance))
				{
					continue;
				}
				// Shifts every later entry down one slot, starting from the tail, to open slot
				// index. Whatever was in the last slot is overwritten.
				for (int shiftIndex = currentAffectedEntities.Length - 1; shiftIndex > index; shiftIndex--)
				{
					currentAffectedEntities[shiftIndex] = EntityToApplyEffect.SetOrCreate(currentAffectedEntities[shiftIndex - 1], currentAffectedEntities[shiftIndex]);
				}
				currentAffectedEntities[index] = EntityToApplyEffect.SetOrCreate(newAffectedEntity);
				break;
			}
			return currentAffectedEntities;
		}
		// Growing branch: the old entries go through SetOrCreate into an array one slot longer,
		// with the new candidate at the end. Example: a limit of 0 and three approved candidates
		// produce arrays of length 1, 2 and then 3, in arrival order.
		EntityToApplyEffect[] grownEntities = new EntityToApplyEffect[currentAffectedEntities.Length + 1];
		for (index = 0; index < currentAffectedEntities.Length; index++)
		{
			grownEntities[index] = EntityToApplyEffect.SetOrCreate(currentAffectedEntities[index], grownEntities[index]);
		}
		grownEntities[index] = EntityToApplyEffect.SetOrCreate(newAffectedEntity);
		return grownEntities;
	}

	public virtual void ReceiveEffect(Effect effect)
	{
		ReceiveEffect(effect, null, false);
	}

	public virtual void ReceiveEffect(Effect effect, Weapon weapon)
	{
		ReceiveEffect(effect, weapon, false);
	}

	public virtual void ReceiveEffect(Effect effect, Weapon weapon, bool knockBack)
	{
		ReceiveEffect(effect, weapon, knockBack, null);
	}

	/// <summary>
	/// Collects the targets for one effect and applies it to them. ENTS_QUANTITY_NONE does nothing.
	/// ENTS_QUANTITY_ALL means no limit and is passed on as 0. Any other value is the size of a
	/// fixed, nearest-first target array. Candidates are offered in the order player, companions,
	/// enemies, containers, and this order settles ties in distance.
	/// </summary>
	public virtual void ReceiveEffect(Effect effect, Weapon weapon, bool knockBack, Boo.Lang.ICallable callback)
	{
		if (effect.entsQuant == Effect.ENTS_QUANTITY_NONE)
		{
			return;
		}
		int maxAffected = ((effect.entsQuant != Effect.ENTS_QUANTITY_ALL) ? effect.entsQuant : 0);
		EntityToApplyEffect[] affectedEntities = new EntityToApplyEffect[maxAffected];
		if (effect.TargetPlayer())
		{
			affectedEntities = AddAndGetEntitiesToAffect(maxAffected, affectedEntities, CheckAndGetEffectOnEntity(effect, player, EntityToApplyEffectType.Player));
		}
		if (effect.TargetCompanions() && !RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				affectedEntities = AddAndGetEntitiesToAffect(maxAffected, affectedEntities, CheckAndGetEffectOnEntity(effect, (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject)), EntityToApplyEffectType.Companion));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, companion);
			}
		}
		if (effect.TargetEnemies() && !RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator2.MoveNext())
			{
				object enemy = enumerator2.Current;
				affectedEntities = AddAndGetEntitiesToAffect(maxAffected, affectedEntities, CheckAndGetEffectOnEntity(effect, (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject)), EntityToApplyEffectType.Enemy));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, enemy);
			}
		}
		// Containers are offered for every effect, with no target flag to check;
		// CheckAndGetEffectOnEntity approves only the breakable ones.
		if (!RuntimeServices.EqualityOperator(containers, null))
		{
			IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(containers);
			while (enumerator3.MoveNext())
			{
				object container = enumerator3.Current;
				affectedEntities = AddAndGetEntitiesToAffect(maxAffected, affectedEntities, CheckAndGetEffectOnEntity(effect, (GameObject)RuntimeServices.Coerce(container, typeof(GameObject)), EntityToApplyEffectType.Container));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, container);
			}
		}
		// Only the unlimited case can produce an empty array here. A fixed-size array can still
		// hold empty slots, and the loop below skips them.
		if (affectedEntities.Length <= 0)
		{
			return;
		}
		int kills = 0;
		foreach (EntityToApplyEffect entityToApplyEffect in affectedEntities)
		{
			if (RuntimeServices.EqualityOperator(entityToApplyEffect, null))
			{
				continue;
			}
			// Containers get only the breakable-container path and a wake-up; none of the modifier
			// arithmetic in ApplyEffectToEntity runs for them.
			if (entityToApplyEffect.entityType == EntityToApplyEffectType.Container)
			{
				ApplyEffectToBreackableContainer(effect, entityToApplyEffect.entity);
				ApplyCommonEffectsOnCompanionAndContainer(entityToApplyEffect.entity);
				continue;
			}
			// Life is read before the effect is applied, so the enemy case below counts only kills
			// made by this effect and not targets that were already dead.
			bool wasAlive = ((EntityMain)entityToApplyEffect.entity.GetComponent(typeof(EntityMain))).IsAlive();
			ApplyEffectToEntity(effect, weapon, entityToApplyEffect.entity, entityToApplyEffect.distance, entityToApplyEffect.rangeQuad);
			switch (entityToApplyEffect.entityType)
			{
			case EntityToApplyEffectType.Player:
				// Player knockback is scaled by knockBackFactor from the effect owner's
				// EnemyBehaviour, so the owner needs that component. The push runs from the
				// effect's current position to the player. Example: effect at the origin, player
				// at (2,0,0) and a factor of 3 give a push of (6,0,0).
				if (knockBack && !PlayerController.GetPlayerRef().IsGodModeOn())
				{
					float knockBackFactor = ((EnemyBehaviour)effect.GetOwner().GetComponent(typeof(EnemyBehaviour))).knockBackFactor;
					Vector3 push = entityToApplyEffect.entity.transform.position - effect.GetCurrentPos();
					push *= knockBackFactor;
					PlayerController.GetPlayerRef().KnockBack(push);
				}
				// The callback fires once for each player hit, and not while god mode is on.
				if (!RuntimeServices.EqualityOperator(callback, null) && !PlayerController.GetPlayerRef().IsGodModeOn())
				{
					callback.Call(new object[0]);
				}
				break;
			case EntityToApplyEffectType.Companion:
				ApplyCommonEffectsOnCompanionAndContainer(entityToApplyEffect.entity);
				break;
			case EntityToApplyEffectType.Enemy:
			{
				ApplyCommonEffectOnEnemy(entityToApplyEffect.entity);
				// Enemy knockback uses the raw offset from the effect position, with no factor
				// applied.
				if (knockBack)
				{
					Vector3 push = entityToApplyEffect.entity.transform.position - effect.GetCurrentPos();
					((EnemyBehaviour)entityToApplyEffect.entity.GetComponent(typeof(EnemyBehaviour))).KnockBack(push);
				}
				// kills is counted within this single call, so an effect that kills three enemies
				// reports 1, 2 and then 3 to the achievement.
				if (wasAlive && ((EntityMain)entityToApplyEffect.entity.GetComponent(typeof(EntityMain))).IsDead())
				{
					kills++;
					AchievementController.GetInstance().TriggerAndThenThereWereNone(kills);
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Builds the candidate record and approves it only if every check passes, returning with
	/// approved false at the first failure. The checks run in this order: the effect's percent
	/// roll, breakable or checkable, the arc, then the range. distance and rangeQuad stay 0 when
	/// the candidate is rejected before the range step.
	/// </summary>
	public virtual EntityToApplyEffect CheckAndGetEffectOnEntity(Effect effect, GameObject entity, EntityToApplyEffectType entityType)
	{
		EntityToApplyEffect entityToApplyEffect = new EntityToApplyEffect(entity, entityType, 0f, 0f, false);
		// The roll comes before every other test, so a random draw is spent on each candidate
		// offered, even on one that would fail later.
		if (!SymeriaUtils.PercentChancesAcert(effect.entsQuantChances))
		{
			return entityToApplyEffect;
		}
		// Containers are judged only on whether they can be broken; characters must be active,
		// visible and alive.
		if (((EntityMain)entity.GetComponent(typeof(EntityMain))).entityType == EntityTypes.TYPE_CONTAINER)
		{
			if (!ContainerIsBreackable(entity))
			{
				return entityToApplyEffect;
			}
		}
		else
		{
			if (!CharacterIsCheckable(entity))
			{
				return entityToApplyEffect;
			}
			if (((EntityMain)entity.GetComponent(typeof(EntityMain))).entityType == EntityTypes.TYPE_COMPANION && (EntityMain)entity.GetComponent(typeof(EntityMain)) == null)
			{
				return entityToApplyEffect;
			}
		}
		// The arc test applies only to arcs strictly between 0 and 360 degrees; any other arc size
		// skips it.
		if (effect.arcSize > 0 && effect.arcSize < 360 && !CheckAngleArc(entity, effect.GetCurrentPosX(), effect.GetCurrentPosZ(), effect.GetCurrentAngle(), effect.arcSize))
		{
			return entityToApplyEffect;
		}
		if (effect.areaRange != Effect.AREA_RANGE_ALL_ON_SCREEN)
		{
			// The allowed range grows with the target's collision radius, so larger targets are
			// reached from farther away. For example, an area range of 3 and a radius of 0.5 are
			// passed to GetRangeQuad as 3.5.
			entityToApplyEffect.distance = SymeriaUtils.GetDist3D(entity.transform.position, effect.GetCurrentPos());
			entityToApplyEffect.rangeQuad = SymeriaUtils.GetRangeQuad(effect.areaRange + ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCollisionAreaRadius());
			if (!SymeriaUtils.CheckRange(entityToApplyEffect.distance, entityToApplyEffect.rangeQuad))
			{
				return entityToApplyEffect;
			}
		}
		else
		{
			// Whole-screen effects approve every target that reaches this point at distance 0.
			// This also turns off cone falloff and makes all such targets tie when they are
			// sorted.
			entityToApplyEffect.distance = 0f;
			entityToApplyEffect.rangeQuad = 0f;
		}
		entityToApplyEffect.approved = true;
		return entityToApplyEffect;
	}

	/// <summary>
	/// Opens the container at the first modifier that passes its percent roll, falls in the damage
	/// type range and has positive points; later modifiers are not examined. Non-containers and
	/// containers that cannot be broken are ignored. Each modifier's roll is made before its type
	/// is checked.
	/// </summary>
	public virtual void ApplyEffectToBreackableContainer(Effect effect, GameObject entity)
	{
		if (((EntityMain)entity.GetComponent(typeof(EntityMain))).entityType != EntityTypes.TYPE_CONTAINER || !ContainerIsBreackable(entity))
		{
			return;
		}
		Modifier[] modifiers = effect.modifiers;
		foreach (Modifier modifier in modifiers)
		{
			if (!SymeriaUtils.PercentChancesAcert(modifier.chances))
			{
				continue;
			}
			if ((int)modifier.modifierType < Modifier.TYPE_REF_DAMAGE_FIRST || (int)modifier.modifierType > Modifier.TYPE_REF_DAMAGE_LAST)
			{
				continue;
			}
			if (modifier.points <= 0)
			{
				continue;
			}
			((EntityMain)entity.GetComponent(typeof(EntityMain))).OpenContainer();
			break;
		}
	}

	/// <summary>
	/// Applies every modifier of an effect to one entity. Damage and healing add up into hpChange, which
	/// is the net HP change (negative means harm). Mana goes into manaChange, shock modifiers are
	/// collected so one can be picked at random, and attribute modifiers are applied right away.
	/// </summary>
	public virtual void ApplyEffectToEntity(Effect effect, object weapon, GameObject entity, float entDist, float rangeQuad)
	{
		Modifier[] modifiers = effect.modifiers;
		EntityMain entityMain = (EntityMain)entity.GetComponent(typeof(EntityMain));
		Character character = entityMain.GetCharacter();
		bool targetIsEnemy = character is Enemy;
		bool targetIsPlayer = character is Player;
		float hpChange = 0f;
		int manaChange = 0;
		int points = 0;
		float duration = 0f;
		float totalDamage = 0f;
		float modifierDamage = 0f;
		float damageFactor = 0f;
		// The critical roll is made once per call, but isCritical is set only when a DAMAGE_BASE
		// modifier passes its own roll, so a critical roll without base damage shows nothing.
		bool criticalRolled = SymeriaUtils.PercentChancesAcert(effect.GetCriticalChances());
		bool isCritical = false;
		Modifier[] shockModifiers = null;
		CharStats charStats = null;
		// An enemy that cannot be hit right now takes nothing, and the application ID does not
		// advance.
		if (targetIsEnemy && !((EnemyBehaviour)entityMain.GetComponent(typeof(EnemyBehaviour))).CanBeHit())
		{
			return;
		}
		foreach (Modifier modifier in modifiers)
		{
			if (!SymeriaUtils.PercentChancesAcert(modifier.chances))
			{
				continue;
			}
			points = modifier.points;
			duration = modifier.duration;
			// Cone falloff lowers points and timed durations linearly with distance. points
			// becomes points × (1 − entDist / rangeQuad), truncated to an int. Example: 40 points
			// with entDist 2 and rangeQuad 8 give 30, and entDist 3 gives 25. A zero distance or
			// zero range skips the scaling.
			if (effect.areaUseCone && !(entDist <= 0f) && !(rangeQuad <= 0f))
			{
				points = (int)(points - points * entDist / rangeQuad);
				if (duration != Modifier.DURATION_ALWAYS)
				{
					duration -= duration * entDist / rangeQuad;
				}
			}
			if ((int)modifier.modifierType >= Modifier.TYPE_REF_DAMAGE_FIRST && (int)modifier.modifierType <= Modifier.TYPE_REF_DAMAGE_LAST)
			{
				switch (modifier.modifierType)
				{
				case ModifierType.DAMAGE_BASE:
				{
					if (criticalRolled && !isCritical)
					{
						isCritical = true;
					}
					// Base damage starts with a factor of 1. The factor becomes the player's
					// damage reduction when the target is the player's own character, and is cut
					// to 1% for knife hits on a player. Example: 20 points, 5 additional base
					// damage and a reduction of 0.8 give 20, and the same hit by knives gives 0.2.
					damageFactor = 1f;
					if (RuntimeServices.EqualityOperator(character, PlayerController.GetPlayerEntity().GetCharacter()))
					{
						damageFactor = PlayerController.GetPlayerRef().GetDamageReduction();
					}
					if (effect.collidedType == CollidingType.KNIVES && targetIsPlayer)
					{
						damageFactor *= 0.01f;
					}
					modifierDamage = (points + (float)effect.GetAdditionalBaseDamage()) * damageFactor;
					break;
				}
				case ModifierType.DAMAGE_FIRE:
					// Elemental damage draws both the damage and the matching resistance through
					// GetDamageResultFromMax, so resistance can cancel a hit completely but never
					// turns it into healing.
					modifierDamage = GetDamageResultFromMax(points, character.GetFinalStats().resistances.fire);
					break;
				case ModifierType.DAMAGE_ICE:
					modifierDamage = GetDamageResultFromMax(points, character.GetFinalStats().resistances.ice);
					break;
				case ModifierType.DAMAGE_LIGHTNING:
					modifierDamage = GetDamageResultFromMax(points, character.GetFinalStats().resistances.lightning);
					break;
				case ModifierType.DAMAGE_ACID:
					modifierDamage = GetDamageResultFromMax(points, character.GetFinalStats().resistances.acid);
					break;
				default:
					modifierDamage = 0f;
					break;
				}
				// Damage lowers the net HP change, while totalDamage gathers the total damage dealt so it
				// can be logged in the game report.
				hpChange -= modifierDamage;
				totalDamage += modifierDamage;
			}
			else if ((int)modifier.modifierType >= Modifier.TYPE_REF_TEMPORARY_SHOCK_FIRST && (int)modifier.modifierType <= Modifier.TYPE_REF_TEMPORARY_SHOCK_LAST)
			{
				// Grows the shock list by one slot for each shock modifier. The copy through
				// oldShocks keeps the earlier entries.
				if (shockModifiers == null)
				{
					shockModifiers = new Modifier[1];
				}
				else
				{
					Modifier[] oldShocks = new Modifier[shockModifiers.Length];
					for (int j = 0; j < oldShocks.Length; j++)
					{
						oldShocks[j] = shockModifiers[j];
					}
					shockModifiers = new Modifier[oldShocks.Length + 1];
					for (int k = 0; k < shockModifiers.Length - 1; k++)
					{
						shockModifiers[k] = oldShocks[k];
					}
				}
				shockModifiers[shockModifiers.Length - 1] = modifier;
			}
			else if ((int)modifier.modifierType >= Modifier.TYPE_REF_TEMPORARY_ATTRIBUTE_FIRST && (int)modifier.modifierType <= Modifier.TYPE_REF_TEMPORARY_ATTRIBUTE_LAST)
			{
				// Attribute modifiers take effect at once. DURATION_ALWAYS raises the base stats
				// permanently. A positive duration adds a timed package tagged with the current
				// application ID. A duration of zero or less, which cone falloff produces once
				// entDist reaches rangeQuad, does nothing.
				charStats = new CharStats();
				charStats.SetValsFromModifier(character, modifier);
				if (duration == Modifier.DURATION_ALWAYS)
				{
					character.IncreaseBaseStats(charStats);
				}
				else if (!(duration <= 0f))
				{
					character.AddAdditionalStatsPackage(entity, charStats, duration, modifier.auraType, entityEffectAppliedID);
				}
			}
			else if ((int)modifier.modifierType >= Modifier.TYPE_REF_HPMPINCR_FIRST && (int)modifier.modifierType <= Modifier.TYPE_REF_HPMPINCR_LAST)
			{
				// Healing adds to the same hpChange that damage lowers, so an effect with 30
				// damage and 10 healing nets −20 and is handled as damage.
				switch (modifier.modifierType)
				{
				case ModifierType.HEALTH_INCREASE:
					hpChange += points;
					break;
				case ModifierType.MANA_INCREASE:
					manaChange += points;
					break;
				}
			}
		}
		GameObject owner = effect.GetOwner();
		// The game report receives the floored total damage, and only for damage that a
		// player-owned effect deals to an enemy. For example, 12.7 is logged as 12.
		if (targetIsEnemy && owner != null)
		{
			EntityMain ownerMain = (EntityMain)owner.GetComponent(typeof(EntityMain));
			if (ownerMain.GetCharacter() is Player && totalDamage != 0f)
			{
				GameReport gameReport = ((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport;
				int entitySubSubType = ownerMain.entitySubSubType;
				int damage = Mathf.FloorToInt(totalDamage);
				gameReport.DoDamage(entitySubSubType, damage, weapon as Weapon);
			}
		}
		if (hpChange != 0f)
		{
			bool canChangeHp = true;
			// Invulnerability blocks only a net loss of HP; net healing still goes through.
			if (!(hpChange >= 0f) && entityMain.IsInvulnerable())
			{
				canChangeHp = false;
			}
			if (targetIsPlayer)
			{
				// Shielding cuts the change to a quarter when the effect angle + 180 lies strictly
				// between the look angle − 90 and the look angle + 90, compared as plain numbers.
				// Example: looking at 0 with an effect angle of −170 gives 10, which is inside, so
				// −40 becomes −10. The check also runs for healing, which is cut in the same way.
				if (PlayerController.GetPlayerRef().IsShielding() && !(effect.GetCurrentAngle() + 180f >= PlayerController.GetPlayerRef().GetAngleLooking() + 90f) && !(effect.GetCurrentAngle() + 180f <= PlayerController.GetPlayerRef().GetAngleLooking() - 90f))
				{
					PlayerController.GetPlayerRef().PlayShieldSound();
					hpChange *= 0.25f;
				}
				// God mode ends the call here, before HP, mana and shocks are touched and without
				// advancing the application ID; the shield sound above may already have played.
				if (PlayerController.GetPlayerRef().IsGodModeOn())
				{
					return;
				}
			}
			if (canChangeHp)
			{
				// AddOrSustractHP reports whether the character survives. An enemy that does not
				// survive goes through the kill bookkeeping before any feedback is produced.
				bool stillAlive = character.AddOrSustractHP(hpChange);
				if (!stillAlive && targetIsEnemy)
				{
					KillEnemyResult(owner, entity, character as Enemy);
				}
				string feedbackText = null;
				float colorRed = 0f;
				float colorGreen = 0f;
				float colorBlue = 0f;
				// Healing shows the amount in green. Damage drops the damage visual and shows the
				// positive amount, with Critical! and a newline in front on critical hits. The
				// damage color is (1, 0.75, 0) on enemies and red on every other target.
				if (hpChange > 0f)
				{
					feedbackText = string.Empty + hpChange;
					colorRed = 0f;
					colorGreen = 1f;
					colorBlue = 0f;
				}
				else
				{
					DropDamageVisual(targetIsEnemy, entity, effect);
					if (isCritical)
					{
						ShakeCamera();
						feedbackText = RuntimeServices.op_Addition(feedbackText, "Critical!\n");
					}
					feedbackText = RuntimeServices.op_Addition(feedbackText, "" + -hpChange);
					if (targetIsEnemy)
					{
						// Hit reactions play only on enemies that survive; a target with an
						// IronOwlEnemyBehaviour also starts its PlaySparks coroutine with 0.3.
						if (stillAlive)
						{
							EnemyBehaviour enemyBehaviour = (EnemyBehaviour)entityMain.GetComponent(typeof(EnemyBehaviour));
							enemyBehaviour.ReceiveHit();
							IronOwlEnemyBehaviour ironOwlEnemyBehaviour = (IronOwlEnemyBehaviour)entityMain.GetComponent(typeof(IronOwlEnemyBehaviour));
							if (ironOwlEnemyBehaviour != null)
							{
								ironOwlEnemyBehaviour.StartCoroutine(ironOwlEnemyBehaviour.PlaySparks(0.3f));
							}
						}
						colorRed = 1f;
						colorGreen = 0.75f;
						colorBlue = 0f;
					}
					else
					{
						// For the player, a damaging hit sets QuestSystem.firstHit, deactivates
						// the active scroll while IsLadyOn is true, and plays the player's hit
						// reaction.
						if (targetIsPlayer)
						{
							QuestSystem.firstHit = true;
							if (PlayerController.GetPlayerRef().IsLadyOn())
							{
								PlayerController.GetPlayerRef().activeScroll.Deactivate();
							}
							PlayerController.GetPlayerRef().ReceiveHit();
						}
						colorRed = 1f;
						colorGreen = 0f;
						colorBlue = 0f;
					}
				}
				// Feedback text is dropped only when the effect has an owner and neither that
				// owner nor the target is a companion.
				if (effect.GetOwner() != null && ((EntityMain)effect.GetOwner().GetComponent(typeof(EntityMain))).entityType != EntityTypes.TYPE_COMPANION && entityMain.entityType != EntityTypes.TYPE_COMPANION)
				{
					DropFeedbackText(feedbackText, FeedbackTextType.GAME_RESULT, entityMain.GetCharacterReference(CharacterRefference.FEEDBACK_START_LOCATION).position, 1f, 1.5f, 1f, colorRed, colorGreen, colorBlue);
				}
			}
		}
		// A dead character gets no mana change, no shock and no ID increment.
		if (character.IsDead())
		{
			return;
		}
		if (manaChange != 0)
		{
			character.AddOrSustractMP(manaChange);
		}
		// A shock is applied only when none is active. One of the collected shock modifiers is
		// picked with equal odds, since Random.Range with int bounds excludes the upper bound.
		if (shockModifiers != null)
		{
			ShockOn currentShock = character.GetCurrentShock();
			if (currentShock == ShockOn.NONE)
			{
				Modifier chosenShock = shockModifiers[UnityEngine.Random.Range(0, shockModifiers.Length)];
				charStats = new CharStats();
				charStats.SetValsFromModifier(character, chosenShock);
				if (chosenShock.duration == Modifier.DURATION_ALWAYS)
				{
					character.IncreaseBaseStats(charStats);
				}
				else if (!(chosenShock.duration <= 0f))
				{
					character.AddAdditionalStatsPackage(entity, charStats, chosenShock.duration, chosenShock.auraType, entityEffectAppliedID);
				}
				// The follow-up runs only if applying the package actually changed the shock
				// state. Every shock other than SPEED_CHANGE first stops the current movement.
				if (currentShock != character.GetCurrentShock())
				{
					if (character.GetCurrentShock() != ShockOn.SPEED_CHANGE)
					{
						entityMain.StopGotoIfMoving();
					}
					switch (character.GetCurrentShock())
					{
					case ShockOn.KNOCKBACK:
					{
						// The knockback heading is atan2(dx, dz) from the entity toward the effect
						// position, in radians. Turn receives it in degrees and GotoAngle in
						// radians. Example: an effect lying straight along +X from the entity
						// gives π/2, which is turned as 90 degrees.
						float knockBackAngle = Mathf.Atan2(effect.GetCurrentPos().x - entity.transform.position.x, effect.GetCurrentPos().z - entity.transform.position.z);
						entityMain.Turn(knockBackAngle * 180f / (float)Math.PI, true);
						entityMain.GotoAngle(knockBackAngle);
						break;
					}
					case ShockOn.STUN:
						// The stun effect is attached only for a damaging hit on a player who is
						// neither armored nor in god mode, and it is destroyed after the shock's
						// duration.
						if (targetIsPlayer && !(hpChange >= 0f) && !PlayerController.GetPlayerRef().IsArmored() && !PlayerController.GetPlayerRef().IsGodModeOn())
						{
							GameObject confusedBirds = GlobalEffectManager.Get().AttachCommonEffect(CommonEffectsEnum.CONFUSED_BIRDS, new Vector3(0f, 0.2f, -0.13f), PlayerController.GetPlayerRef().transform.Find("EntityCommonAtts/Character/References/MaskEffectStart"));
							UnityEngine.Object.Destroy(confusedBirds, chosenShock.duration);
						}
						break;
					}
				}
			}
		}
		// Advances only for calls that reach this point, so every package added within one
		// application shares the same ID.
		entityEffectAppliedID++;
	}

	/// <summary>
	/// Draws a damage value and a resistance value through RangeHalf.GetRandomVal, truncates both
	/// to int, and passes them to GetDamageResult.
	/// </summary>
	public virtual int GetDamageResultFromMax(int damageMax, int resistanceMax)
	{
		return GetDamageResult((int)RangeHalf.GetRandomVal(damageMax), (int)RangeHalf.GetRandomVal(resistanceMax));
	}

	/// <summary>
	/// Subtracts resistance and clamps the result at 0. For example, 20 damage and 5 resistance
	/// give 15, while 12 and 15 give 0.
	/// </summary>
	public virtual int GetDamageResult(int damage, int resistance)
	{
		int netDamage = damage - resistance;
		return (netDamage > 0) ? netDamage : 0;
	}

	/// <summary>
	/// Lowers a target count by one. ENTS_QUANTITY_ALL stays as it is, 1 or less becomes
	/// ENTS_QUANTITY_NONE, and any other value drops by one, so 3 becomes 2.
	/// </summary>
	public virtual int EffectDecreaseAffectedEntitiesQuantity(int quantity)
	{
		if (quantity != Effect.ENTS_QUANTITY_ALL)
		{
			quantity = ((quantity <= 1) ? Effect.ENTS_QUANTITY_NONE : (quantity - 1));
		}
		return quantity;
	}

	/// <summary>
	/// Companions and containers are woken directly, without the trigger-area check that enemies go
	/// through.
	/// </summary>
	public virtual void ApplyCommonEffectsOnCompanionAndContainer(GameObject entity)
	{
		((EntityMain)entity.GetComponent(typeof(EntityMain))).WakeUpFromTrigger();
	}

	public virtual void ApplyCommonEffectOnEnemy(GameObject entity)
	{
		WakeUpEnemyFromTrigger(entity);
	}

	/// <summary>
	/// Wakes only enemies whose trigger area is on, and sets QuestSystem.firstCombat when it does.
	/// </summary>
	public virtual void WakeUpEnemyFromTrigger(GameObject enemy)
	{
		if (((EntityMain)enemy.GetComponent(typeof(EntityMain))).TriggerAreaIsOn())
		{
			QuestSystem.firstCombat = true;
			((EntityMain)enemy.GetComponent(typeof(EntityMain))).WakeUpFromTrigger();
		}
	}

	/// <summary>
	/// Kill bookkeeping for an enemy: achievement checks by subtype, sub-subtype and boss status,
	/// the quest kill count, the generator's record by generationID, and the game report.
	/// enemiesRemaining comes from the last Update, so a value of 1 or less is taken to mean this
	/// was the last enemy.
	/// </summary>
	public virtual void KillEnemyResult(GameObject killer, GameObject enemyGameObject, Enemy enemy)
	{
		if (enemiesRemaining <= 1)
		{
			AchievementController.GetInstance().TriggerSilentDungeon();
		}
		EntityMain entityMain = (EntityMain)enemyGameObject.GetComponent(typeof(EntityMain));
		if (entityMain.entitySubType == EntityTypes.ENEMY_SUBTYPE_SERPENT && entityMain.entitySubSubType == EntityTypes.ENEMY_SERPENT_SUBSUBTYPE_SERPENT)
		{
			AchievementController.GetInstance().TriggerFallOfTheElders(true, false);
		}
		if (entityMain.entitySubType == EntityTypes.ENEMY_SUBTYPE_DRAGON && entityMain.entitySubSubType == EntityTypes.ENEMY_DRAGON_SUBSUBTYPE_CUBAN)
		{
			AchievementController.GetInstance().TriggerFallOfTheElders(false, true);
		}
		if (entityMain.entitySubType == EntityTypes.ENEMY_SUBTYPE_TROLL && entityMain.entitySubSubType == EntityTypes.ENEMY_TROLL_SUBSUBTYPE_SWAMP)
		{
			AchievementController.GetInstance().TriggerTheBiggerTheyAre();
		}
		if (entityMain.entitySubType == EntityTypes.ENEMY_SUBTYPE_GOBLIN)
		{
			AchievementController.GetInstance().TriggerGoblinVanquisher();
		}
		if (entityMain.IsABoss())
		{
			AchievementController.GetInstance().TriggerBossman();
		}
		AchievementController.GetInstance().TriggerSpeedyMcSpeeder();
		int experience = enemy.experienceGived;
		if (killer != null && ((EntityMain)killer.GetComponent(typeof(EntityMain))).entityType == EntityTypes.TYPE_COMPANION)
		{
			experience = (int)(experience * 0.5f);
		}
		// The quest kill count needs both the EntityMain and an existing quest system.
		if ((bool)entityMain && (bool)QuestSystem.getQuestSystem())
		{
			QuestSystem.getQuestSystem().countKill(entityMain.entityType, entityMain.entitySubType, entityMain.entitySubSubType);
		}
		Generator.entityDies(entityMain.generationID);
		((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.DefeatEnemy(entityMain);
	}

	/// <summary>
	/// For each treasure entry, spawns a random number of the prefab chosen by its treasureType at
	/// the entity's position. Random.Range with int bounds excludes the maximum, so min 1 and max 4
	/// spawn 1 to 3; equal bounds spawn exactly that many.
	/// </summary>
	public virtual void DropTreasure(EntityMain entity)
	{
		for (int i = 0; i < entity.treasureOnDeath.Length; i++)
		{
			int amount = UnityEngine.Random.Range(entity.treasureOnDeath[i].ammountMin, entity.treasureOnDeath[i].ammountMax);
			for (int j = 0; j < amount; j++)
			{
				GameObject treasure = (GameObject)UnityEngine.Object.Instantiate(treasurePrefabs[0 + (int)entity.treasureOnDeath[i].treasureType], entity.transform.position, Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Tests the XZ distance between the two entities against range plus entity2's collision
	/// radius; entity1's own radius is not added.
	/// </summary>
	public virtual bool EntityCollidesWithEntity2D(GameObject entity1, GameObject entity2, float range)
	{
		return SymeriaUtils.CheckRange2D(entity1.transform.position.x, entity1.transform.position.z, entity2.transform.position.x, entity2.transform.position.z, ((EntityCollisionAreaCheck)entity2.GetComponent(typeof(EntityCollisionAreaCheck))).GetRadius() + range);
	}

	/// <summary>
	/// Returns the first colliding entity, checking the player, companions, enemies, neutrals and
	/// containers in that order. Items are not part of this chain and are checked with
	/// CollidesWithItems2D.
	/// </summary>
	public virtual GameObject CollidesWithEntity2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		GameObject collided = null;
		collided = CollidesWithPlayer2D(checkingMovements, entity, posX, posZ, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithCompanions2D(checkingMovements, entity, posX, posZ, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithEnemies2D(checkingMovements, entity, posX, posZ, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithNeutrals2D(checkingMovements, entity, posX, posZ, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithContainers2D(checkingMovements, entity, posX, posZ, range);
		return collided;
	}

	/// <summary>
	/// The asking entity is never reported as colliding with itself, and the player counts only
	/// while active, visible and alive.
	/// </summary>
	public virtual GameObject CollidesWithPlayer2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (entity != player && CharacterIsCheckable(player) && SymeriaUtils.CheckRange2D(player.transform.position.x, player.transform.position.z, posX, posZ, range + ((EntityCollisionAreaCheck)player.GetComponent(typeof(EntityCollisionAreaCheck))).GetRadius()))
		{
			return player;
		}
		return null;
	}

	/// <summary>
	/// Returns the first companion in list order that is not the asking entity, is checkable, and
	/// lies on XZ within range plus its own collision radius. Property reads go through runtime
	/// services because the list entries are untyped.
	/// </summary>
	public virtual GameObject CollidesWithCompanions2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, companion) || !CharacterIsCheckable((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "z")), posX, posZ, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Applies the same test as for companions to the enemy list.
	/// </summary>
	public virtual GameObject CollidesWithEnemies2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemy = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, enemy) || !CharacterIsCheckable((GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), "z")), posX, posZ, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Neutrals only have to be visible, not alive. While checkingMovements is true, portal
	/// neutrals are skipped, so a portal does not count as a collision when movement is being
	/// checked.
	/// </summary>
	public virtual GameObject CollidesWithNeutrals2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(neutrals, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(neutrals);
			while (enumerator.MoveNext())
			{
				object neutral = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, neutral))
				{
					continue;
				}
				if (checkingMovements && RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityMain) }), "entityType"), EntityTypes.TYPE_NEUTRAL) && RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityMain) }), "entitySubType"), EntityTypes.NEUTRAL_SUBTYPE_PORTAL) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject))) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(neutral, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(neutral, "transform"), "position"), "z")), posX, posZ, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Items only have to be visible to count.
	/// </summary>
	public virtual GameObject CollidesWithItems2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(items, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(items);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, item) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(item, typeof(GameObject))) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(item, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(item, "transform"), "position"), "z")), posX, posZ, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(item, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(item, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Containers only have to be visible to count.
	/// </summary>
	public virtual GameObject CollidesWithContainers2D(bool checkingMovements, GameObject entity, float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(containers, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(containers);
			while (enumerator.MoveNext())
			{
				object container = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, container) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(container, typeof(GameObject))) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(container, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(container, "transform"), "position"), "z")), posX, posZ, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(container, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(container, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// 3D counterpart of EntityCollidesWithEntity2D that uses full positions.
	/// </summary>
	public virtual bool EntityCollidesWithEntity3D(GameObject entity1, GameObject entity2, float range)
	{
		return SymeriaUtils.CheckRange3D(entity1.transform.position, entity2.transform.position, ((EntityCollisionAreaCheck)entity2.GetComponent(typeof(EntityCollisionAreaCheck))).GetRadius() + range);
	}

	/// <summary>
	/// Uses the same order as CollidesWithEntity2D, also without items, but with 3D distances.
	/// </summary>
	public virtual GameObject CollidesWithEntity3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		GameObject collided = null;
		collided = CollidesWithPlayer3D(checkingMovements, entity, position, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithCompanions3D(checkingMovements, entity, position, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithEnemies3D(checkingMovements, entity, position, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithNeutrals3D(checkingMovements, entity, position, range);
		if (collided != null)
		{
			return collided;
		}
		collided = CollidesWithContainers3D(checkingMovements, entity, position, range);
		return collided;
	}

	/// <summary>
	/// The 3D checks below apply the same filters for each kind as the 2D ones, measured with
	/// CheckRange3D.
	/// </summary>
	public virtual GameObject CollidesWithPlayer3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (entity != player && CharacterIsCheckable(player) && SymeriaUtils.CheckRange3D(player.transform.position, position, range + ((EntityCollisionAreaCheck)player.GetComponent(typeof(EntityCollisionAreaCheck))).GetRadius()))
		{
			return player;
		}
		return null;
	}

	public virtual GameObject CollidesWithCompanions3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (!RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, companion) || !CharacterIsCheckable((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), position, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject));
			}
		}
		return null;
	}

	public virtual GameObject CollidesWithEnemies3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemy = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, enemy) || !CharacterIsCheckable((GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), position, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Portals are skipped while movement is checked, as in CollidesWithNeutrals2D.
	/// </summary>
	public virtual GameObject CollidesWithNeutrals3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (!RuntimeServices.EqualityOperator(neutrals, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(neutrals);
			while (enumerator.MoveNext())
			{
				object neutral = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, neutral))
				{
					continue;
				}
				if (checkingMovements && RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityMain) }), "entityType"), EntityTypes.TYPE_NEUTRAL) && RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityMain) }), "entitySubType"), EntityTypes.NEUTRAL_SUBTYPE_PORTAL) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject))) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(neutral, "transform"), "position"), position, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the 2D version, items must also report IsPickupable.
	/// </summary>
	public virtual GameObject CollidesWithItems3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (!RuntimeServices.EqualityOperator(items, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(items);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, item))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.Invoke(item, "GetComponent", new object[1] { typeof(ItemBehaviour) }), "IsPickupable", new object[0])) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(item, typeof(GameObject))) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(item, "transform"), "position"), position, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(item, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(item, typeof(GameObject));
			}
		}
		return null;
	}

	public virtual GameObject CollidesWithContainers3D(bool checkingMovements, GameObject entity, Vector3 position, float range)
	{
		if (!RuntimeServices.EqualityOperator(containers, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(containers);
			while (enumerator.MoveNext())
			{
				object container = enumerator.Current;
				if (RuntimeServices.EqualityOperator(entity, container) || !EntityIsVisible((GameObject)RuntimeServices.Coerce(container, typeof(GameObject))) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(container, "transform"), "position"), position, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", range, RuntimeServices.Invoke(RuntimeServices.Invoke(container, "GetComponent", new object[1] { typeof(EntityCollisionAreaCheck) }), "GetRadius", new object[0])))))
				{
					continue;
				}
				return (GameObject)RuntimeServices.Coerce(container, typeof(GameObject));
			}
		}
		return null;
	}

	/// <summary>
	/// Wakes each active enemy within range whose trigger area is not off, except
	/// focedEntityToAvoid and any enemy matching an entry of enemiesToAvoid. A null enemiesToAvoid
	/// skips that filter.
	/// </summary>
	public virtual void WakeUpEnemiesInArea(Vector3 pos, float range, GameObject focedEntityToAvoid, EntityTriggerSubType[] enemiesToAvoid)
	{
		if (RuntimeServices.EqualityOperator(enemies, null))
		{
			return;
		}
		bool avoided = default(bool);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
		while (enumerator.MoveNext())
		{
			object enemy = enumerator.Current;
			if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "active")) || RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityMain) }), "TriggerAreaIsOff", new object[0])) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), pos, range) || RuntimeServices.EqualityOperator(enemy, focedEntityToAvoid))
			{
				continue;
			}
			if (!RuntimeServices.EqualityOperator(enemiesToAvoid, null))
			{
				avoided = false;
				foreach (EntityTriggerSubType entityTriggerSubType in enemiesToAvoid)
				{
					// An entry matches only when both the subtype and the sub-subtype are equal;
					// matching one of them is not enough.
					if (!RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityMain) }), "entitySubType"), entityTriggerSubType.subType) || !RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityMain) }), "entitySubSubType"), entityTriggerSubType.subSubType))
					{
						continue;
					}
					avoided = true;
					break;
				}
				if (avoided)
				{
					continue;
				}
			}
			object enemyObject = enemy;
			if (!(enemy is GameObject))
			{
				enemyObject = RuntimeServices.Coerce(enemy, typeof(GameObject));
			}
			WakeUpEnemyFromTrigger((GameObject)enemyObject);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemy);
		}
	}

	/// <summary>
	/// The player counts only while active, visible and alive.
	/// </summary>
	public virtual bool PlayerIsInRange2D(float posX, float posZ, float range)
	{
		if (CharacterIsCheckable(player))
		{
			return SymeriaUtils.CheckRange2D(player.transform.position.x, player.transform.position.z, posX, posZ, range);
		}
		return false;
	}

	/// <summary>
	/// While a decoy is active its position is tested instead, whether or not the player itself is
	/// checkable.
	/// </summary>
	public virtual bool PlayerIsInRange3D(Vector3 pos, float range)
	{
		if (PlayerController.GetPlayerRef().IsDecoyActive())
		{
			return SymeriaUtils.CheckRange3D(PlayerController.GetPlayerRef().GetDecoy().transform.position, pos, range);
		}
		if (CharacterIsCheckable(player))
		{
			return SymeriaUtils.CheckRange3D(player.transform.position, pos, range);
		}
		return false;
	}

	/// <summary>
	/// Counts only companions that are checkable and report CompanionIsWorkingWithPlayer; the first
	/// match ends the search.
	/// </summary>
	public virtual bool ACompanionIsInRange2D(float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (!CharacterIsCheckable((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))) || !RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityMain) }), "CompanionIsWorkingWithPlayer", new object[0])) || !SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "z")), posX, posZ, range))
				{
					continue;
				}
				return true;
			}
		}
		return false;
	}

	public virtual bool ACompanionIsInRange3D(Vector3 pos, float range)
	{
		if (!RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (!CharacterIsCheckable((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))) || !RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityMain) }), "CompanionIsWorkingWithPlayer", new object[0])) || !SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), pos, range))
				{
					continue;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first checkable enemy within range on XZ.
	/// </summary>
	public virtual bool AnEnemyIsInRange2D(float posX, float posZ, float range)
	{
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemy = enumerator.Current;
				if (CharacterIsCheckable((GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))) && SymeriaUtils.CheckRange2D(RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), "x")), RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), "z")), posX, posZ, range))
				{
					return true;
				}
			}
		}
		return false;
	}

	public virtual bool AnEnemyIsInRange3D(Vector3 pos, float range)
	{
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemy = enumerator.Current;
				if (CharacterIsCheckable((GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))) && SymeriaUtils.CheckRange3D((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "transform"), "position"), pos, range))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Queues a staged increase for every listed companion, after which Update raises one companion
	/// each timeToLevelUpNextCompanion seconds. With no companion list, or an empty one, nothing is
	/// queued.
	/// </summary>
	public virtual void StartIncreasingAllCompanionsAtts(int levelInc, object healthInc, int mainAttInc)
	{
		if (RuntimeServices.EqualityOperator(companions, null) || companions.length <= 0)
		{
			return;
		}
		companionsNextIncrementLevel = levelInc;
		companionsNextIncrementHealth = RuntimeServices.UnboxInt32(healthInc);
		companionsNextIncrementMainAtt = mainAttInc;
		incrementingCompanionsAtts = true;
		incrementingCompanionsAttsCurrentIndex = 0;
		incrementingCompanionsAttsTime = 0f;
	}

	/// <summary>
	/// Raises the companion at the current index and advances the index. After the last companion
	/// it ends the run; otherwise it resets the timer so the next companion waits a full interval.
	/// </summary>
	public virtual void IncrementCurrentCompanionAtts()
	{
		UnityScript.Lang.UnityRuntimeServices.Invoke(RuntimeServices.Invoke(companions[incrementingCompanionsAttsCurrentIndex], "GetComponent", new object[1] { typeof(EntityMain) }), "IncreaseCompanionAtts", new object[3] { companionsNextIncrementLevel, companionsNextIncrementHealth, companionsNextIncrementMainAtt }, typeof(MonoBehaviour));
		incrementingCompanionsAttsCurrentIndex++;
		if (incrementingCompanionsAttsCurrentIndex >= companions.length)
		{
			incrementingCompanionsAtts = false;
		}
		else
		{
			incrementingCompanionsAttsTime = 0f;
		}
	}

	/// <summary>
	/// Moves companions out of an entity's space. The entity's radius is padded by 25%. Any
	/// checkable companion whose XZ distance is below the GetRangeQuad of the padded radius plus
	/// its own radius advances by the negative overlap along the heading that points from the
	/// companion toward the entity. Example: an entity radius of 0.4 gives a padded radius of 0.5.
	/// </summary>
	public virtual void PushCompanions(GameObject entity, float force)
	{
		if (!RuntimeServices.EqualityOperator(companions, null) && companions.length > 0)
		{
			float entityRadius = ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCollisionAreaRadius();
			float padding = entityRadius * 0.25f;
			float paddedRadius = entityRadius + padding;
			float x = entity.transform.position.x;
			float z = entity.transform.position.z;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (!CharacterIsCheckable((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))))
				{
					continue;
				}
				float companionX = RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "x"));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, companion);
				float companionZ = RuntimeServices.UnboxSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "transform"), "position"), "z"));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, companion);
				object mainComponent = UnityScript.Lang.UnityRuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityMain) }, typeof(MonoBehaviour));
				if (!(mainComponent is EntityMain))
				{
					mainComponent = RuntimeServices.Coerce(mainComponent, typeof(EntityMain));
				}
				EntityMain entityMain = (EntityMain)mainComponent;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, companion);
				float dist2D = SymeriaUtils.GetDist2D(x, z, companionX, companionZ);
				float rangeQuad = SymeriaUtils.GetRangeQuad(paddedRadius + entityMain.GetCollisionAreaRadius());
				if (!(dist2D < rangeQuad))
				{
					continue;
				}
				entityMain.AdvanceInAngle(Mathf.Atan2(x - companionX, z - companionZ), 0f - (rangeQuad - dist2D));
			}
		}
	}

	public virtual bool EntityIsVisible(GameObject entity)
	{
		return ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsVisible();
	}

	public virtual bool EntityIsAlive(Character character)
	{
		return character.IsAlive();
	}

	/// <summary>
	/// Checkable means active, visible and alive; the player, companion and enemy range, collision
	/// and targeting checks use this test.
	/// </summary>
	public virtual bool CharacterIsCheckable(GameObject entity)
	{
		if (entity.active && EntityIsVisible(entity) && EntityIsAlive(((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter()))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Containers have no life, so visibility and mouse checkability are enough.
	/// </summary>
	public virtual bool ContainerIsCheckable(GameObject entity)
	{
		if (EntityIsVisible(entity) && ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsMouseCheckable())
		{
			return true;
		}
		return false;
	}

	public virtual bool ContainerIsBreackable(GameObject entity)
	{
		return ((EntityMain)entity.GetComponent(typeof(EntityMain))).ContainerIsBreackable();
	}

	/// <summary>
	/// Mouse counterpart of CharacterIsCheckable: it skips the active test and also rejects
	/// characters under a knockback shock.
	/// </summary>
	public virtual bool CharacterIsMouseCheckable(GameObject entity)
	{
		if (!EntityIsVisible(entity))
		{
			return false;
		}
		if (!EntityIsAlive(((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter()))
		{
			return false;
		}
		ShockOn currentShock = ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter().GetCurrentShock();
		if (currentShock == ShockOn.KNOCKBACK)
		{
			return false;
		}
		return true;
	}

	public virtual bool CompanionIsMouseCheckAble(GameObject entity)
	{
		if (EntityIsVisible(entity) && ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsMouseCheckable())
		{
			return true;
		}
		return false;
	}

	public virtual bool NeutralIsMouseCheckAble(GameObject entity)
	{
		if (EntityIsVisible(entity) && ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsMouseCheckable())
		{
			return true;
		}
		return false;
	}

	public virtual bool ItemlIsMouseCheckAble(GameObject entity)
	{
		if (EntityIsVisible(entity) && ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsMouseCheckable())
		{
			return true;
		}
		return false;
	}

	public virtual bool ContainerIsMouseCheckAble(GameObject entity)
	{
		if (EntityIsVisible(entity) && ((EntityMain)entity.GetComponent(typeof(EntityMain))).IsMouseCheckable())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks whether gameObj lies inside an arc of angleArc degrees centred on angle, as seen from
	/// (posX, posZ). Angles come from atan2(dx, dz), so 0 points along +Z. Each angle is folded
	/// once into (−180, 180] by adding or subtracting 360 at most one time.
	/// </summary>
	public virtual bool CheckAngleArc(GameObject gameObj, float posX, object posZ, float angle, float angleArc)
	{
		Vector3 position = gameObj.transform.position;
		float targetAngle = Mathf.Atan2(position.x - posX, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Subtraction", gameObj.transform.position.z, posZ))) * 180f / (float)Math.PI;
		if (!(targetAngle > -180f))
		{
			targetAngle += 360f;
		}
		else if (!(targetAngle <= 180f))
		{
			targetAngle -= 360f;
		}
		float arcStart = angle - angleArc * 0.5f;
		if (!(arcStart > -180f))
		{
			arcStart += 360f;
		}
		else if (!(arcStart <= 180f))
		{
			arcStart -= 360f;
		}
		float arcEnd = arcStart + angleArc;
		if (!(arcEnd > -180f))
		{
			arcEnd += 360f;
		}
		else if (!(arcEnd <= 180f))
		{
			arcEnd -= 360f;
		}
		// When the arc does not cross ±180, the target must lie between start and end. When it
		// wraps, start is greater than end, and the target only needs to be at or past start or at
		// or before end. Example: angle 170 with a 40 degree arc gives start 150 and end 190,
		// folded to −170, so a target at −175 is inside.
		if (!(arcStart > arcEnd))
		{
			if (!(targetAngle >= arcStart))
			{
				return false;
			}
			if (!(targetAngle <= arcEnd))
			{
				return false;
			}
		}
		else if (!(targetAngle <= arcEnd) && !(targetAngle >= arcStart))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the first active, mouse-checkable enemy whose mouse sphere is hit by the camera ray
	/// under the cursor, or null when there is no camera. Unlike CheckEntitiesMouseCollision, it
	/// leaves the selection unchanged.
	/// </summary>
	public virtual GameObject getHoverEnemy()
	{
		if (!cam)
		{
			return null;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		GameObject enemy = null;
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemyEntry = enumerator.Current;
				if (!(enemyEntry is GameObject))
				{
					enemyEntry = RuntimeServices.Coerce(enemyEntry, typeof(GameObject));
				}
				enemy = (GameObject)enemyEntry;
				if (!enemy.active)
				{
					continue;
				}
				if (!CharacterIsMouseCheckable(enemy))
				{
					continue;
				}
				EntityMain entityMain = (EntityMain)enemy.GetComponent(typeof(EntityMain));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemy);
				if (!RaySphereIntersect(ray, entityMain.GetMouseCollWorldPos(), entityMain.GetMouseCollAreaRadius()))
				{
					continue;
				}
				return enemy;
			}
		}
		return null;
	}

	/// <summary>
	/// Picks the entity under a ray, giving priority to enemies, then neutrals, companions, items
	/// and containers. The first hit in that order is stored as selectedEntity, has its selection
	/// turned on, and is returned. With no hit, selectedEntity ends as null, which Update treats as
	/// no selection when choosing the cursor.
	/// </summary>
	public virtual GameObject CheckEntitiesMouseCollision(Ray ray)
	{
		selectedEntity = null;
		if (!RuntimeServices.EqualityOperator(enemies, null))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator.MoveNext())
			{
				object enemy = enumerator.Current;
				if (RuntimeServices.EqualityOperator(enemy, null))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemy, "active")))
				{
					continue;
				}
				// Enemies use the character mouse test, which also rejects dead and knocked-back
				// enemies; the other kinds below only need visibility and mouse checkability.
				if (!CharacterIsMouseCheckable((GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))) || !CheckRaySphereIntersect(ray, (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject))))
				{
					continue;
				}
				if (!RuntimeServices.EqualityOperator(selectedEntity, enemy))
				{
					selectedEntity = (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemy);
				}
				((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).TurnOnSelection();
				return selectedEntity;
			}
		}
		if (!RuntimeServices.EqualityOperator(neutrals, null))
		{
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(neutrals);
			while (enumerator2.MoveNext())
			{
				object neutral = enumerator2.Current;
				if (RuntimeServices.EqualityOperator(neutral, null))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(neutral, "active")))
				{
					continue;
				}
				if (!NeutralIsMouseCheckAble((GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject))) || !CheckRaySphereIntersect(ray, (GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject))))
				{
					continue;
				}
				if (!RuntimeServices.EqualityOperator(selectedEntity, neutral))
				{
					selectedEntity = (GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, neutral);
				}
				((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).TurnOnSelection();
				return selectedEntity;
			}
		}
		if (!RuntimeServices.EqualityOperator(companions, null))
		{
			IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator3.MoveNext())
			{
				object companion = enumerator3.Current;
				if (RuntimeServices.EqualityOperator(companion, null))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(companion, "active")))
				{
					continue;
				}
				if (!CompanionIsMouseCheckAble((GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))) || !CheckRaySphereIntersect(ray, (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject))))
				{
					continue;
				}
				if (!RuntimeServices.EqualityOperator(selectedEntity, companion))
				{
					selectedEntity = (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, companion);
				}
				((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).TurnOnSelection();
				return selectedEntity;
			}
		}
		if (!RuntimeServices.EqualityOperator(items, null))
		{
			IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(items);
			while (enumerator4.MoveNext())
			{
				object item = enumerator4.Current;
				if (RuntimeServices.EqualityOperator(item, null))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(item, "active")))
				{
					continue;
				}
				if (!ItemlIsMouseCheckAble((GameObject)RuntimeServices.Coerce(item, typeof(GameObject))) || !CheckRaySphereIntersect(ray, (GameObject)RuntimeServices.Coerce(item, typeof(GameObject))))
				{
					continue;
				}
				if (!RuntimeServices.EqualityOperator(selectedEntity, item))
				{
					selectedEntity = (GameObject)RuntimeServices.Coerce(item, typeof(GameObject));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator4, item);
				}
				((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).TurnOnSelection();
				return selectedEntity;
			}
		}
		if (!RuntimeServices.EqualityOperator(containers, null))
		{
			IEnumerator enumerator5 = UnityRuntimeServices.GetEnumerator(containers);
			while (enumerator5.MoveNext())
			{
				object container = enumerator5.Current;
				if (RuntimeServices.EqualityOperator(container, null))
				{
					continue;
				}
				if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(container, "active")))
				{
					continue;
				}
				if (!ContainerIsMouseCheckAble((GameObject)RuntimeServices.Coerce(container, typeof(GameObject))) || !CheckRaySphereIntersect(ray, (GameObject)RuntimeServices.Coerce(container, typeof(GameObject))))
				{
					continue;
				}
				if (!RuntimeServices.EqualityOperator(selectedEntity, container))
				{
					selectedEntity = (GameObject)RuntimeServices.Coerce(container, typeof(GameObject));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator5, container);
				}
				((EntityMain)selectedEntity.GetComponent(typeof(EntityMain))).TurnOnSelection();
				return selectedEntity;
			}
		}
		return selectedEntity;
	}

	/// <summary>
	/// Uses the entity's mouse collision centre and radius; an entity without an EntityMain is
	/// never hit.
	/// </summary>
	public virtual bool CheckRaySphereIntersect(Ray ray, GameObject entity)
	{
		EntityMain entityMain = (EntityMain)entity.GetComponent(typeof(EntityMain));
		if (entityMain == null)
		{
			return false;
		}
		return RaySphereIntersect(ray, entityMain.GetMouseCollWorldPos(), ((EntityMain)entityMain.GetComponent(typeof(EntityMain))).GetMouseCollAreaRadius());
	}

	public virtual float dot(Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	/// <summary>
	/// Ray is a struct, so moving its origin here changes only the local copy. The sphere is
	/// shifted to the origin and |o + t·d|² = r² is solved as a·t² + b·t + c = 0, with the roots
	/// taken through q in the numerically stable form. A hit is reported when the larger root is
	/// not negative, which covers both a sphere ahead of the ray and an origin inside the sphere.
	/// </summary>
	public virtual bool RaySphereIntersect(Ray ray, Vector3 pos, float radius)
	{
		ray.origin = ray.origin - pos;
		float a = dot(ray.direction, ray.direction);
		float b = 2f * dot(ray.direction, ray.origin);
		float c = dot(ray.origin, ray.origin) - radius * radius;
		float discriminant = b * b - 4f * a * c;
		int result;
		if (!(discriminant >= 0f))
		{
			result = 0;
		}
		else
		{
			float sqrtDiscriminant = Mathf.Sqrt(discriminant);
			float q = default(float);
			// Example: origin (0,0,−5) relative to the sphere, direction (0,0,1) and radius 1 give
			// a = 1, b = −10, c = 24, a discriminant of 4 and q = 6. The roots 6 and 4 are sorted
			// to 4 and 6, and since 6 is not negative the ray hits.
			q = ((!(b >= 0f)) ? ((0f - b - sqrtDiscriminant) / 2f) : ((0f - b + sqrtDiscriminant) / 2f));
			float t0 = q / a;
			float t1 = c / q;
			if (!(t0 <= t1))
			{
				float swap = t0;
				t0 = t1;
				t1 = swap;
			}
			if (!(t1 >= 0f))
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result != 0;
	}

	/// <summary>
	/// Passes the effect, this manager, the weapon and the callback to the colliding-objects
	/// manager.
	/// </summary>
	public virtual void DropCollidingObject(GameObject collidingObjectOwner, Effect collidingObjectEffect, Weapon weapon, Boo.Lang.ICallable callback)
	{
		((CollidingObjectsManager)collidingObjectsManager.GetComponent(typeof(CollidingObjectsManager))).DropCollidingObject(collidingObjectOwner, collidingObjectEffect, this, weapon, callback);
	}

	public virtual void DropLocalicedEffect(Effect collidingObjectEffect, Weapon weapon)
	{
		((LocalicedEffectManager)localicedEffectsManager.GetComponent(typeof(LocalicedEffectManager))).CreateLocalicedEffect(collidingObjectEffect, this, weapon);
	}

	public virtual void DropFeedbackText(string text, FeedbackTextType type, Vector3 pos, float fontSize, float showingDuration, float upDistance, float colorRed, float colorGreen, float colorBlue)
	{
	}

	public virtual void DropFeedbackText(string text, FeedbackTextType type, Vector3 pos, float fontSize, float showingDuration, float upDistance, float colorRed, float colorGreen, float colorBlue, GameObject followed)
	{
	}

	/// <summary>
	/// Only a living entity gets level-up feedback; a null entity is ignored.
	/// </summary>
	public virtual void DropLevelUpFeedback(GameObject entity)
	{
		if (entity == null)
		{
			return;
		}
		Character character = ((EntityMain)entity.GetComponent(typeof(EntityMain))).GetCharacter();
		if (character.IsAlive())
		{
			((GlobalEffectManager)globalEffectManager.GetComponent(typeof(GlobalEffectManager))).DropLevelUpFeedback(entity);
		}
	}

	public virtual void DropDamageVisual(bool goodType, GameObject entity, Effect effect)
	{
		((GlobalEffectManager)globalEffectManager.GetComponent(typeof(GlobalEffectManager))).DropDamageVisual(goodType, entity, effect);
	}

	public virtual void ShakeCamera()
	{
		PlayerController.GetPlayerRef().ShakeCamera();
	}

	/// <summary>
	/// Leaves the current level. It deactivates certain active scrolls, calls
	/// Persistance.Get().LeavingLevel(), clears the boss, records the destination spawn and map in
	/// the quest system and inventory, marks the generator as not generated, and disables the quest
	/// system until OnLevelWasLoaded re-enables it. The scene loads through WebAssetsManager when
	/// one exists; otherwise it is loaded additively here.
	/// </summary>
	public virtual void GotoPlace(GotoPlace place)
	{
		if (PlayerController.GetPlayerRef().activeScroll is MarcelineScroll || PlayerController.GetPlayerRef().activeScroll is WarElephantScroll || PlayerController.GetPlayerRef().activeScroll is ShadowceryScroll)
		{
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		}
		Persistance.Get().LeavingLevel();
		// The NEPTRScroll teardown is called by name through runtime services.
		if (PlayerController.GetPlayerRef().activeScroll is NEPTRScroll)
		{
			UnityScript.Lang.UnityRuntimeServices.Invoke(PlayerController.GetPlayerRef().activeScroll, "DestroyNeptr", new object[0], typeof(MonoBehaviour));
		}
		PlayerController.GetPlayerRef().SetActiveBoss(null);
		UPortalTag.Hide();
		QuestSystem.getQuestSystem().setPlayerSpawn(place.toRoomId, place.toX, place.toZ, place.toTag, place.fromSky);
		PlayerInventory.getInventory().ReceiveMessageGotoToMap((eMapType)place.world, place.level);
		QuestSystem.mapType = place.world;
		QuestSystem.mapID = place.level;
		Generator.generated = false;
		QuestSystem.getQuestSystem().changeLevel();
		QuestSystem.getQuestSystem().enabled = false;
		// Companion swapping and the companions themselves are turned off before the next scene
		// starts loading.
		PlayerController.GetPlayerRef().directCompanion.EnableSwap(false, 0f);
		CompanionManager.turnOff();
		if (WebAssetsManager.Get() != null)
		{
			WebAssetsManager.Get().DownloadAndStartNextScene(QuestSystem.getSceneName(place.world, place.level), place.level);
			return;
		}
		Debug.Log("Cargando el nivel directamente");
		Application.LoadLevelAdditive(QuestSystem.getSceneName(place.world, place.level));
		MiniMap.ReadyForThis = false;
	}

	/// <summary>
	/// Starts an interaction by setting the static talking fields on QuestSystem.
	/// </summary>
	public virtual void InteractWithEntity(EntityMain atts)
	{
		QuestSystem.playerTalking = true;
		QuestSystem.playerTalkingTo = atts;
	}

	public virtual eMapType GetCurrentMapaType()
	{
		return (eMapType)QuestSystem.mapType;
	}

	public virtual int GetCurrentMapaID()
	{
		return QuestSystem.mapID;
	}

	/// <summary>
	/// Only the player is considered: it is returned when checkable and a good-guy target,
	/// otherwise null, and pos plays no part in the result.
	/// </summary>
	public virtual GameObject GetClosestGoodGuy(Vector3 pos)
	{
		GameObject result = null;
		if (CharacterIsCheckable(player) && ((EntityMain)player.GetComponent(typeof(EntityMain))).IsAGoodGuyCheckable())
		{
			result = player;
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Among checkable enemies within areaRange of areaPos on XZ, returns the one with the lowest
	/// score, which is the 3D distance from originalPos plus its collision radius. Ties keep the
	/// earlier enemy. Example: distances 4 and 3.5 with radii 0.5 and 1.5 score 4.5 and 5, so the
	/// first enemy wins.
	/// </summary>
	public virtual GameObject GetClosestEnemyInArea(Vector3 originalPos, Vector3 areaPos, float areaRange)
	{
		if (RuntimeServices.EqualityOperator(enemies, null))
		{
			return null;
		}
		bool isFirst = default(bool);
		float score = default(float);
		float bestScore = default(float);
		GameObject result = null;
		isFirst = true;
		Vector3 position = default(Vector3);
		for (int i = 0; i < enemies.length; i++)
		{
			position = (Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(enemies[i], "transform"), "position");
			if (!CharacterIsCheckable((GameObject)RuntimeServices.Coerce(enemies[i], typeof(GameObject))) || !SymeriaUtils.CheckRange2D(areaPos.x, areaPos.z, position.x, position.z, areaRange))
			{
				continue;
			}
			score = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", SymeriaUtils.GetDist3D(originalPos, position), RuntimeServices.Invoke(RuntimeServices.Invoke(enemies[i], "GetComponent", new object[1] { typeof(EntityMain) }), "GetCollisionAreaRadius", new object[0])));
			if (!isFirst && !(score < bestScore))
			{
				continue;
			}
			if (isFirst)
			{
				isFirst = false;
			}
			bestScore = score;
			object enemy = enemies[i];
			if (!(enemy is GameObject))
			{
				enemy = RuntimeServices.Coerce(enemy, typeof(GameObject));
			}
			result = (GameObject)enemy;
		}
		return result;
	}

	/// <summary>
	/// Returns the first entity with this tag, searching the player, companions, enemies, neutrals,
	/// items and containers in that order, each only when its flag is set. With no match it prints
	/// a warning and returns null.
	/// </summary>
	public virtual GameObject GetEntityFromTag(int entityTag, bool checkPlayer, bool checkCompanions, bool checkEnemies, bool checkNeutrals, bool checkItems, bool checkContainers)
	{
		if (checkPlayer && ((EntityMain)player.GetComponent(typeof(EntityMain))).entityTag == entityTag)
		{
			return player;
		}
		if (checkCompanions)
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(companions);
			while (enumerator.MoveNext())
			{
				object companion = enumerator.Current;
				if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(companion, "GetComponent", new object[1] { typeof(EntityMain) }), "entityTag"), entityTag))
				{
					return (GameObject)RuntimeServices.Coerce(companion, typeof(GameObject));
				}
			}
		}
		if (checkEnemies)
		{
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(enemies);
			while (enumerator2.MoveNext())
			{
				object enemy = enumerator2.Current;
				if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(enemy, "GetComponent", new object[1] { typeof(EntityMain) }), "entityTag"), entityTag))
				{
					return (GameObject)RuntimeServices.Coerce(enemy, typeof(GameObject));
				}
			}
		}
		if (checkNeutrals)
		{
			IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(neutrals);
			while (enumerator3.MoveNext())
			{
				object neutral = enumerator3.Current;
				if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(neutral, "GetComponent", new object[1] { typeof(EntityMain) }), "entityTag"), entityTag))
				{
					return (GameObject)RuntimeServices.Coerce(neutral, typeof(GameObject));
				}
			}
		}
		if (checkItems)
		{
			IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(items);
			while (enumerator4.MoveNext())
			{
				object item = enumerator4.Current;
				if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(item, "GetComponent", new object[1] { typeof(EntityMain) }), "entityTag"), entityTag))
				{
					return (GameObject)RuntimeServices.Coerce(item, typeof(GameObject));
				}
			}
		}
		if (checkContainers)
		{
			IEnumerator enumerator5 = UnityRuntimeServices.GetEnumerator(containers);
			while (enumerator5.MoveNext())
			{
				object container = enumerator5.Current;
				if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(container, "GetComponent", new object[1] { typeof(EntityMain) }), "entityTag"), entityTag))
				{
					return (GameObject)RuntimeServices.Coerce(container, typeof(GameObject));
				}
			}
		}
		print("WARNING!!! Trying to get an unknown entity from tag " + entityTag);
		return null;
	}

	/// <summary>
	/// Acts only if the item is in the items list. It asks the inventory to take the item and tells
	/// the item whether it was accepted. The item is not removed from the list here; RemoveItem
	/// does that.
	/// </summary>
	public virtual void PickupItem(GameObject itemPicked)
	{
		Item item = ((ItemBehaviour)itemPicked.GetComponent(typeof(ItemBehaviour))).item;
		for (int i = 0; i < items.length; i++)
		{
			if (RuntimeServices.EqualityOperator(items[i], itemPicked))
			{
				if (PlayerInventory.getInventory().pickupItem(item))
				{
					((EntityMain)itemPicked.GetComponent(typeof(EntityMain))).PickupItemSelf();
				}
				else
				{
					((EntityMain)itemPicked.GetComponent(typeof(EntityMain))).PickupItemReject();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removes and destroys the first matching entry; an object that is not in the list is left
	/// alone and is not destroyed.
	/// </summary>
	public virtual void RemoveItem(GameObject itemToRemove)
	{
		for (int i = 0; i < items.length; i++)
		{
			if (RuntimeServices.EqualityOperator(items[i], itemToRemove))
			{
				items.RemoveAt(i);
				UnityEngine.Object.Destroy(itemToRemove);
				break;
			}
		}
	}

	/// <summary>
	/// An opened container is reported to the generator in the same way as an enemy death.
	/// </summary>
	public virtual void ContainerWasOpend(EntityMain containerEntityMain)
	{
		Generator.entityDies(containerEntityMain.generationID);
	}

	public virtual void PlayerDies()
	{
	}

	/// <summary>
	/// Creating and removing auras and reading the aura prefab list all go through the AuraManager
	/// component on auraManager.
	/// </summary>
	public virtual GameObject CreateAura(AuraType auraType, GameObject owner)
	{
		return ((AuraManager)auraManager.GetComponent(typeof(AuraManager))).CreateAura(auraType, owner);
	}

	public virtual void DestroyAura(GameObject aura)
	{
		((AuraManager)auraManager.GetComponent(typeof(AuraManager))).DestroyAura(aura);
	}

	public virtual GameObject[] GetAurasTypes()
	{
		return ((AuraManager)auraManager.GetComponent(typeof(AuraManager))).aurasPrefabs;
	}

	public virtual AudioSource PlaySound(SoundLibrary soundIndex)
	{
		return PlaySound(soundIndex, 1f);
	}

	/// <summary>
	/// SoundLibrary.None returns null without touching the audio manager; otherwise the
	/// AudioManager component plays the sound. The overloads without a volume pass 1.
	/// </summary>
	public virtual AudioSource PlaySound(SoundLibrary soundIndex, float volume)
	{
		return (soundIndex == SoundLibrary.None) ? null : ((AudioManager)audioManager.GetComponent(typeof(AudioManager))).playSound(soundIndex, volume);
	}

	public virtual AudioSource PlaySoundAtObject(GameObject obj, SoundLibrary soundIndex)
	{
		return PlaySoundAtObject(obj, soundIndex, 1f);
	}

	public virtual AudioSource PlaySoundAtObject(GameObject obj, SoundLibrary soundIndex, float volume)
	{
		return (soundIndex == SoundLibrary.None) ? null : ((AudioManager)audioManager.GetComponent(typeof(AudioManager))).playSoundAtObject(obj, soundIndex, volume);
	}

	public virtual AudioSource PlaySoundAtObjectPosition(GameObject obj, SoundLibrary soundIndex)
	{
		return PlaySoundAtObjectPosition(obj, soundIndex, 1f);
	}

	public virtual AudioSource PlaySoundAtObjectPosition(GameObject obj, SoundLibrary soundIndex, float volume)
	{
		return (soundIndex == SoundLibrary.None) ? null : ((AudioManager)audioManager.GetComponent(typeof(AudioManager))).playSoundAtObjectPosition(obj, soundIndex, volume);
	}

	public virtual void FadeOffMusic()
	{
		((AudioManager)audioManager.GetComponent(typeof(AudioManager))).FadeOffMusic();
	}

	public virtual void FadeOffMusic(float fadeDuration)
	{
		((AudioManager)audioManager.GetComponent(typeof(AudioManager))).FadeOffMusic(fadeDuration);
	}

	public virtual void FadeOnMusic()
	{
		((AudioManager)audioManager.GetComponent(typeof(AudioManager))).FadeOnMusic();
	}

	public virtual void FadeOnMusic(float fadeDuration)
	{
		((AudioManager)audioManager.GetComponent(typeof(AudioManager))).FadeOnMusic(fadeDuration);
	}

	/// <summary>
	/// A fake click for the button returns true even while that button is denied; otherwise a
	/// truthy deny flag blocks real input. The Down variants test the press frame, and the Pressed
	/// variants test the held state.
	/// </summary>
	public virtual bool MouseClick1Down()
	{
		if (fakeLClick)
		{
			return true;
		}
		return !RuntimeServices.ToBool(mouseLButtonDenied) && Input.GetKeyDown(KeyCode.Mouse0);
	}

	public virtual bool MouseClick2Down()
	{
		if (fakeRClick)
		{
			return true;
		}
		return !RuntimeServices.ToBool(mouseRButtonDenied) && Input.GetKeyDown(KeyCode.Mouse1);
	}

	public virtual bool MouseClick1Pressed()
	{
		if (fakeLClick)
		{
			return true;
		}
		return !RuntimeServices.ToBool(mouseLButtonDenied) && Input.GetKey(KeyCode.Mouse0);
	}

	public virtual bool MouseClick2Pressed()
	{
		if (fakeRClick)
		{
			return true;
		}
		return !RuntimeServices.ToBool(mouseRButtonDenied) && Input.GetKey(KeyCode.Mouse1);
	}

	/// <summary>
	/// The getters return the live list references, so a caller's changes alter the manager's own
	/// lists; any of them can be null before its first Add call.
	/// </summary>
	public virtual Array GetCompanions()
	{
		return companions;
	}

	public virtual Array GetEnemies()
	{
		return enemies;
	}

	public virtual Array GetNeutrals()
	{
		return neutrals;
	}

	public virtual Array GetItems()
	{
		return items;
	}

	public virtual Array GetContainers()
	{
		return containers;
	}

	/// <summary>
	/// Turns on the selection highlight for every non-null container that is visible and mouse
	/// checkable.
	/// </summary>
	public virtual void turnOnContainersSelection()
	{
		if (containers == null)
		{
			return;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(containers);
		while (enumerator.MoveNext())
		{
			object container = enumerator.Current;
			if (!RuntimeServices.EqualityOperator(container, null) && ContainerIsCheckable((GameObject)RuntimeServices.Coerce(container, typeof(GameObject))))
			{
				object selectionComponent = UnityScript.Lang.UnityRuntimeServices.Invoke(container, "GetComponent", new object[1] { typeof(EntitySelection) }, typeof(MonoBehaviour));
				if (!(selectionComponent is EntitySelection))
				{
					selectionComponent = RuntimeServices.Coerce(selectionComponent, typeof(EntitySelection));
				}
				EntitySelection entitySelection = (EntitySelection)selectionComponent;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, container);
				entitySelection.TurnOn();
			}
		}
	}

	public virtual void turnOffContainersSelection()
	{
		if (containers == null)
		{
			return;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(containers);
		while (enumerator.MoveNext())
		{
			object container = enumerator.Current;
			if (!RuntimeServices.EqualityOperator(container, null) && ContainerIsCheckable((GameObject)RuntimeServices.Coerce(container, typeof(GameObject))))
			{
				object selectionComponent = UnityScript.Lang.UnityRuntimeServices.Invoke(container, "GetComponent", new object[1] { typeof(EntitySelection) }, typeof(MonoBehaviour));
				if (!(selectionComponent is EntitySelection))
				{
					selectionComponent = RuntimeServices.Coerce(selectionComponent, typeof(EntitySelection));
				}
				EntitySelection entitySelection = (EntitySelection)selectionComponent;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, container);
				entitySelection.TurnOff();
			}
		}
	}

	/// <summary>
	/// Each Close method hides its window only when the instance exists and the window is showing.
	/// </summary>
	public virtual void CloseInventory()
	{
		if (UInventory.getInstance() != null && UInventory.showInventory)
		{
			UInventory.getInstance().hide();
		}
	}

	public virtual void CloseSkillSheet()
	{
		if (USpellSheet.getInstance() != null && USpellSheet.getInstance().showSkillSheet)
		{
			USpellSheet.getInstance().hide();
		}
	}

	public virtual void CloseShop()
	{
		if (UShop.getInstance() != null && UShop.getInstance().showShop)
		{
			UShop.getInstance().hide();
		}
	}

	public virtual void CloseCharacterSheet()
	{
		if (UCharacterSheet.getInstance() != null && UCharacterSheet.getInstance().showCharacterSheet)
		{
			UCharacterSheet.getInstance().hide();
		}
	}

	public virtual void CloseQuestLog()
	{
		if (UQuestLog.getInstance() != null && UQuestLog.getInstance().showQuestLog)
		{
			UQuestLog.getInstance().hide();
		}
	}

	/// <summary>
	/// Closes the inventory, skill sheet, shop, character sheet and quest log, in that order.
	/// </summary>
	public virtual void CloseAllSheets()
	{
		CloseInventory();
		CloseSkillSheet();
		CloseShop();
		CloseCharacterSheet();
		CloseQuestLog();
	}

	/// <summary>
	/// An open shop closes every sheet, not just the shop.
	/// </summary>
	public virtual void CheckAndCloseShopIfOpen()
	{
		if (UShop.getInstance() != null && UShop.getInstance().showShop)
		{
			CloseAllSheets();
		}
	}
}
