/*
 * Runs the quest scripts of a level and carries out what they ask of the game world.
 * onScriptCondition tests a condition and onScriptEvent performs an action; each takes an int
 * array whose first element picks the case, plus the index of a script in scripts. Portal records
 * are kept in activePortals by map type and map id and become scene objects in spawnPortals, while
 * entities are found through a tag table filled by reportEntityTag. The static QS holds the live
 * instance that every static helper goes through. changeLevel arms a flag so that Update finishes
 * level setup once the world and UI exist, and after that Update ticks every script each frame.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class QuestSystem : IScriptable
{
	/// <summary>
	/// Colors assigned in the constructor for dialogue text and for the names of individual
	/// speakers. Several speakers share one value; for example, nine of the name colors are set to
	/// 0.375, 0.375, 1.0.
	/// </summary>
	public Color dialogueTextColor;
	public Color barNameColor;
	public Color lordGraytailNameColor;
	public Color phillNameColor;
	public Color emmettBNameColor;
	public Color blackDeathNameColor;
	public Color sirBickleNameColor;
	public Color wizzaNameColor;
	public Color angieNameColor;
	public Color maxNameColor;
	public Color charlesNameColor;
	public Color sirBuckNameColor;
	public Color townConstableNameColor;
	public Color sirGuyNameColor;
	public Color gretchenNameColor;
	public Color natalieNameColor;
	public Color brandonNameColor;
	public Color liamNameColor;
	/// <summary>
	/// Text tables are read as table[script index].texts[group].texts[entry], and the result is a
	/// key passed to TextManager.Get().Text. texts feeds SET_QUEST_TEXT, logtexts feeds LOG_NAME
	/// and LOG_DESC, and logtextsMaps feeds LOG_NAMEMAP.
	/// </summary>
	public QuestString[]  texts;
	public QuestString[]  logtexts;
	public QuestString[]  logtextsMaps;
	/// <summary>
	/// Tutorial id n is shown from index n - 1 by TUTORIAL_SHOW, so id 1 uses tutorials[0].
	/// </summary>
	public Texture[]  tutorials;
	/// <summary>
	/// Prototype objects indexed by entity id. Spawn events clone entities[id].gameObject, except
	/// that an id equal to EID_PLAYER makes them use the live player object instead.
	/// </summary>
	public EntityMain[]  entities;
	public float  charsPerSecond;
	public float  baseTextDelay;
	public GameObject  questDialogPrefab;
	public UToolTip  questDialog;
	/// <summary>
	/// Indexed by the sign id that the SIGN_ON events pass along with the target entity.
	/// </summary>
	public SignPrefab[]  signPrefab;
	/// <summary>
	/// Read by the PLAYER_TALKING and PLAYER_TALKING_TO conditions; eraseStatics clears both.
	/// </summary>
	[System.NonSerialized]
	public static bool  playerTalking;
	[System.NonSerialized]
	public static EntityMain  playerTalkingTo;
	[System.NonSerialized]
	public static QuestSystem  QS;
	/// <summary>
	/// When set, the first two scripts start from DebugGuiScript.startingQuest1 and startingQuest2
	/// instead of the saved quest id; setSaveQuestData clears each flag once it has been applied.
	/// </summary>
	[System.NonSerialized]
	public static bool  hackStartingQuest1;
	[System.NonSerialized]
	public static bool  hackStartingQuest2;
	[System.NonSerialized]
	public static Hashtable  scenesNames;
	[System.NonSerialized]
	static int  destroyVillage = 0;
	[System.NonSerialized]
	public static PortalData  portalDataRef;
	[System.NonSerialized]
	public static PortalData  backToThePortalDataRef;
	[System.NonSerialized]
	public static bool  comingFromToonSelect;
	/// <summary>
	/// Each tutorialTip flag becomes true once TUTORIAL_SHOW has processed its id, which makes
	/// tutorialTodo report that tip as done.
	/// </summary>
	[System.NonSerialized]
	public static bool  tutorialTipWelcome;
	[System.NonSerialized]
	public static bool  tutorialTipTalk;
	[System.NonSerialized]
	public static bool  tutorialTipQuestlog;
	[System.NonSerialized]
	public static bool  tutorialTipCombat;
	[System.NonSerialized]
	public static bool  tutorialTipHit;
	[System.NonSerialized]
	public static bool  tutorialTipItem;
	[System.NonSerialized]
	public static bool  tutorialTipQuickbar;
	[System.NonSerialized]
	public static bool  tutorialTipLevelup;
	/// <summary>
	/// Read directly by the FIRST_COMBAT through FIRST_LEVELUP conditions; eraseStatics resets them
	/// to false.
	/// </summary>
	[System.NonSerialized]
	public static bool  firstCombat;
	[System.NonSerialized]
	public static bool  firstHit;
	[System.NonSerialized]
	public static bool  firstItem;
	[System.NonSerialized]
	public static bool  firstQuickbar;
	[System.NonSerialized]
	public static bool  firstLevelup;
	/// <summary>
	/// startedFirstTime stays false until the first changeLevel, so Update does nothing before
	/// then; needStart marks a level whose setup is still pending.
	/// </summary>
	bool  startedFirstTime;
	/// <summary>
	/// The script whose saved scriptId is 0, or the new script created when there is no save data.
	/// </summary>
	QuestScript mainQuest;
	QuestLoguer questLogs;
	/// <summary>
	/// Dirty flag for the quest log UI. Log events and countKill set it, and questLogsUpdated
	/// clears it.
	/// </summary>
	public bool  questLogsChanged;
	bool  needStart;
	/// <summary>
	/// Maps entity tag to EntityMain. reportEntityTag overwrites an entry that has the same tag,
	/// and resetLevel replaces the whole table.
	/// </summary>
	Hashtable entityTags;
	/// <summary>
	/// Two-level table: map type, then map id, then a UnityScript Array of PortalData; spawnPortals
	/// reads the list for the current mapType and mapID.
	/// </summary>
	public Hashtable  activePortals;
	/// <summary>
	/// Every PortalData whose spawned flag spawnPortals has set, kept so that resetSpawnedPortals
	/// can clear those flags again.
	/// </summary>
	UnityScript.Lang.Array spawnedPortals;
	/// <summary>
	/// Pending player placement written by setPlayerSpawn and consumed once by realStartLevel.
	/// </summary>
	bool  playerNeedTelep;
	eRoomType  playerToRoomId;
	float  playerToX;
	float  playerToZ;
	int  playerToTag;
	bool  playerFromSky;
	[System.NonSerialized]
	public static bool  hack_expansion_2;
	/// <summary>
	/// -1 until a map is set; eraseStatics puts mapType back to 0, not -1.
	/// </summary>
	[System.NonSerialized]
	public static int  mapType = -1;
	[System.NonSerialized]
	public static int  mapID = -1;
	/// <summary>
	/// The last arguments given to getSceneName, or -1 after eraseStatics.
	/// </summary>
	[System.NonSerialized]
	public static int  lastAskedScene_World = -1;
	[System.NonSerialized]
	public static int  lastAskedScene_Level = -1;
	public string[]  mapNames;
	/// <summary>
	/// QuestScript instances; a script number used by the condition and event handlers is an index
	/// into this list, and save data keeps the same order.
	/// </summary>
	public UnityScript.Lang.Array  scripts;
	/// <summary>
	/// Index of the script currently being served; it also selects the row in texts, logtexts and
	/// logtextsMaps.
	/// </summary>
	int  curScript;
	/// <summary>
	/// Always false, so Update waits only on Generator.generated.
	/// </summary>
	public static bool  isTown()
	{
		return false;
	}
	[System.NonSerialized]
	public static bool  tutorialActive = true;
	[System.NonSerialized]
	public static int  EID_PLAYER = (255);
	[System.NonSerialized]
	public static int  EID_PORTAL2 = (100);
	[System.NonSerialized]
	public static float  PORTAL_ROTATION = (157);
	[System.NonSerialized]
	public static bool  MUST_SPAWN_COMPANION;
	public UnityScript.Lang.Array  companions;
	/// <summary>
	/// Index into entities of the portal prototype used by spawnPortals.
	/// </summary>
	[System.NonSerialized]
	public static int  EID_PORTAL;
	/// <summary>
	/// Set together by SPAWN_QUEST_PORTAL_SET_PLACE, with coordinates converted from tenths of a
	/// unit.
	/// </summary>
	[System.NonSerialized]
	public static bool  SpawnQuestPortal_FixNextPosition = false;
	[System.NonSerialized]
	public static float  SpawnQuestPortal_X = 0;
	[System.NonSerialized]
	public static float  SpawnQuestPortal_Z = 0;
	/// <summary>
	/// Makes the REGISTERED condition pass for a guest; CREATEACCOUNT clears it.
	/// </summary>
	[System.NonSerialized]
	public static bool  dontwanttosignin = false;
	
	public QuestSystem() : base()
	{
		// 7/8 = 0.875 on each channel, a light gray.
		this.dialogueTextColor = new Color(7.0f / 8.0f, 7.0f / 8.0f, 7.0f / 8.0f);
		this.barNameColor = new Color(0.25f, 1.0f, 0.25f);
		this.lordGraytailNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.phillNameColor = new Color(1.0f, 0.0f, 1.0f);
		this.emmettBNameColor = new Color(1.0f, 0.0f, 1.0f);
		this.blackDeathNameColor = new Color(1.0f, 1.0f, 0);
		this.sirBickleNameColor = new Color(1.0f, 1.0f, 0);
		this.wizzaNameColor = new Color(1.0f, 1.0f, 0);
		this.angieNameColor = new Color(1.0f, 0.5f, 0);
		this.maxNameColor = new Color(1.0f, 1.0f, 1.0f);
		this.charlesNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.sirBuckNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.townConstableNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.sirGuyNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.gretchenNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.natalieNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.brandonNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.liamNameColor = new Color(0.375f, 0.375f, 1.0f);
		this.charsPerSecond = 30;
		this.baseTextDelay = 1.5f;
		return;
	}
	
	public override void  Awake()
	{
		// A scene load can create a second instance while the previous one still exists. The old
		// object is disabled, deactivated and destroyed, and all statics are reset before this
		// instance's Start claims QS.
		if (QS != null)
		{
			QS.enabled = false;
			QS.gameObject.active = false;
			MonoBehaviour.Destroy(QS.gameObject);
			eraseStatics();
		}
		return;
	}
	
	public override void  Start()
	{
		// Start must run before any static helper is used, because setSaveQuestData and the portal
		// helpers add to the lists created here.
		QS = this;
		this.questLogs = new QuestLoguer();
		this.companions = new UnityScript.Lang.Array();
		this.scripts = new UnityScript.Lang.Array();
		this.entityTags = new Hashtable();
		this.activePortals = new Hashtable();
		this.spawnedPortals = new UnityScript.Lang.Array();
		this.playerNeedTelep = false;
		this.playerToRoomId = eRoomType.NONE_ROOM;
		this.needStart = false;
		// Three worlds of ten levels each under the key world << 8 | level: world 0 is Garden
		// (keys 0 to 9), world 1 is Fire (256 to 265), and world 2 is Dead (512 to 521). For
		// example, world 1, level 3 gives 259.
		QuestSystem.scenesNames = new Hashtable();
		QuestSystem.scenesNames.Add(0, "Garden");
		QuestSystem.scenesNames.Add(1, "Garden");
		QuestSystem.scenesNames.Add(2, "Garden");
		QuestSystem.scenesNames.Add(3, "Garden");
		QuestSystem.scenesNames.Add(4, "Garden");
		QuestSystem.scenesNames.Add(5, "Garden");
		QuestSystem.scenesNames.Add(6, "Garden");
		QuestSystem.scenesNames.Add(7, "Garden");
		QuestSystem.scenesNames.Add(8, "Garden");
		QuestSystem.scenesNames.Add(9, "Garden");
		QuestSystem.scenesNames.Add(256, "Fire");
		QuestSystem.scenesNames.Add(257, "Fire");
		QuestSystem.scenesNames.Add(258, "Fire");
		QuestSystem.scenesNames.Add(259, "Fire");
		QuestSystem.scenesNames.Add(260, "Fire");
		QuestSystem.scenesNames.Add(261, "Fire");
		QuestSystem.scenesNames.Add(262, "Fire");
		QuestSystem.scenesNames.Add(263, "Fire");
		QuestSystem.scenesNames.Add(264, "Fire");
		QuestSystem.scenesNames.Add(265, "Fire");
		QuestSystem.scenesNames.Add(512, "Dead");
		QuestSystem.scenesNames.Add(513, "Dead");
		QuestSystem.scenesNames.Add(514, "Dead");
		QuestSystem.scenesNames.Add(515, "Dead");
		QuestSystem.scenesNames.Add(516, "Dead");
		QuestSystem.scenesNames.Add(517, "Dead");
		QuestSystem.scenesNames.Add(518, "Dead");
		QuestSystem.scenesNames.Add(519, "Dead");
		QuestSystem.scenesNames.Add(520, "Dead");
		QuestSystem.scenesNames.Add(521, "Dead");
		return;
	}
	
	public override string  GetMapName()
	{
		// mapType must be a valid index into mapNames, so this cannot be used while it is still
		// -1. The id is shown one-based: mapType 2 with mapID 0 yields mapNames[2] followed by "
		// 1".
		return this.mapNames[QuestSystem.mapType] + " " + (QuestSystem.mapID + 1);
	}
	
	public override void  Update()
	{
		if (this.startedFirstTime)
		{
			// While setup is pending, scripts are not ticked. The frame that completes setup also
			// skips the script tick, so scripts first run on the following frame.
			if (this.needStart)
			{
				// Setup waits until the entity manager exists, the level generator has finished,
				// and the UI root is available for the quest dialog.
				if ((bool)EntityManager.getManager() && (Generator.generated || isTown()))
				{
					if ((bool)UGUI.root)
					{
						this.realStartLevel();
					}
				}
			}
			else
			{
				int i = 0;
				// The count is read on every pass, so a script added by SCRIPT_LOAD during this
				// loop is ticked in the same frame.
				for (; i < this.scripts.Count; )
				{
					(this.scripts[i] as QuestScript).update();
					i++;
				}
			}
		}
		return;
	}
	
	/// <summary>
	/// Returns all static state to its initial values so that a fresh QuestSystem starts clean. QS
	/// becomes null here, so static helpers must not be called until the next Start.
	/// </summary>
	public static void  eraseStatics()
	{
		QuestSystem.mapType = 0;
		QuestSystem.mapID = -1;
		QuestSystem.playerTalking = false;
		QuestSystem.playerTalkingTo = null;
		QuestSystem.QS = null;
		QuestSystem.scenesNames = null;
		QuestSystem.destroyVillage = 0;
		QuestSystem.portalDataRef = null;
		QuestSystem.backToThePortalDataRef = null;
		QuestSystem.lastAskedScene_World = -1;
		QuestSystem.lastAskedScene_Level = -1;
		QuestSystem.tutorialActive = true;
		QuestSystem.tutorialTipWelcome = false;
		QuestSystem.tutorialTipTalk = false;
		QuestSystem.tutorialTipQuestlog = false;
		QuestSystem.tutorialTipCombat = false;
		QuestSystem.tutorialTipHit = false;
		QuestSystem.tutorialTipItem = false;
		QuestSystem.tutorialTipQuickbar = false;
		QuestSystem.tutorialTipLevelup = false;
		QuestSystem.firstCombat = false;
		QuestSystem.firstHit = false;
		QuestSystem.firstItem = false;
		QuestSystem.firstQuickbar = false;
		QuestSystem.firstLevelup = false;
		return;
	}
	
	public static int  GetDestroyVillage()
	{
		return QuestSystem.destroyVillage;
	}
	
	public static QuestSystem  getQuestSystem()
	{
		return QuestSystem.QS;
	}
	
	/// <summary>
	/// Builds one record per script, in the same order as scripts, holding the script id, the
	/// current quest level, the script variables and the kill counters. setSaveQuestData relies on
	/// this order for its first two entries.
	/// </summary>
	public static SaveQuestData[]  getSaveQuestData()
	{
		SaveQuestData[] sd = new SaveQuestData[QuestSystem.QS.scripts.Count];
		int i = 0;
		for (; i < sd.Length; )
		{
			sd[i] = new SaveQuestData();
			// These members are reached through the UnityScript runtime by name, so a member that
			// is missing or renamed fails only at run time.
			sd[i].scriptId = (int)UnityScript.Lang.UnityRuntimeServices.GetProperty(QuestSystem.QS.scripts[i], "scriptNumer");
			sd[i].lastQuestId = (int)UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(QuestSystem.QS.scripts[i], "scriptMe"), "getLevel", new object[] {  }, typeof(MonoBehaviour));
			sd[i].lastQuestData = (int[])UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(QuestSystem.QS.scripts[i], "scriptMe"), "getVars", new object[] {  }, typeof(MonoBehaviour));
			sd[i].lastQuestKillData = (int[])UnityScript.Lang.UnityRuntimeServices.Invoke(QuestSystem.QS.scripts[i], "getKillsSaveData", new object[] {  }, typeof(MonoBehaviour));
			i++;
		}
		return sd;
	}
	
	/// <summary>
	/// Rebuilds the script list from save records and works out destroyVillage. It adds to the
	/// existing scripts list, so it expects the list created by Start, not one that already holds
	/// scripts.
	/// </summary>
	public static void  setSaveQuestData(SaveQuestData[] sd)
	{
		QuestSystem.destroyVillage = 0;
		// With no save data, only the main script 0 is created. It starts at quest 0 unless the
		// debug starting quest is enabled, and hackStartingQuest1 is not cleared on this path.
		if (sd.Length == 0)
		{
			int startingQuest = !QuestSystem.hackStartingQuest1 ? 0 : DebugGuiScript.startingQuest1;
			QuestSystem.QS.mainQuest = new QuestScript(0, startingQuest);
			QuestSystem.QS.scripts.Add(QuestSystem.QS.mainQuest);
			// Starting quests 3, 4, 5 and 6 mean the village is destroyed; for example, 2 gives 0
			// and 3 gives 1.
			if (startingQuest > 2 && startingQuest < 7)
			{
				QuestSystem.destroyVillage = 1;
			}
		}
		else
		{
			int i = 0;
			for (; i < sd.Length; )
			{
				QuestScript newScript = null;
				// Only the first two records can take the debug override, and each override flag
				// is consumed here so that it applies once.
				if (i == 0)
				{
					newScript = new QuestScript(sd[i].scriptId, !QuestSystem.hackStartingQuest1 ? sd[i].lastQuestId : DebugGuiScript.startingQuest1);
					QuestSystem.hackStartingQuest1 = false;
				}
				else if (i == 1)
				{
					newScript = new QuestScript(sd[i].scriptId, !QuestSystem.hackStartingQuest2 ? sd[i].lastQuestId : DebugGuiScript.startingQuest2);
					QuestSystem.hackStartingQuest2 = false;
				}
				else
				{
					newScript = new QuestScript(sd[i].scriptId, sd[i].lastQuestId);
				}
				QuestSystem.QS.scripts.Add(newScript);
				// Saved variables and kill counters are restored after the script has been added
				// to the list.
				newScript.scriptMe.setVars(sd[i].lastQuestData);
				newScript.setKillsSaveData(sd[i].lastQuestKillData);
				if (sd[i].scriptId == 0)
				{
					QuestSystem.QS.mainQuest = newScript;
				}
				// The destroyed-village check uses only the first record, and only when its
				// starting quest falls between 3 and 6.
				if (i == 0 && newScript.startingQuest > 2 && newScript.startingQuest < 7)
				{
					QuestSystem.destroyVillage = 1;
				}
				i++;
			}
		}
		// A negative type skips the per-script kill counting, so this call only refreshes the kill
		// totals shown in the quest logs from the restored counters and marks the logs as changed.
		QuestSystem.QS.countKill(-1, 0, 0);
		return;
	}
	
	public static QuestLogData[]  getQuestLogs()
	{
		return QuestSystem.QS.questLogs.getQuestLogs();
	}
	
	public static bool  questLogsHasChanged()
	{
		return QuestSystem.QS.questLogsChanged;
	}
	
	public static void  questLogsUpdated()
	{
		QuestSystem.QS.questLogsChanged = false;
		return;
	}
	
	/// <summary>
	/// The quest log records the portal request, and spawnPortals(null) then creates any unspawned
	/// portals of the current map, making the new portal the last spawned entity of every script.
	/// </summary>
	public static void  spawnPortal(int questId)
	{
		QuestSystem.QS.questLogs.spawnPortal(questId);
		QuestSystem.QS.spawnPortals(null);
		return;
	}
	
	public static void  spawnPortalSPECIFIC(int mapType)
	{
		QuestSystem.QS.questLogs.spawnPortalSPECIFIC(mapType);
		QuestSystem.QS.spawnPortals(null);
		return;
	}
	
	public static void  spawnTownPortal(bool newport)
	{
		QuestSystem.QS.questLogs.spawnTownPortal(newport);
		QuestSystem.QS.spawnPortals(null);
		return;
	}
	
	public static string  getSceneName(int world, int level)
	{
		QuestSystem.lastAskedScene_World = world;
		QuestSystem.lastAskedScene_Level = level;
		// Unlisted combinations return null, since a missing Hashtable key yields null and the
		// cast with as keeps it null.
		object o = QuestSystem.scenesNames[world << 8 | level];
		return o as string;
	}
	
	/// <summary>
	/// Clones the entity prototype at index 1 at a fixed point with no parent, so its yaw is
	/// exactly PORTAL_ROTATION (157). It then tags the clone 1000 and sets companion option 2
	/// through setEntityProperty before marking the Symeria component as working with the player.
	/// </summary>
	public override void  HackCompanionAT()
	{
		int positionEid = 1;
		GameObject guide = this.entities[positionEid].gameObject;
		GameObject go = (MonoBehaviour.Instantiate(guide) as GameObject);
		go.transform.parent = null;
		go.transform.position = new Vector3(9.7f, 0.1f, 7.3f);
		float desiredRotation = QuestSystem.PORTAL_ROTATION + (!go.transform.parent ? 0 : go.transform.parent.rotation.eulerAngles.y);
		Quaternion rotation = go.transform.rotation;
		Vector3 euler = rotation.eulerAngles;
		euler.y = desiredRotation;
		rotation.eulerAngles = euler;
		go.transform.rotation = rotation;
		int[] args;
		// Each array is a setEntityProperty command: selector 1 assigns tag 1000, and selector 3
		// with option 2 calls CompanionContinueWorkingWithPlayer.
		args = (new int[] { 1, 1000 });
		this.setEntityProperty(((go.GetComponent(typeof(EntityMain))) as EntityMain), args);
		args = (new int[] { 3, 2 });
		this.setEntityProperty(((go.GetComponent(typeof(EntityMain))) as EntityMain), args);
		Symeria companion = (go.GetComponent(typeof(Symeria)) as Symeria);
		companion.workingWithPlayer = true;
		return;
	}
	
	/// <summary>
	/// Evaluates a single condition for the script at index scriptNumber. It returns false for a
	/// condition value it does not handle, and it stores curScript for use by later text lookups.
	/// </summary>
	public override bool  onScriptCondition(int[] @params, int scriptNumber)
	{
		this.curScript = scriptNumber;
		QuestScript script = (this.scripts[this.curScript] as QuestScript);
		bool result = false;
		switch ((eCondition)@params[0])
		{
			case eCondition.GET_CURRENT_MAP:
			{
				// Matches only when both the map type and the map id equal the current statics.
				result = (QuestSystem.mapType == @params[1] && QuestSystem.mapID == @params[2]);
				break;
			}
			case eCondition.PLAYER_TALKING:
			{
				result = QuestSystem.playerTalking;
				break;
			}
			case eCondition.PLAYER_TALKING_TO:
			{
				EntityMain entity = this.getEntityByTag(@params[1]);
				// False when the tag is not registered, even if the player is talking to someone
				// else.
				result = (bool)entity && entity == QuestSystem.playerTalkingTo;
				break;
			}
			case eCondition.ENTITY_STATE:
			{
				result = this.checkEntityState(this.getEntityByTag(@params[1]), (eEntityState)@params[2]);
				break;
			}
			// Kill conditions compare against a count threshold in params[1]. With two or three
			// elements the script's total kill count is used. With four, all kills recorded under
			// type params[2] and subtype params[3] are summed. With five, one exact subsubtype
			// count params[4] is used.
			case eCondition.KILLCOUNT_SPECIFIC:
			{
				if (@params.Length == 2)
				{
					result = (script.killCount >= @params[1]);
				}
				else if (@params.Length == 3)
				{
					result = (script.killCount >= @params[1]);
				}
				else if (@params.Length == 4)
				{
					// killCountSpecific nests Hashtables as type, then subtype, then subsubtype to
					// a count. For example, counts 2 and 3 under one subtype sum to 5, which meets
					// a threshold of 5.
					if (script.killCountSpecific.ContainsKey(@params[2]) && (script.killCountSpecific[@params[2]] as Hashtable).ContainsKey(@params[3]))
					{
						int finalHit = 0;
						foreach (DictionaryEntry K in (script.killCountSpecific[@params[2]] as Hashtable)[@params[3]] as Hashtable)
						{
							finalHit = finalHit + (int)K.Value;
						}
						result = (finalHit >= @params[1]);
					}
				}
				else
				{
					// Every level of the nested table is checked before the count is read, so an
					// unseen combination yields false instead of a lookup on null.
					result = (script.killCountSpecific.ContainsKey(@params[2]) && (script.killCountSpecific[@params[2]] as Hashtable).ContainsKey(@params[3]) && ((script.killCountSpecific[@params[2]] as Hashtable)[@params[3]] as Hashtable).ContainsKey(@params[4]) && (int)((script.killCountSpecific[@params[2]] as Hashtable)[@params[3]] as Hashtable)[@params[4]] >= @params[1]);
				}
				break;
			}
			case eCondition.ITEM_PICKED_UP:
			{
				if (@params.Length == 2)
				{
					// The script's itemsLog, linked by LOG_ITEMCOUNT, is passed along with the
					// item id, plus a second value when the condition has three elements.
					result = PlayerInventory.getInventory().hasItem(@params[1], script.itemsLog);
				}
				else
				{
					result = PlayerInventory.getInventory().hasItem(@params[1], @params[2], script.itemsLog);
				}
				break;
			}
			case eCondition.ITEM_USED:
			{
				int UId = @params[1];
				// True only when the item id has been recorded as used since the last
				// RESTART_ITEMS_USED.
				result = script != null && script.itemUsed != null && script.itemUsed.ContainsKey(UId) && (bool)script.itemUsed[UId];
				break;
			}
			case eCondition.ENTITY_ON_RANGE:
			{
				int d = @params[1];
				int orig = @params[2];
				int target = @params[3];
				EntityMain originEntity = this.getEntityByTag(orig);
				EntityMain targetEntity = this.getEntityByTag(target);
				// Horizontal distance is compared squared against d * d, and the height difference
				// must stay under 5 units. For example, with d = 3, entities 2 units apart on x
				// and 2 on z pass, since 8 < 9.
				Vector3 rPos = originEntity.transform.position - targetEntity.transform.position;
				result = Mathf.Abs(rPos.y) < 5 && rPos.x * rPos.x + rPos.z * rPos.z < d * d;
				break;
			}
			case eCondition.PLAYER_LEVEL_UPS:
			{
				result = script.lvlUpsCount >= @params[1];
				break;
			}
			case eCondition.PLAYER_DEADS:
			{
				result = script.deadCount >= @params[1];
				break;
			}
			case eCondition.CHECK_ENTIY_TYPE:
			{
				EntityMain entity = this.getEntityByTag(@params[1]);
				if (@params.Length == 3)
				{
					result = (entity).entityType == @params[2];
				}
				else if (@params.Length == 4)
				{
					result = (entity).entityType == @params[2] && (entity).entitySubType == @params[3];
				}
				else
				{
					result = (entity).entityType == @params[2] && (entity).entitySubType == @params[3] && (entity).entitySubSubType == @params[4];
				}
				break;
			}
			case eCondition.DIALOG_FINISH:
			{
				// A dialog counts as finished only when the dialog widget is hidden and no further
				// dialogs are queued for this script.
				result = (!questDialog.gameObject.active && script.dialogsToShow.Count == 0);
				break;
			}
			case eCondition.QUEST_TEXT_FINISH:
			{
				result = !guiRefresher.getGuiRefresher().questText.parent.gameObject.active;
				break;
			}
			case eCondition.STARTING_QUEST:
			{
				// Strictly greater: a threshold of 2 passes for starting quest 3 but not for 2.
				result = script.startingQuest > @params[1];
				break;
			}
			case eCondition.MOVE_END:
			{
				EntityMain e = this.getEntityByTag(@params[1]);
				result = e.ArrivesToDestiny();
				break;
			}
			case eCondition.PLAYER_SUBTYPE:
			{
				EntityMain e = (PlayerController.getPlayer().GetComponent(typeof(EntityMain)) as EntityMain);
				result = e.entitySubType == @params[1];
				break;
			}
			case eCondition.PLAYER_SUBSUBTYPE:
			{
				EntityMain e = (PlayerController.getPlayer().GetComponent(typeof(EntityMain)) as EntityMain);
				result = e.entitySubSubType == @params[1];
				break;
			}
			case eCondition.TUTORIAL_TODO:
			{
				int id = @params[1];
				result = this.tutorialTodo(id);
				break;
			}
			case eCondition.TUTORIAL_TEXT_FINISH:
			{
				result = !guiRefresher.getGuiRefresher().tutorialContainer.gameObject.active;
				break;
			}
			case eCondition.FIRST_COMBAT:
			{
				result = QuestSystem.firstCombat;
				break;
			}
			case eCondition.FIRST_HIT:
			{
				result = QuestSystem.firstHit;
				break;
			}
			case eCondition.FIRST_ITEM:
			{
				result = QuestSystem.firstItem;
				break;
			}
			case eCondition.FIRST_QUICKBAR:
			{
				result = QuestSystem.firstQuickbar;
				break;
			}
			case eCondition.FIRST_LEVELUP:
			{
				result = QuestSystem.firstLevelup;
				break;
			}
			case eCondition.DISTANCE_TO_PLAYER:
			{
				EntityMain pointTarget = this.getEntityByTag(@params[1]);
				result = false;
				if (pointTarget)
				{
					GameObject player = PlayerController.getPlayer();
					if (player)
					{
						// params[2] is compared with the squared x/z distance, so 25 means within
						// 5 units. It is false when the tagged entity or the player is missing.
						float desiredDistance = @params[2];
						float deltaX = pointTarget.transform.position.x - player.transform.position.x;
						float deltaZ = pointTarget.transform.position.z - player.transform.position.z;
						result = desiredDistance > deltaX * deltaX + deltaZ * deltaZ;
					}
				}
				break;
			}
			case eCondition.GUEST_PLAYER:
			{
				result = Persistenciator.IsGuestPlayer();
				break;
			}
			case eCondition.REGISTERED:
			{
				// A guest passes only after choosing not to sign in, and a registered player
				// always passes.
				result = QuestSystem.dontwanttosignin || !Persistenciator.IsGuestPlayer();
				break;
			}
			case eCondition.EXPANSIONQUEST:
			{
				// Only a value of 1 checks the expansion flag; any other value always passes.
				result = @params[1] != 1 || ProjectManager.Get().expansionQuest1;
				break;
			}
			case eCondition.PLAYERLEVEL:
			{
				PlayerController pc = (PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController);
				// Passes when the player's level is at least params[1].
				result = (bool)pc && @params[1] <= pc.components.level;
				break;
			}
			case eCondition.HACK_QUEST_EXP2:
			{
				int should = @params[1];
				// A value of 0 asks for the flag to be off, and any other value asks for it to be
				// on.
				if (should == 0)
				{
					result = !QuestSystem.hack_expansion_2;
				}
				else
				{
					result = QuestSystem.hack_expansion_2;
				}
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Returns true for ids outside 1 to 8. For those ids, it returns true only while tutorials are
	/// active and the matching tip has not been marked as shown.
	/// </summary>
	public override bool  tutorialTodo(int tutoId)
	{
		bool result = true;
		switch (tutoId)
		{
			case 1:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipWelcome);
				break;
			}
			case 2:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipTalk);
				break;
			}
			case 3:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipQuestlog);
				break;
			}
			case 4:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipCombat);
				break;
			}
			case 5:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipHit);
				break;
			}
			case 6:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipItem);
				break;
			}
			case 7:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipQuickbar);
				break;
			}
			case 8:
			{
				result = (QuestSystem.tutorialActive && !QuestSystem.tutorialTipLevelup);
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Performs one scripted action for the script at index scriptNumber, and records it in
	/// curScript so that text lookups read that script's rows. Many actions act on
	/// script.lastSpawnEntity, which spawn events set, so the order of events within a script
	/// matters.
	/// </summary>
	public override void  onScriptEvent(int[] @params, int scriptNumber)
	{
		this.curScript = scriptNumber;
		QuestScript script = (this.scripts[this.curScript] as QuestScript);
		switch ((eEvent)@params[0])
		{
			case eEvent.SPAWN_ENTITY_ON_POS:
			{
				int spawnEid = @params[1];
				GameObject originator = null;
				if (spawnEid == QuestSystem.EID_PLAYER)
				{
					originator = PlayerController.getPlayer();
				}
				else
				{
					originator = this.entities[spawnEid].gameObject;
				}
				// Coordinates are given in tenths of a unit, so 125, 5, -30 becomes (12.5, 0.5,
				// -3.0). A zero vector spawns nothing, although the position-fix flag has already
				// been set.
				Vector3 positionToSpawn = new Vector3((float)(@params[2]) / 10, (float)(@params[3]) / 10, (float)(@params[4]) / 10);
				EntityPositionFix mecanicsSSFix = (originator.GetComponent(typeof(EntityPositionFix)) as EntityPositionFix);
				if (mecanicsSSFix)
				{
					mecanicsSSFix.needFix = true;
				}
				// The player is moved in place and companions are respawned around it. Any other
				// id is cloned under the EntityManager with its yaw set to PORTAL_ROTATION plus
				// the manager's yaw.
				if (positionToSpawn != Vector3.zero)
				{
					if (spawnEid == QuestSystem.EID_PLAYER)
					{
						script.lastSpawnEntity = originator;
						script.lastSpawnEntity.transform.position = positionToSpawn;
						CompanionManager.respawnCompanions();
					}
					else
					{
						script.lastSpawnEntity = (MonoBehaviour.Instantiate(originator, positionToSpawn, Quaternion.identity) as GameObject);
						script.lastSpawnEntity.transform.parent = EntityManager.getManager().gameObject.transform;
						float desiredRotation = QuestSystem.PORTAL_ROTATION + script.lastSpawnEntity.transform.parent.rotation.eulerAngles.y;
						Quaternion rotation = script.lastSpawnEntity.transform.rotation;
						Vector3 euler = rotation.eulerAngles;
						euler.y = desiredRotation;
						rotation.eulerAngles = euler;
						script.lastSpawnEntity.transform.rotation = rotation;
					}
				}
				break;
			}
			case eEvent.SPAWN_ENTITY_ON_ROOM:
			{
				int spawnEid = @params[1];
				if (spawnEid == QuestSystem.EID_PLAYER)
				{
					this.spawnEntityOnRoom(script, PlayerController.getPlayer(), (eRoomType)@params[2]);
				}
				else
				{
					this.spawnEntityOnRoom(script, this.entities[spawnEid].gameObject, (eRoomType)@params[2]);
				}
				break;
			}
			case eEvent.SET_PROPERTY_FOR_LAST_ENTITY:
			{
				// Drops the event id so the remaining array starts with the setEntityProperty
				// selector; for example, {SET_PROPERTY, 1, 42} becomes {1, 42}, which tags the
				// last entity 42.
				int[] nParams = new int[@params.Length - 1];
				int j = 1;
				for (; j < @params.Length; )
				{
					nParams[j - 1] = @params[j];
					j++;
				}
				this.setEntityProperty((script.lastSpawnEntity.GetComponent(typeof(EntityMain)) as EntityMain), nParams);
				break;
			}
			case eEvent.RESET_TRIGGER_ON_EXIT:
			{
				// Packs the current script step and trigger into one key, step << 8 | trigger;
				// step 2, trigger 5 gives 517.
				script.resetTriggerList.Add(script.scriptMe.script_current << 8 | script.scriptMe.currentTrigger);
				break;
			}
			case eEvent.SET_QUEST_TEXT:
			{
				// params[1] and params[2] choose the group and the entry within this script's row
				// of texts.
				guiRefresher.showQuestText(TextManager.Get().Text(this.texts[this.curScript].texts[@params[1]].texts[@params[2]]));
				break;
			}
			case eEvent.SPAWN_ENTITY_TO_ENTITY:
			{
				int positionEid = @params[2];
				EntityMain guide = null;
				// A guide tag of 0, or an unregistered tag, skips the event entirely.
				if (positionEid != 0)
				{
					guide = this.getEntityByTag(positionEid);
					if ((bool)guide)
					{
						int spawnEid = @params[1];
						GameObject go = null;
						if (spawnEid == QuestSystem.EID_PLAYER)
						{
							go = PlayerController.getPlayer();
						}
						else
						{
							go = this.entities[spawnEid].gameObject;
						}
						if (spawnEid == QuestSystem.EID_PLAYER)
						{
							script.lastSpawnEntity = go;
						}
						else
						{
							script.lastSpawnEntity = (MonoBehaviour.Instantiate(go) as GameObject);
							script.lastSpawnEntity.transform.parent = EntityManager.getManager().gameObject.transform;
						}
						// The spawn point starts 1 unit toward -x and +z from the guide and 0.1
						// above it, then AreaScript.getLocation adjusts it for the spawned object.
						Vector3 departurePosition = new Vector3(guide.transform.position.x - 1, guide.transform.position.y + 0.1f, guide.transform.position.z + 1);
						departurePosition = AreaScript.getLocation(script.lastSpawnEntity, departurePosition);
						script.lastSpawnEntity.transform.position = departurePosition;
						if (spawnEid != QuestSystem.EID_PLAYER)
						{
							float desiredRotation = QuestSystem.PORTAL_ROTATION + (!script.lastSpawnEntity.transform.parent ? 0 : script.lastSpawnEntity.transform.parent.rotation.eulerAngles.y);
							Quaternion rotation = script.lastSpawnEntity.transform.rotation;
							Vector3 euler = rotation.eulerAngles;
							euler.y = desiredRotation;
							rotation.eulerAngles = euler;
							script.lastSpawnEntity.transform.rotation = rotation;
						}
						else
						{
							CompanionManager.respawnCompanions();
						}
						EntityPositionFix mecanicsSSFix = (go.GetComponent(typeof(EntityPositionFix)) as EntityPositionFix);
						if (mecanicsSSFix)
						{
							mecanicsSSFix.needFix = true;
						}
					}
				}
				break;
			}
			case eEvent.LOOK_AT_ENTITY:
			{
				int targetEid = @params[1];
				if (targetEid != 0)
				{
					EntityMain target = this.getEntityByTag(targetEid);
					if ((bool)target)
					{
						BLookAtNearest bla = (PlayerController.getPlayer().GetComponentInChildren(typeof(BLookAtNearest)) as BLookAtNearest);
						// An optional second argument is passed to lookAt; without it, the
						// single-argument overload is used.
						if (@params.Length > 2)
						{
							bla.lookAt(target.transform.position, @params[2]);
						}
						else
						{
							bla.lookAt(target.transform.position);
						}
					}
				}
				break;
			}
			case eEvent.LOOK_AT_LAST_ENTITY:
			{
				BLookAtNearest bla = (PlayerController.getPlayer().GetComponentInChildren(typeof(BLookAtNearest)) as BLookAtNearest);
				if ((bool)script.lastSpawnEntity)
				{
					if (@params.Length > 1)
					{
						bla.lookAt(script.lastSpawnEntity.transform.position, @params[1]);
					}
					else
					{
						bla.lookAt(script.lastSpawnEntity.transform.position);
					}
				}
				break;
			}
			case eEvent.LOOK_END:
			{
				BLookAtNearest bla = (PlayerController.getPlayer().GetComponentInChildren(typeof(BLookAtNearest)) as BLookAtNearest);
				bla.endScript();
				break;
			}
			case eEvent.RESTART_KILLCOUNT:
			{
				script.killCount = 0;
				script.killCountSpecific = new Hashtable();
				break;
			}
			case eEvent.SET_DIALOG:
			{
				EntityMain passive = this.getEntityByTag(@params[1]);
				script.dialogsToShow.Add(new DialogData(this.curScript, @params[2], @params[3], passive != null ? passive.gameObject : null));
				// If the left mouse button is held while this is the only queued dialog, the same
				// dialog is queued a second time.
				if (Input.GetKey(KeyCode.Mouse0) && script.dialogsToShow.Count == 1)
				{
					script.dialogsToShow.Add(new DialogData(this.curScript, @params[2], @params[3], passive != null ? passive.gameObject : null));
				}
				break;
			}
			case eEvent.SET_DIALOG_LAST_ENTITY:
			{
				script.dialogsToShow.Add(new DialogData(this.curScript, @params[1], @params[2], script.lastSpawnEntity));
				if (Input.GetKey(KeyCode.Mouse0) && script.dialogsToShow.Count == 1)
				{
					script.dialogsToShow.Add(new DialogData(this.curScript, @params[1], @params[2], script.lastSpawnEntity));
				}
				break;
			}
			case eEvent.SPAWN_ENTITY_TO_DIFICULTY:
			{
				// Picks a random room among those with the requested difficulty, and does nothing
				// if none exist.
				Room[] rooms = Generator.getGenerator().getRoomsByDifficulty(@params[2]);
				if (rooms.Length != 0)
				{
					int proom = Utils.randomInt(0, rooms.Length - 1);
					int spawnEid = @params[1];
					GameObject originator = null;
					if (spawnEid == QuestSystem.EID_PLAYER)
					{
						originator = PlayerController.getPlayer();
					}
					else
					{
						originator = this.entities[spawnEid].gameObject;
					}
					// The player is parented under the EntityManager only while the room places
					// it, then detached again after positionEntity. Clones keep the manager as
					// their parent and get yaw PORTAL_ROTATION - 45, that is 112 degrees plus the
					// parent yaw.
					if (originator == PlayerController.getPlayer())
					{
						script.lastSpawnEntity = originator;
						script.lastSpawnEntity.transform.parent = EntityManager.getManager().transform;
						CompanionManager.respawnCompanions();
					}
					else
					{
						script.lastSpawnEntity = (MonoBehaviour.Instantiate(originator, new Vector3(0, 0, 0), Quaternion.identity) as GameObject);
						script.lastSpawnEntity.transform.parent = EntityManager.getManager().transform;
						float desiredRotation = QuestSystem.PORTAL_ROTATION - 45 + (!script.lastSpawnEntity.transform.parent ? 0 : script.lastSpawnEntity.transform.parent.rotation.eulerAngles.y);
						Quaternion rotation = script.lastSpawnEntity.transform.rotation;
						Vector3 euler = rotation.eulerAngles;
						euler.y = desiredRotation;
						rotation.eulerAngles = euler;
						script.lastSpawnEntity.transform.rotation = rotation;
					}
					rooms[proom].positionEntity(script.lastSpawnEntity);
					if (originator == PlayerController.getPlayer())
					{
						script.lastSpawnEntity.transform.parent = null;
					}
				}
				break;
			}
			case eEvent.RESTART_ITEMS_USED:
			{
				script.itemUsed.Clear();
				break;
			}
			case eEvent.REWARD:
			{
				int gold = @params[1];
				int groupId = @params[2];
				int npcs = @params[3];
				// Requests params[3] drops from group params[2], each entry built with 100 as its
				// second value. Returned objects that carry an ItemBehaviour are moved onto the
				// player and activated, and then the gold is given.
				DropGroupIdData[] dgid = new DropGroupIdData[npcs];
				int j = 0;
				for (; j < npcs; )
				{
					dgid[j] = new DropGroupIdData(groupId, 100);
					j++;
				}
				GameObject[] mecanics = DropSystemScript.getDropSystem().getItems(dgid, null, (PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).components.mainAttributesType);
				int k = 0;
				for (; k < mecanics.Length; )
				{
					GameObject dropped = mecanics[k];
					if ((bool)(dropped.GetComponent(typeof(ItemBehaviour)) as ItemBehaviour))
					{
						dropped.transform.position = PlayerController.getPlayer().transform.position;
						dropped.active = true;
					}
					k++;
				}
				PlayerInventory.getInventory().giveGold(gold);
				break;
			}
			case eEvent.ITEM_REMOVE:
			{
				int iid = @params[1];
				int val = @params[2];
				PlayerInventory.getInventory().removeItem(iid, val);
				break;
			}
			case eEvent.ITEM_ADD_TO_ENTITY:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				target.addDropGroup(@params[2]);
				break;
			}
			case eEvent.ITEM_ADD_TO_LAST_ENTITY:
			{
				(script.lastSpawnEntity.GetComponent(typeof(EntityMain)) as EntityMain).addDropGroup(@params[1]);
				break;
			}
			case eEvent.WAIT:
			{
				// The counter is only stored here; any pause based on it happens in the script.
				script.waitingCounter = @params[1];
				break;
			}
			case eEvent.MOVE_ENTITY_TO:
			{
				EntityMain scriptTarget = this.getEntityByTag(@params[1]);
				// Targets are in tenths, taken from params[2] and params[4]. The player uses the
				// player movement calls, while an NPC also gets its rest angle set to its next
				// turning angle.
				float targetX = (@params[2]) / 10.0f;
				float targetZ = (@params[4]) / 10.0f;
				if (scriptTarget.gameObject == PlayerController.getPlayer().gameObject)
				{
					scriptTarget.GotoPlacePlayer(targetX, targetZ);
					scriptTarget.TurnFromPosPlayer(targetX, targetZ);
				}
				else
				{
					scriptTarget.NPCGoto(targetX, targetZ);
					scriptTarget.TurnFromPos(targetX, targetZ, false);
					scriptTarget.NPCSetOriginAngle(scriptTarget.GetTurningAngleNext());
				}
				break;
			}
			case eEvent.MOVE_LAST_ENTITY_TO:
			{
				EntityMain scriptTarget = this.getEntityByTag(@params[1]);
				EntityMain scriptTargetPoint = this.getEntityByTag(@params[2]);
				// Unlike MOVE_ENTITY_TO, the destination is the current x/z of a second tagged
				// entity, and nothing happens if either tag is unregistered.
				if (scriptTarget && scriptTargetPoint)
				{
					float targetX = scriptTargetPoint.transform.position.x;
					float targetZ = scriptTargetPoint.transform.position.z;
					if (scriptTarget.gameObject == PlayerController.getPlayer().gameObject)
					{
						scriptTarget.GotoPlacePlayer(targetX, targetZ);
						scriptTarget.TurnFromPosPlayer(targetX, targetZ);
					}
					else
					{
						scriptTarget.NPCGoto(targetX, targetZ);
						scriptTarget.TurnFromPos(targetX, targetZ, false);
						scriptTarget.NPCSetOriginAngle(scriptTarget.GetTurningAngleNext());
					}
				}
				break;
			}
			case eEvent.RESTART_LEVEL_UPS_COUNT:
			{
				break;
			}
			case eEvent.RESTART_DEADS_COUNT:
			{
				break;
			}
			case eEvent.GOLD_ADD_TO_ENTITY:
			{
				EntityMain earned = this.getEntityByTag(@params[1]);
				UnityScript.Lang.UnityRuntimeServices.Invoke(earned, "addGoldGroup", new object[] {
					@params[2]
				}, typeof(MonoBehaviour));
				break;
			}
			case eEvent.GOLD_ADD_TO_LAST_ENTITY:
			{
				UnityScript.Lang.UnityRuntimeServices.Invoke((script.lastSpawnEntity.GetComponent(typeof(EntityMain)) as EntityMain), "addGoldGroup", new object[] {
					@params[1]
				}, typeof(MonoBehaviour));
				break;
			}
			case eEvent.SIGN_ON_TO_ENTITY:
			{
				EntityMain signedEntity = this.getEntityByTag(@params[1]);
				signedEntity.turnOnSign(@params[2], this.signPrefab[@params[2]].gameObject);
				break;
			}
			case eEvent.SIGN_ON_TO_LAST_ENTITY:
			{
				((script.lastSpawnEntity.GetComponent(typeof(EntityMain))) as EntityMain).turnOnSign(@params[1], this.signPrefab[@params[1]].gameObject);
				break;
			}
			case eEvent.SIGN_OFF_TO_ENTITY:
			{
				EntityMain unsignedEntity = this.getEntityByTag(@params[1]);
				unsignedEntity.turnOffSign(@params[2]);
				break;
			}
			case eEvent.SIGN_OFF_TO_LAST_ENTITY:
			{
				((script.lastSpawnEntity.GetComponent(typeof(EntityMain))) as EntityMain).turnOffSign(@params[1]);
				break;
			}
			case eEvent.LOCK_PLAYER:
			{
				((PlayerController.getPlayer().GetComponent(typeof(PlayerController))) as PlayerController).SetControllerOn(false);
				CompanionManager.lockCompanions(true);
				break;
			}
			case eEvent.UNLOCK_PLAYER:
			{
				(PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).SetControllerOn(true);
				CompanionManager.lockCompanions(false);
				break;
			}
			case eEvent.REWARD_EXP:
			{
				break;
			}
			case eEvent.PORTAL_CREATE:
			{
				// Registers a portal record under activePortals[params[2]][params[3]]. A fifth
				// element gives a destination room, while fifth and sixth elements give x and z in
				// tenths. Otherwise the room is NONE_ROOM and x and z are 0.
				int tag = @params[1];
				int group = @params[2];
				int world = @params[3];
				eRoomType toRoomId = eRoomType.NONE_ROOM;
				float toX = default(float);
				float toZ = default(float);
				if (@params.Length == 5)
				{
					toRoomId = (eRoomType)@params[4];
				}
				else if (@params.Length == 6)
				{
					toX = (@params[4]) / 10.0f;
					toZ = (@params[5]) / 10.0f;
				}
				// Creates the missing inner table or list before adding, so records with the same
				// keys accumulate in one list.
				if (this.activePortals.ContainsKey(group))
				{
					if (!(this.activePortals[group] as Hashtable).ContainsKey(world))
					{
						(this.activePortals[group] as Hashtable)[world] = new UnityScript.Lang.Array();
					}
				}
				else
				{
					this.activePortals[group] = new Hashtable();
					(this.activePortals[group] as Hashtable)[world] = new UnityScript.Lang.Array();
				}
				((this.activePortals[group] as Hashtable)[world] as UnityScript.Lang.Array).Add(new PortalData(tag, group, world, toRoomId, toX, toZ, false));
				break;
			}
			case eEvent.PORTAL_DESTINATION:
			{
				int tag = @params[1];
				int toMaType = @params[2];
				int toMapId = @params[3];
				eRoomType toRoomId = eRoomType.NONE_ROOM;
				float toX = default(float);
				float toZ = default(float);
				if (@params.Length == 5)
				{
					toRoomId = (eRoomType)@params[4];
				}
				else if (@params.Length == 6)
				{
					toX = (@params[4]) / 10.0f;
					toZ = (@params[5]) / 10.0f;
				}
				// Sets the destination of an existing record by tag, using the same optional room
				// or x/z form as PORTAL_CREATE; an unknown tag is ignored.
				PortalData portal = this.getPortalDataByTag(tag);
				if (portal != null)
				{
					portal.setDest(toMaType, toMapId, toRoomId, toX, toZ, -1);
				}
				break;
			}
			case eEvent.PORTAL_LINK:
			{
				PortalData portal1 = this.getPortalDataByTag(@params[1]);
				PortalData portal2 = this.getPortalDataByTag(@params[2]);
				if (portal1 != null && portal2 != null)
				{
					// Two-way link: each portal's destination becomes the other's own location and
					// tag. PORTAL_LINK_ONE sets only the first direction.
					portal1.setDest(portal2.inMapType, portal2.inMapId, portal2.inRoomId, portal2.inX, portal2.inZ, @params[2]);
					portal2.setDest(portal1.inMapType, portal1.inMapId, portal1.inRoomId, portal1.inX, portal1.inZ, @params[1]);
				}
				break;
			}
			case eEvent.PORTAL_REMOVE:
			{
				PortalData po = this.getPortalDataByTag(@params[1]);
				if (po != null)
				{
					// Finds the list through the record's own map type and id. It removes only the
					// matching entry from activePortals and leaves any spawned scene object in
					// place.
					object mapPortals = (this.activePortals[po.inMapType] as Hashtable)[po.inMapId];
					UnityScript.Lang.Array portList = (UnityScript.Lang.Array)mapPortals;
					int j = 0;
					for (; j < portList.length; )
					{
						if (portList[j] == po)
						{
							portList.RemoveAt(j);
							// Setting j to the list length ends the loop after the first removal.
							j = portList.length;
						}
						j++;
					}
				}
				break;
			}
			case eEvent.PORTAL_RESPAWN:
			{
				// Creates the current map's unspawned portals, with this script receiving the last
				// spawned portal as its lastSpawnEntity.
				this.spawnPortals(script);
				break;
			}
			case eEvent.SET_PROPERTY_TO_ENTITY:
			{
				// Strips the event id and the tag so that the arguments start at the
				// setEntityProperty selector.
				int[] mArgs = new int[@params.Length - 2];
				int j = 2;
				for (; j < @params.Length; )
				{
					mArgs[j - 2] = @params[j];
					j++;
				}
				EntityMain target = this.getEntityByTag(@params[1]);
				this.setEntityProperty(target, mArgs);
				break;
			}
			case eEvent.ENTITY_PRESERVE:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				// Detaching the entity from the EntityManager keeps it out of the manager's
				// hierarchy; ENTITY_UNPRESERVE puts it back.
				target.gameObject.transform.parent = null;
				break;
			}
			case eEvent.ENTITY_UNPRESERVE:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				target.gameObject.transform.parent = EntityManager.getManager().gameObject.transform;
				break;
			}
			case eEvent.DISAPPEAR_ENTITY:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				if ((bool)target)
				{
					// The entity is handed to the manager for destruction first, and its teleport
					// disappearance effect is dropped after that.
					EntityManager.getManager().destroyEntity(target);
					target.DropTeleportDisapparition();
				}
				break;
			}
			case eEvent.CAMERA_ZOOM:
			{
				BLookAtNearest bla = (PlayerController.getPlayer().GetComponentInChildren(typeof(BLookAtNearest)) as BLookAtNearest);
				// params[1] is read as a percentage: 50 gives 0.5. Values up to 10100 are applied
				// as given, and larger ones restore BLookAtNearest.playerPercentage.
				float percentage = @params[1] / 100.0f;
				if (percentage <= 101)
				{
					BLookAtNearest.setPercentage(percentage);
				}
				else
				{
					BLookAtNearest.setPercentage(BLookAtNearest.playerPercentage);
				}
				break;
			}
			case eEvent.PORTAL_LINK_ONE:
			{
				PortalData portal1 = this.getPortalDataByTag(@params[1]);
				PortalData portal2 = this.getPortalDataByTag(@params[2]);
				if (portal1 != null && portal2 != null)
				{
					portal1.setDest(portal2.inMapType, portal2.inMapId, portal2.inRoomId, portal2.inX, portal2.inZ, @params[2]);
				}
				break;
			}
			case eEvent.SCRIPT_LOAD:
			{
				// An optional third element gives the new script's starting quest. When the debug
				// flag is set and only one script exists, DebugGuiScript.startingQuest2 is used
				// instead.
				int qtcompanion = @params.Length != 3 ? 0 : @params[2];
				if (this.scripts.Count == 1 && QuestSystem.hackStartingQuest2)
				{
					qtcompanion = DebugGuiScript.startingQuest2;
				}
				this.scripts.Add(new QuestScript(@params[1], qtcompanion));
				break;
			}
			case eEvent.SCRIPT_END:
			{
				script.end();
				break;
			}
			case eEvent.LOG_NAME:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				// params[1] selects the quest log, and params[2] and params[3] select the text in
				// this script's row of logtexts.
				log.name = TextManager.Get().Text(this.logtexts[this.curScript].texts[@params[2]].texts[@params[3]]);
				this.questLogsChanged = true;
				break;
			}
			case eEvent.LOG_DESC:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				log.desc = TextManager.Get().Text(this.logtexts[this.curScript].texts[@params[2]].texts[@params[3]]);
				this.questLogsChanged = true;
				break;
			}
			case eEvent.LOG_PORTAL_DEST:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				// Sets the log's portal target map, then resets room to 255, position to 0 and tag
				// to -1. A fifth element gives a room, or fifth and sixth elements give x and z in
				// tenths.
				log.portal.world = @params[2];
				log.portal.level = @params[3];
				log.portal.toRoomId = 255;
				log.portal.toX = 0;
				log.portal.toZ = 0;
				log.portal.toTag = -1;
				if (@params.Length == 5)
				{
					log.portal.toRoomId = @params[4];
				}
				else if (@params.Length == 6)
				{
					log.portal.toX = (@params[4]) / 10.0f;
					log.portal.toZ = (@params[5]) / 10.0f;
				}
				this.questLogsChanged = true;
				break;
			}
			case eEvent.LOG_PORTAL_LINK:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				PortalData p = this.getPortalDataByTag(@params[2]);
				if (p != null)
				{
					log.portal.world = p.inMapType;
					log.portal.level = p.inMapId;
					log.portal.toRoomId = (int)p.inRoomId;
					log.portal.toX = p.inX;
					log.portal.toZ = p.inZ;
					log.portal.toTag = -1;
					this.questLogsChanged = true;
				}
				break;
			}
			case eEvent.ENTITY_SHOP_ON:
			{
				EntityMain entity = this.getEntityByTag(@params[1]);
				entity.enableToShop(true);
				break;
			}
			case eEvent.ENTITY_SHOP_OFF:
			{
				EntityMain entity = this.getEntityByTag(@params[1]);
				entity.enableToShop(false);
				break;
			}
			case eEvent.VILLAGE_DESTROY:
			{
				QuestSystem.destroyVillage = @params[1];
				break;
			}
			case eEvent.LOG_ENDQUEST:
			{
				// Ends the quest log and unlinks the script's item log, so later ITEM_PICKED_UP
				// checks get a null log.
				this.questLogs.endQuest(@params[1]);
				script.itemsLog = null;
				this.questLogsChanged = true;
				break;
			}
			case eEvent.SET_QUEST_TIP:
			{
				break;
			}
			case eEvent.LOG_KILLCOUNT:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				log.killsScriptRef = script;
				// Links the log to this script's kill counters. A missing subtype or subsubtype
				// becomes -1, and the current count is computed at once so the log starts correct.
				log.killsNeed = @params[2];
				log.killsType = @params[3];
				if (@params.Length > 4)
				{
					log.killsSubType = @params[4];
				}
				else
				{
					log.killsSubType = -1;
				}
				if (@params.Length > 5)
				{
					log.killsSubSubType = @params[5];
				}
				else
				{
					log.killsSubSubType = -1;
				}
				log.killsCount = script.getKillCount(log.killsType, log.killsSubType, log.killsSubSubType);
				this.questLogsChanged = true;
				break;
			}
			case eEvent.SAVEGAME:
			{
				break;
			}
			case eEvent.NPC_START_TALKING:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				target.NPCTalkToEntity(PlayerController.getPlayer().gameObject);
				break;
			}
			case eEvent.NPC_STOP_TALKING:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				target.NPCStopTalking();
				break;
			}
			case eEvent.SPAWN_QUEST_PORTAL:
			{
				// Builds a log record with id -1 that only carries a portal. Its arguments sit one
				// position earlier than in LOG_PORTAL_DEST: a fourth element gives a room, or
				// fourth and fifth give x and z.
				QuestLogData log = new QuestLogData(-1);
				log.portal.world = @params[1];
				log.portal.level = @params[2];
				log.portal.toRoomId = 255;
				log.portal.toX = 0;
				log.portal.toZ = 0;
				log.portal.toTag = -1;
				if (@params.Length == 4)
				{
					log.portal.toRoomId = @params[3];
				}
				else if (@params.Length == 5)
				{
					log.portal.toX = (@params[3]) / 10.0f;
					log.portal.toZ = (@params[4]) / 10.0f;
				}
				this.questLogsChanged = true;
				this.questLogs.spawnPortal(log);
				break;
			}
			case eEvent.SPAWN_QUEST_PORTAL_LINK:
			{
				PortalData p = this.getPortalDataByTag(@params[1]);
				if (p != null)
				{
					QuestLogData log = new QuestLogData(-1);
					log.portal.world = p.inMapType;
					log.portal.level = p.inMapId;
					log.portal.toRoomId = (int)p.inRoomId;
					log.portal.toX = p.inX;
					log.portal.toZ = p.inZ;
					log.portal.toTag = -1;
					this.questLogs.spawnPortal(log);
				}
				break;
			}
			case eEvent.PLAY_SOUND:
			{
				EntityManager.getManager().PlaySound((SoundLibrary)@params[1]);
				break;
			}
			case eEvent.SPAWN_QUEST_PORTAL_SET_PLACE:
			{
				// The coordinates are stored in tenths; 35 and -12 give 3.5 and -1.2.
				QuestSystem.SpawnQuestPortal_FixNextPosition = true;
				QuestSystem.SpawnQuestPortal_X = (@params[1]) / 10.0f;
				QuestSystem.SpawnQuestPortal_Z = (@params[2]) / 10.0f;
				break;
			}
			case eEvent.PLAY_DIALOG_SOUND:
			{
				// Assigns the sound to the first queued dialog that has none, that is, whose
				// soundId is negative.
				int last = 0;
				foreach (object O in script.dialogsToShow)
				{
					DialogData dialog = O as DialogData;
					if (dialog.soundId < 0)
					{
						dialog.soundId = @params[1];
						break;
					}
					last++;
				}
				break;
			}
			case eEvent.CAMERA_SHAKE:
			{
				AudioManager.Get().playSound(SoundLibrary.sfx_character_teleport);
				(PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).GetCameraScript().ShakeCamera(1.25f);
				break;
			}
			case eEvent.MUSIC_PAUSE:
			{
				if (@params.Length > 1)
				{
					// The optional argument is in milliseconds; 1500 becomes a fade of 1.5
					// seconds.
					EntityManager.getManager().FadeOffMusic(@params[1] / 1000.0f);
				}
				else
				{
					EntityManager.getManager().FadeOffMusic();
				}
				break;
			}
			case eEvent.MUSIC_CONTINUE:
			{
				if (@params.Length > 1)
				{
					EntityManager.getManager().FadeOnMusic(@params[1] / 1000.0f);
				}
				else
				{
					EntityManager.getManager().FadeOnMusic();
				}
				break;
			}
			case eEvent.GAME_ENDS:
			{
				break;
			}
			case eEvent.TALK_STATE_ON:
			{
				NeutralBehaviour nI = (this.getEntityByTag(@params[1]).GetComponent(typeof(NeutralBehaviour)) as NeutralBehaviour);
				nI.SetState(NeutralBehaviour.NEUTRAL_STATE_CLOSE_ON);
				break;
			}
			case eEvent.FINISH_HIM:
			{
				EndingManager.Get().StartCinematicTransition();
				AchievementController.GetInstance().TriggerGenderNeutral(((PlayerController.getPlayer().GetComponent(typeof(EntityMain))) as EntityMain).entitySubType);
				AchievementController.GetInstance().TriggerClassAct(((PlayerController.getPlayer().GetComponent(typeof(EntityMain))) as EntityMain).entitySubSubType);
				break;
			}
			case eEvent.TUTORIAL_SHOW:
			{
				int tutoId = @params[1];
				// The image is shown only if tutorialTodo still allows it, but the tip is marked
				// as shown below either way.
				if (tutorialTodo(tutoId))
				{
					guiRefresher.showTutorial(this.tutorials[tutoId - 1]);
				}
				switch (tutoId)
				{
					case 1:
					{
						QuestSystem.tutorialTipWelcome = true;
						break;
					}
					case 2:
					{
						QuestSystem.tutorialTipTalk = true;
						break;
					}
					case 3:
					{
						QuestSystem.tutorialTipQuestlog = true;
						break;
					}
					case 4:
					{
						QuestSystem.tutorialTipCombat = true;
						break;
					}
					case 5:
					{
						QuestSystem.tutorialTipHit = true;
						break;
					}
					case 6:
					{
						QuestSystem.tutorialTipItem = true;
						break;
					}
					case 7:
					{
						QuestSystem.tutorialTipQuickbar = true;
						break;
					}
					case 8:
					{
						QuestSystem.tutorialTipLevelup = true;
						break;
					}
				}
				break;
			}
			case eEvent.LOG_ITEMCOUNT:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				log.itemsScriptRef = script;
				// The log and the script point at each other: the log reads counts from the
				// script, and the script's itemsLog is used by the ITEM_PICKED_UP condition.
				script.itemsLog = log;
				log.itemsCount = 0;
				log.itemsNeed = @params[2];
				this.questLogsChanged = true;
				break;
			}
			case eEvent.MOVE_STOP:
			{
				EntityMain hostile = this.getEntityByTag(@params[1]);
				// Stops the movement of the tagged entity when it is registered.
				if ((bool)hostile)
				{
					hostile.StopGoto();
				}
				break;
			}
			case eEvent.ENEMY_BEHAVIOR:
			{
				EntityMain bossEntity = this.getEntityByTag(@params[1]);
				if ((bool)bossEntity)
				{
					BossBehaviour bossBehaviour = (bossEntity.GetComponent(typeof(BossBehaviour)) as BossBehaviour);
					bool asdf = false;
					if ((bool)bossBehaviour)
					{
						asdf = !(@params[2] == 0);
					}
				}
				break;
			}
			case eEvent.PORTALQ_CREATE:
			{
				int world = @params[1];
				int level = @params[2];
				eRoomType toRoomId = eRoomType.NONE_ROOM;
				float toX = default(float);
				float toZ = default(float);
				if (@params.Length == 4)
				{
					toRoomId = (eRoomType)@params[3];
				}
				else if (@params.Length == 5)
				{
					toX = (@params[3]) / 10.0f;
					toZ = (@params[4]) / 10.0f;
				}
				// Fills the source side of the script's quest portal pair. A fourth element gives
				// a room, or fourth and fifth give x and z in tenths; PORTALQ_DESTINATION fills
				// the target side the same way.
				script.questSpawnPortals.at.world = world;
				script.questSpawnPortals.at.level = level;
				script.questSpawnPortals.at.toRoomId = (int)toRoomId;
				script.questSpawnPortals.at.toX = toX;
				script.questSpawnPortals.at.toZ = toZ;
				break;
			}
			case eEvent.PORTALQ_DESTINATION:
			{
				int world = @params[1];
				int level = @params[2];
				eRoomType toRoomId = eRoomType.NONE_ROOM;
				float toX = default(float);
				float toZ = default(float);
				if (@params.Length == 4)
				{
					toRoomId = (eRoomType)@params[3];
				}
				else if (@params.Length == 5)
				{
					toX = (@params[3]) / 10.0f;
					toZ = (@params[4]) / 10.0f;
				}
				script.questSpawnPortals.to.world = world;
				script.questSpawnPortals.to.level = level;
				script.questSpawnPortals.to.toRoomId = (int)toRoomId;
				script.questSpawnPortals.to.toX = toX;
				script.questSpawnPortals.to.toZ = toZ;
				break;
			}
			case eEvent.PORTALQ_LINK:
			{
				PortalData p = this.getPortalDataByTag(@params[1]);
				if (p != null)
				{
					// The target becomes the tagged portal's own location, and its tag is kept in
					// toTag.
					script.questSpawnPortals.to.world = p.inMapType;
					script.questSpawnPortals.to.level = p.inMapId;
					script.questSpawnPortals.to.toRoomId = (int)p.inRoomId;
					script.questSpawnPortals.to.toX = p.inX;
					script.questSpawnPortals.to.toZ = p.inZ;
					script.questSpawnPortals.to.toTag = @params[1];
				}
				break;
			}
			case eEvent.PORTALQ_RESPAWN:
			{
				// Hands the script's portal pair to the quest log and immediately spawns whatever
				// is now pending on the current map.
				QuestSystem.QS.questLogs.spawnQuestPortal(script.questSpawnPortals);
				QuestSystem.QS.spawnPortals(null);
				break;
			}
			case eEvent.PORTALQ_NEXTTOPLAYER:
			{
				GameObject player = PlayerController.getPlayer();
				if ((bool)player)
				{
					// Places the source on the current map at room 255, 0.7 units toward -x and +z
					// of the player.
					script.questSpawnPortals.at.world = QuestSystem.mapType;
					script.questSpawnPortals.at.level = QuestSystem.mapID;
					script.questSpawnPortals.at.toRoomId = 255;
					script.questSpawnPortals.at.toX = player.transform.position.x - 0.7f;
					script.questSpawnPortals.at.toZ = player.transform.position.z + 0.7f;
				}
				break;
			}
			case eEvent.TURN_ON_ENDING_SHIELD:
			{
				GameObject player = PlayerController.getPlayer();
				// The optional argument defaults to 0, and the method is called by name through
				// the UnityScript runtime.
				if (player != null) UnityScript.Lang.UnityRuntimeServices.Invoke(player.GetComponent(typeof(PlayerController)), "TurnOnEndingShield", new object[] {
					@params.Length <= 1 ? 0 : @params[1]
				}, typeof(MonoBehaviour));
				break;
			}
			case eEvent.TURN_OFF_ENDING_SHIELD:
			{
				GameObject player = PlayerController.getPlayer();
				if (player != null) UnityScript.Lang.UnityRuntimeServices.Invoke(player.GetComponent(typeof(PlayerController)), "TurnOffEndingShield", new object[] {
					@params.Length <= 1 ? 0 : @params[1]
				}, typeof(MonoBehaviour));
				break;
			}
			case eEvent.CREATEACCOUNT:
			{
				// Shows the sign-in container and locks the player and companions in the same way
				// as LOCK_PLAYER.
				QuestSystem.dontwanttosignin = false;
				guiRefresher.getGuiRefresher().signGameContainer.enabled = true;
				(PlayerController.getPlayer().GetComponent(typeof(PlayerController)) as PlayerController).SetControllerOn(false);
				CompanionManager.lockCompanions(true);
				break;
			}
			case eEvent.LOG_NAMEMAP:
			{
				QuestLogData log = this.questLogs.getQuestLog(@params[1]);
				log.nameMap = TextManager.Get().Text(this.logtextsMaps[this.curScript].texts[@params[2]].texts[@params[3]]);
				this.questLogsChanged = true;
				break;
			}
			case eEvent.ANIMATIONDEATH:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				if ((bool)target)
				{
					target.PlayAnim("death", false);
					target.NPCBehaviourOff();
				}
				break;
			}
			case eEvent.ENTITY_TELEPFX:
			{
				EntityMain target = this.getEntityByTag(@params[1]);
				if ((bool)target)
				{
					NPCBehaviour npc = (target.GetComponent(typeof(NPCBehaviour)) as NPCBehaviour);
					if ((bool)npc) npc.DropTeleportApparition();
				}
				break;
			}
			case eEvent.REFRESH_SPAWNED_PORTALS:
			{
				// Clearing the spawned flags makes spawnPortals treat every portal of the current
				// map as new and create it again.
				this.resetSpawnedPortals();
				this.spawnPortals(script);
				break;
			}
		}
		return;
	}
	
	/// <summary>
	/// Scans every map and every list for the tag and returns null when none match. If several
	/// records share a tag, the last one visited wins, and Hashtable visiting order is unspecified.
	/// </summary>
	public override PortalData  getPortalDataByTag(int tag)
	{
		PortalData retorno = null;
		foreach (DictionaryEntry De in this.activePortals)
		{
			if (De.Value != null && De.Value is Hashtable)
			{
				foreach (DictionaryEntry D in De.Value as Hashtable)
				{
					if (D.Value != null && D.Value is UnityScript.Lang.Array)
					{
						UnityScript.Lang.Array portals = D.Value as UnityScript.Lang.Array;
						if (portals != null)
						{
							foreach (object po in portals)
							{
								PortalData p = po as PortalData;
								if (p.tag == tag)
								{
									retorno = p;
								}
							}
						}
					}
				}
			}
		}
		return retorno;
	}
	
	/// <summary>
	/// Stores a placement that realStartLevel applies once at the next level start. A positive tag
	/// means near that entity, and NONE_ROOM means the given x and z.
	/// </summary>
	public override void  setPlayerSpawn(int toRoomId, float toX, float toZ, int toTag, bool fromSky)
	{
		this.playerToRoomId = (eRoomType)toRoomId;
		this.playerToX = toX;
		this.playerToZ = toZ;
		this.playerNeedTelep = true;
		this.playerToTag = toTag;
		this.playerFromSky = fromSky;
		return;
	}
	
	/// <summary>
	/// Only the flags are cleared; portal objects that already exist in the scene are left as they
	/// are.
	/// </summary>
	public override void  resetSpawnedPortals()
	{
		foreach (object spawnedPortal in this.spawnedPortals)
		{
			PortalData data = spawnedPortal as PortalData;
			data.spawned = false;
		}
		this.spawnedPortals.Clear();
		return;
	}
	
	/// <summary>
	/// Works on the portal list of the current mapType and mapID only. Unspawned records get a new
	/// portal object with a tag and destination. Records already spawned just have their
	/// destination copied again onto the existing object found by tag.
	/// </summary>
	public override void  spawnPortals(QuestScript script)
	{
		GameObject originator = null;
		if (this.activePortals.ContainsKey(QuestSystem.mapType) && (this.activePortals[QuestSystem.mapType] as Hashtable).ContainsKey(QuestSystem.mapID))
		{
			object mapPortals = (this.activePortals[QuestSystem.mapType] as Hashtable)[QuestSystem.mapID];
			UnityScript.Lang.Array portList = (UnityScript.Lang.Array)mapPortals;
			foreach (object go in portList)
			{
				PortalData po = go as PortalData;
				int positionEid = QuestSystem.EID_PORTAL;
				if (!po.spawned)
				{
					bool spawned = false;
					// A room-based portal is placed by spawnEntityOnRoom, which returns null for
					// rooms it does not handle.
					if (po.inRoomId != eRoomType.NONE_ROOM)
					{
						originator = this.spawnEntityOnRoom(script, this.entities[positionEid].gameObject, po.inRoomId);
						spawned = originator != null;
					}
					else
					{
						GameObject guide = this.entities[positionEid].gameObject;
						EntityMain emGuide = (guide.GetComponent(typeof(EntityMain)) as EntityMain);
						float collisionRadius = (emGuide.GetCollisionAreaRadius() != 0 ? emGuide.GetCollisionAreaRadius() : 2);
						// The requested x/z is adjusted for the prototype's collision shape, and a
						// result of Vector3.zero means no place was found, so the portal stays
						// unspawned and is tried again on the next call.
						Vector3 finalPos = AreaScript.getLocation(new Vector3(po.inX, 0, po.inZ), emGuide.GetCollisionAreaRadius(), emGuide.GetCollisionAreaHeight(), emGuide.GetCollisionAreaStepOffset(), emGuide.GetCollisionAreaCenter());
						if (finalPos != Vector3.zero)
						{
							originator = (MonoBehaviour.Instantiate(guide, finalPos, Quaternion.identity) as GameObject);
							originator.transform.parent = EntityManager.getManager().gameObject.transform;
							float desiredRotation = QuestSystem.PORTAL_ROTATION + originator.transform.parent.rotation.eulerAngles.y;
							Quaternion rotation = originator.transform.rotation;
							Vector3 euler = rotation.eulerAngles;
							euler.y = desiredRotation;
							rotation.eulerAngles = euler;
							originator.transform.rotation = rotation;
							spawned = true;
						}
					}
					if (spawned)
					{
						// The spawned object must carry a NeutralPortalBehaviour, whose goToPlace
						// receives the record's destination.
						NeutralPortalBehaviour portalBehaviour = (originator.GetComponent(typeof(NeutralPortalBehaviour)) as NeutralPortalBehaviour);
						portalBehaviour.goToPlace.world = po.toMapType;
						portalBehaviour.goToPlace.level = po.toMapId;
						portalBehaviour.goToPlace.toRoomId = (int)po.toRoomId;
						portalBehaviour.goToPlace.toX = po.toX;
						portalBehaviour.goToPlace.toZ = po.toZ;
						portalBehaviour.goToPlace.toTag = po.toTag;
						po.spawned = true;
						po.@ref = portalBehaviour;
						this.spawnedPortals.Add(po);
						EntityMain of = (originator.GetComponent(typeof(EntityMain)) as EntityMain);
						of.entityTag = po.tag;
						this.reportEntityTag(of);
						// With no script given, every script gets the new portal as its
						// lastSpawnEntity.
						if (script != null) script.lastSpawnEntity = originator; else {
						int br = 0;
						for (; br < this.scripts.Count; br++)
						{
							(this.scripts[br] as QuestScript).lastSpawnEntity = originator;
						}
						}
					}
				}
				else
				{
					// Keeps an existing portal's destination in step after PORTAL_DESTINATION or a
					// link has changed the record.
					EntityMain portalEntity = this.getEntityByTag(po.tag);
					if ((bool)portalEntity)
					{
						NeutralPortalBehaviour portalBehaviour = (portalEntity.GetComponent(typeof(NeutralPortalBehaviour)) as NeutralPortalBehaviour);
						portalBehaviour.goToPlace.world = po.toMapType;
						portalBehaviour.goToPlace.level = po.toMapId;
						portalBehaviour.goToPlace.toRoomId = (int)po.toRoomId;
						portalBehaviour.goToPlace.toX = po.toX;
						portalBehaviour.goToPlace.toZ = po.toZ;
						portalBehaviour.goToPlace.toTag = po.toTag;
					}
				}
			}
		}
		return;
	}
	
	public override EntityMain  getEntityByTag(int tag)
	{
		// Tag 255 always returns the player's EntityMain. Any other tag returns the registered
		// entity, or null when the tag is not registered.
		EntityMain retorno = (tag == QuestSystem.EID_PLAYER ? (PlayerController.getPlayer().GetComponent(typeof(EntityMain)) as EntityMain) : (!this.entityTags.ContainsKey(tag) ? null : this.entityTags[tag] as EntityMain));
		return retorno;
	}
	
	public override void  reportEntityTag(EntityMain e)
	{
		this.entityTags[e.entityTag] = e;
		return;
	}
	
	/// <summary>
	/// Only sets flags. The actual setup runs later from Update in realStartLevel, once the level
	/// is ready.
	/// </summary>
	public override void  changeLevel()
	{
		this.startedFirstTime = true;
		this.needStart = true;
		return;
	}
	
	/// <summary>
	/// Finishes level entry: companions are initialized, the quest dialog is created once under the
	/// UI root and hidden, and then any pending player placement is applied and cleared.
	/// </summary>
	void  realStartLevel()
	{
		this.needStart = false;
		MiniMap.ReadyForThis = true;
		foreach (GameObject go in this.companions)
		{
			((go.GetComponent(typeof(Symeria)) as Symeria)).Initialize();
		}
		if (this.questDialog == null)
		{
			this.questDialog = (((UnityEngine.Object)UnityEngine.Object.Instantiate(this.questDialogPrefab)) as GameObject).GetComponent(typeof(UToolTip)) as UToolTip;
			UGUI.root.addChild(this.questDialog);
			this.questDialog.gameObject.SetActive(false);
			this.questDialog.anchor.anchoredTo = UGUI.root;
		}
		if (this.playerNeedTelep)
		{
			bool placed = false;
			// The player is placed 1 unit from the tagged entity, at its yaw minus 30 degrees. For
			// yaw 90 the angle is 60 degrees, so x drops by 0.5 and z by about 0.866 before the
			// point is adjusted for the player's collision shape.
			if (this.playerToTag > 0)
			{
				GameObject playerGo = PlayerController.getPlayer().gameObject;
				EntityMain playerEM = ((EntityMain)playerGo.GetComponent(typeof(EntityMain)));
				EntityMain tagEntity = this.getEntityByTag(this.playerToTag);
				if (tagEntity)
				{
					float angleTurn = tagEntity.transform.eulerAngles.y * Mathf.PI / 180;
					Vector3 desiredPosition = tagEntity.transform.position;
					angleTurn -= (Mathf.PI / 6);
					desiredPosition.x -= Mathf.Cos(angleTurn);
					desiredPosition.z -= Mathf.Sin(angleTurn);
					Vector3 calulatedPosition = AreaScript.getLocation(desiredPosition, playerEM.GetCollisionAreaRadius(), playerEM.GetCollisionAreaHeight(), playerEM.GetCollisionAreaStepOffset(), playerEM.GetCollisionAreaCenter());
					if (calulatedPosition != Vector3.zero)
					{
						playerGo.transform.localPosition = new Vector3(calulatedPosition.x, calulatedPosition.y + EntityManager.posYHardcodedOffWhenAppear, calulatedPosition.z);
						CompanionManager.respawnCompanions();
						placed = true;
					}
				}
			}
			// The x/z fallback runs only when no room is set. When a room id is set, this method
			// does not move the player.
			if (!placed && this.playerToRoomId == eRoomType.NONE_ROOM)
			{
				GameObject playerGo = PlayerController.getPlayer().gameObject;
				EntityMain playerEM = ((EntityMain)playerGo.GetComponent(typeof(EntityMain)));
				float addY = 0;
				// Arriving from the sky starts the player 15 units up in the fell state, with the
				// companion's animator object deactivated.
				if (this.playerFromSky)
				{
					PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_FELL);
					((PlayerController.GetPlayerRef().directCompanion.GetComponent(typeof(AnimationMachine)) as AnimationMachine).animator).gameObject.SetActiveRecursively(false);
					addY = 15;
				}
				Vector3 calulatedPosition = new Vector3(this.playerToX, addY, this.playerToZ);
				// An exact zero vector is treated as no position, so x = 0, z = 0 without the sky
				// drop leaves the player where it is.
				if (calulatedPosition != Vector3.zero)
				{
					playerGo.transform.localPosition = new Vector3(calulatedPosition.x, calulatedPosition.y + EntityManager.posYHardcodedOffWhenAppear, calulatedPosition.z);
					CompanionManager.respawnCompanions();
				}
			}
			this.playerNeedTelep = false;
		}
		return;
	}
	
	/// <summary>
	/// Forgets every registered tag and resets each script, so tags must be registered again for
	/// the new level.
	/// </summary>
	public override void  resetLevel()
	{
		this.entityTags = new Hashtable();
		int i = 0;
		for (; i < this.scripts.Count; )
		{
			(this.scripts[i] as QuestScript).reset();
			i++;
		}
		return;
	}
	
	public override void  setEntityProperty(EntityMain entity, int[] @params)
	{
		// params[0] selects the property. 0 sets a portal destination, 1 assigns and registers a
		// tag, 2 turns the entity, and 3 changes companion behaviour.
		switch (@params[0])
		{
			case 0:
			{
				NeutralPortalBehaviour portalBehaviour = (entity.gameObject.GetComponent(typeof(NeutralPortalBehaviour)) as NeutralPortalBehaviour);
				portalBehaviour.goToPlace.world = @params[1];
				portalBehaviour.goToPlace.level = @params[2];
				// Four elements give a destination room. Otherwise the room becomes 255 and
				// params[3] and params[4] are x and z in tenths.
				if (@params.Length == 4)
				{
					portalBehaviour.goToPlace.toRoomId = @params[3];
				}
				else
				{
					portalBehaviour.goToPlace.toRoomId = 255;
					portalBehaviour.goToPlace.toX = @params[3] / 10.0f;
					portalBehaviour.goToPlace.toZ = @params[4] / 10.0f;
				}
				portalBehaviour.goToPlace.toTag = -1;
				break;
			}
			case 1:
			{
				entity.entityTag = @params[1];
				this.reportEntityTag(entity);
				break;
			}
			case 2:
			{
				// If Turn accepts params[2], the rest angle follows the next turning angle.
				// Otherwise params[1..3] are applied directly as Euler angles and the resulting
				// yaw becomes the rest angle.
				if (entity.Turn(@params[2], false))
				{
					((entity.GetComponent(typeof(EntityMain))) as EntityMain).NPCSetOriginAngle(((entity.GetComponent(typeof(EntityMain))) as EntityMain).GetTurningAngleNext());
				}
				else
				{
					Vector3 desn = new Vector3(@params[1], @params[2], @params[3]);
					Quaternion rotation = entity.transform.rotation;
					rotation.eulerAngles = desn;
					entity.transform.rotation = rotation;
					EntityMain to_ent = (entity.GetComponent(typeof(EntityMain)) as EntityMain);
					if ((bool)to_ent) to_ent.NPCSetOriginAngle(entity.transform.rotation.eulerAngles.y);
				}
				break;
			}
			case 3:
			{
				// Option 0 makes the companion idle and stop working with the player, 1 only stops
				// it working with the player, and 2 resumes working with the player; other values
				// do nothing.
				int compOpt = @params[1];
				if (compOpt == 0)
				{
					entity.CompanionStayIdle();
					entity.CompanionStopWorkingWithPlayer();
				}
				else if (compOpt == 1)
				{
					entity.CompanionStopWorkingWithPlayer();
				}
				else if (compOpt == 2)
				{
					entity.CompanionContinueWorkingWithPlayer();
				}
				break;
			}
		}
		return;
	}
	
	public override GameObject  spawnEntityOnRoom(QuestScript script, GameObject e, eRoomType rType)
	{
		GameObject retorno = null;
		Room spawnroom = null;
		Generator generator = Generator.getGenerator();
		eRoomType room_type = rType;
		// Only FIRST_ROOM and LAST_ROOM are resolved. Any other room type returns null without
		// spawning anything.
		switch (room_type)
		{
			case eRoomType.FIRST_ROOM:
			{
				spawnroom = generator.getFirstRoom();
				break;
			}
			case eRoomType.LAST_ROOM:
			{
				spawnroom = generator.getLastRoom();
				break;
			}
		}
		if (spawnroom != null)
		{
			int i;
			// The player is moved rather than cloned. Clones are parented under the EntityManager
			// with yaw PORTAL_ROTATION - 45 plus the parent yaw.
			if (e == PlayerController.getPlayer())
			{
				retorno = e;
				retorno.transform.parent = EntityManager.getManager().transform;
			}
			else
			{
				retorno = (MonoBehaviour.Instantiate(e, new Vector3(0, 0, 0), Quaternion.identity) as GameObject);
				retorno.transform.parent = EntityManager.getManager().transform;
				float desiredRotation = QuestSystem.PORTAL_ROTATION - 45 + (!retorno.transform.parent ? 0 : retorno.transform.parent.rotation.eulerAngles.y);
				Quaternion rotation = retorno.transform.rotation;
				Vector3 euler = rotation.eulerAngles;
				euler.y = desiredRotation;
				rotation.eulerAngles = euler;
				retorno.transform.rotation = rotation;
			}
			// Portals are placed with the room's teleport placement, and everything else with its
			// entity placement.
			if ((retorno.GetComponent(typeof(NeutralPortalBehaviour)) as NeutralPortalBehaviour) != null)
			{
				spawnroom.positionTelep(retorno);
			}
			else
			{
				spawnroom.positionEntity(retorno);
			}
			// The player is detached again after placement, and companions are respawned at its
			// new spot.
			if (e == PlayerController.getPlayer())
			{
				retorno.transform.parent = null;
				CompanionManager.respawnCompanions();
			}
			if (script != null) script.lastSpawnEntity = retorno; else {
				i = 0;
				for (; i < this.scripts.Count; )
				{
					(this.scripts[i] as QuestScript).lastSpawnEntity = retorno;
					i++;
				}
			}
		}
		else
		{
			retorno = null;
		}
		return retorno;
	}
	
	/// <summary>
	/// Only the dead state is recognised. An entity that is null, has no character, or is asked
	/// about any other state gives false.
	/// </summary>
	public override bool  checkEntityState(EntityMain e, eEntityState sType)
	{
		if ((bool)e && (e.GetCharacter() != null))
		{
			switch (sType)
			{
				case eEntityState.STATE_DEAD:
				{
					return !e.GetCharacter().IsAlive();
				}
			}
		}
		return false;
	}
	
	public override void  countKill(int type, int subtype, int subsubtype)
	{
		// A negative type skips per-script counting, which lets setSaveQuestData refresh the log
		// totals without adding a kill.
		if (type >= 0)
		{
			int i = 0;
			for (; i < this.scripts.Count; )
			{
				(this.scripts[i] as QuestScript).countKill(type, subtype, subsubtype);
				i++;
			}
		}
		QuestLogData[] logs = this.questLogs.getQuestLogs();
		
		foreach (QuestLogData ub in logs)
		{
			// Only logs linked by LOG_KILLCOUNT have a nonzero killsNeed, and only those re-read
			// their totals from the script they point at.
			if (ub.killsNeed != 0)
			{
				ub.killsCount = ub.killsScriptRef.getKillCount(ub.killsType, ub.killsSubType, ub.killsSubSubType);
			}
		}
		this.questLogsChanged = true;
		return;
	}
	
	/// <summary>
	/// Passes the event to every script, and each script keeps its own counter for the
	/// PLAYER_LEVEL_UPS condition.
	/// </summary>
	public override void countLevelUp()
	{
		int i = 0;
		for (; i < this.scripts.Count; )
		{
			(this.scripts[i] as QuestScript).countLevelUp();
			i++;
		}
		return;
	}
	
	public override void  countDead()
	{
		int i = 0;
		for (; i < this.scripts.Count; )
		{
			(this.scripts[i] as QuestScript).countDead();
			i++;
		}
		return;
	}
	
	/// <summary>
	/// Every script records the used item id, which the ITEM_USED condition then reads.
	/// </summary>
	public override void  useItem(int UId)
	{
		int i = 0;
		for (; i < this.scripts.Count; )
		{
			(this.scripts[i] as QuestScript).useItem(UId);
			i++;
		}
		return;
	}
	
	public override void  Main()
	{
		return;
	}
}
