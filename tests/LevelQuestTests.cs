/*
 * Builds level scenes on the engine test host and checks generation, travel, quest scripts, quest
 * givers, story pages and achievements through what they leave in the GUI, the quest system and
 * the generated objects. Most tests call MakeLevel, which resets shared static state (the web page
 * stub, Application.dataPath, the player reference, QuestSystem.mapType and mapID,
 * Generator.generated) and then adds a Generator before driving frames with EngineHost.RunFrames.
 * Hud builds on that scene with the managers and HUD objects that dialogue pop-ups use, and Wire,
 * Press and PressFire stand in for prefab wiring and player input. Tests that assign
 * QuestScript.SCRIPTS depend on Dispose restoring the scripts captured when the type initialized.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Level building, level travel, quest scripts, quest giver, story pages, achievements.
public class LevelQuestTests : EngineTest
{
	/// <summary>
	/// Holds what MakeLevel hands back, so tests can reach the player object, the quest label's
	/// GUI, the quest system and the inactive portal template that the quest system lists as its
	/// only entity.
	/// </summary>
	class Level
	{
		public GameObject player;
		public guiRefresher gui;
		public QuestSystem qs;
		public EntityMain portalPrefab;
	}

	/// <summary>
	/// Created once when the type initializes and shared by every test in it, so all level scenes
	/// read the same data folder.
	/// </summary>
	static readonly string DataPath = System.IO.Directory.CreateTempSubdirectory("levelquest").FullName;
	/// <summary>
	/// The static constructor runs before any test body, so the table file is already on disk when
	/// MakeLevel points Application.dataPath at the folder.
	/// </summary>
	static LevelQuestTests() { System.IO.File.WriteAllText(DataPath + "/CombinationTable.txt", "order\ntitles\ndescs\n"); }

	// A level scene: text manager, entity manager, player, quest text box, a floor on the
	// "Terrain" layer, a portal template and the quest system with the main script's texts.
	static Level MakeLevel()
	{
		var l = new Level();
		// Clears the web page calls recorded by an earlier test.
		Stubs.WebPage.Reset();
		// the game data folder: language 0 reads keys as the texts; the word order table has its three rows
		Application.dataPath = DataPath;
		Make<TextManager>("Text");
		Make<EntityManager>("EntityManager");
		// the player as the level holds it; its own Start needs the whole prefab, so it stays off
		var pc = Make<PlayerController>("Player");
		// The components are disabled before any frame runs, so their Start is not called; the
		// fields they would have set are filled by hand below.
		foreach (Component c in pc.GetComponents(typeof(MonoBehaviour))) ((MonoBehaviour)c).enabled = false;
		pc.components = new Player();
		// Three weapon slots and eight bag slots are sized here.
		pc.components.inventory.weapon = new Weapon[3];
		pc.components.inventory.bagSlots = new Item[8];
		// Both the static reference and setPlayer are set, because tests read the player back
		// through GetPlayerRef and through getPlayer.
		PlayerController.playerRef = pc;
		l.player = pc.gameObject;
		PlayerController.setPlayer(l.player);
		l.gui = Make<guiRefresher>("GUI");
		var box = Make<UGUIObject>("Box");
		l.gui.questText = Make<ULabel>("QuestText");
		box.addChild(l.gui.questText);
		l.gui.tutorialContainer = Make<USprite>("TutorialBox");
		// The quest label is a child of Box, so once Box is deactivated the label still exists and
		// takes text while its box stays hidden.
		box.gameObject.active = false;
		var portal = new GameObject("PortalPrefab");
		portal.AddComponent<NeutralPortalBehaviour>().goToPlace = new GotoPlace();
		// Kept inactive so it stays a template; the portal test checks that the portal found later
		// is a different object from this one.
		portal.active = false;
		l.portalPrefab = portal.GetComponent<EntityMain>();
		var floor = new GameObject("Floor");
		floor.layer = LayerMask.NameToLayer("Terrain");
		floor.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
		// With the default height of 1, the collider's top face sits at -0.6 + 0.5 = -0.1.
		floor.transform.position = new Vector3(0, -0.6f, 0);
		Make<UGUI>("UIRoot");
		l.qs = Make<QuestSystem>("QuestSystem");
		l.qs.questDialog = Make<UToolTip>("QuestDialog");
		// Text index 0 is "Kill five" and index 1 is "Portal open"; tests compare the quest label
		// against these strings, for example the trigger test expects text 1 to read "Portal
		// open".
		var group = new QuestString.Group { texts = new[] { "Kill five", "Portal open" } };
		l.qs.texts = new[] { new QuestString { texts = new[] { group } } };
		l.qs.entities = new[] { l.portalPrefab };
		// GoingToAPlace expects world 0 to load the scene named "Garden", the first entry here.
		l.qs.mapNames = new[] { "Garden", "Fire", "Dead" };
		// Other tests set mapType 2 and mapID 5 or 6, and Generator.generated may be left true, so
		// all three are reset for each scene.
		QuestSystem.mapType = 0;
		QuestSystem.mapID = 0;
		Generator.generated = false;
		// Two frames let the new components start before the test goes on.
		EngineHost.RunFrames(2);
		return l;
	}

	[Fact]
	public void GeneratedLevelJoinsFirstAndLastRoomByDoorsAndStartsPlayerInFirst()
	{
		var l = MakeLevel();
		var gen = Make<Generator>("Generator");
		EngineHost.RunFrames(1);

		Assert.True(Generator.EstaTodoListo());
		Room first = gen.getFirstRoom(), last = gen.getLastRoom();
		Assert.NotSame(first, last);
		// walk the doors back from the last room: each step lowers the difficulty by one
		Room r = last;
		// Each step follows a door to the room one difficulty lower, from the last room back to
		// the first; the steps < 100 check stops a chain that never reaches the first room from
		// looping forever.
		for (int steps = 0; r != first; steps++)
		{
			Assert.True(steps < 100);
			r = r.doors.Cast<Door>().Select(d => d.to).First(t => t.difficulty == r.difficulty - 1);
		}
		// The player must stand exactly on the first room's centre.
		Assert.Equal(first.center(), l.player.transform.position);
		// The assertion message joins at most three of the exceptions the host recorded.
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	[Fact]
	public void KillingTheEnemiesTheMainScriptAsksForOpensItsPortal()
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		// An empty save array starts the quest scripts from nothing before changeLevel.
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(2);
		Assert.Equal("Kill five", l.gui.questText.text);

		// Five kills of (1, 2, 3) meet the "Kill five" text; one frame later the label has moved
		// on to text 1 and a portal has been spawned.
		for (int i = 0; i < 5; i++) l.qs.countKill(1, 2, 3);
		EngineHost.RunFrames(1);

		Assert.Equal("Portal open", l.gui.questText.text);
		EntityMain portal = l.qs.getEntityByTag(QuestSystem.EID_PORTAL2);
		Assert.NotNull(portal);
		// The spawned portal is a copy of the template, not the template itself, and it leads to
		// world 0, level 1.
		Assert.NotSame(l.portalPrefab, portal);
		var to = portal.GetComponent<NeutralPortalBehaviour>().goToPlace;
		Assert.Equal(new[] { 0, 1 }, new[] { to.world, to.level });
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	[Fact]
	public void QuestProgressSavedAndLoadedComesBackTheSame()
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(2);
		for (int i = 0; i < 4; i++) l.qs.countKill(1, 2, 3);
		// Four kills of (1, 2, 3) and one of (1, 2, 4) give the counts checked below: 5 in all, 4
		// and 1 for the exact types, and 5 for (1, -1, -1), where -1 matches any subtype and
		// sub-subtype.
		l.qs.countKill(1, 2, 4);
		EngineHost.RunFrames(1);

		SaveQuestData[] saved = QuestSystem.getSaveQuestData();
		// With the scripts cleared, setSaveQuestData has to rebuild them from the saved data
		// alone.
		l.qs.scripts.Clear();
		QuestSystem.setSaveQuestData(saved);

		var back = (QuestScript)l.qs.scripts[0];
		Assert.Equal(1, back.scriptMe.getLevel());
		Assert.Equal(2, back.scriptMe.getVars()[0]);
		Assert.Equal(new[] { 5, 4, 1, 5 }, new[] { back.killCount, back.getKillCount(1, 2, 3), back.getKillCount(1, 2, 4), back.getKillCount(1, -1, -1) });
	}

	[Fact]
	public void SixthBossKilledUnlocksBossmanAndTellsThePage()
	{
		Stubs.WebPage.Reset();
		var ac = Make<AchievementController>("Achievements");
		EngineHost.RunFrames(1);
		// The id set here is the number the page is expected to receive in sendStat(12).
		ac.bossman.id = 12;
		// Five boss kills leave the achievement locked and send nothing to the page; the sixth
		// unlocks it and sends two calls, and a seventh sends no more, so the count stays at 2.
		for (int i = 0; i < 5; i++) AchievementController.GetInstance().TriggerBossman();
		Assert.False(ac.bossman.unlocked);
		Assert.Empty(Stubs.WebPage.Calls);

		AchievementController.GetInstance().TriggerBossman();

		Assert.True(ac.bossman.unlocked);
		Assert.Equal(new[] { "AchievementModule.unityAward(right, " + ac.bossman.imageName + ", " + ac.bossman.name + ")", "AchievementModule.sendStat(12)" },
			Stubs.WebPage.Calls.Select(c => c.ToString()));
		AchievementController.GetInstance().TriggerBossman();
		Assert.Equal(2, Stubs.WebPage.Calls.Count);
	}

	[Fact]
	public void AchievementProgressSavedAndRestoredCarriesOn()
	{
		var ac = Make<AchievementController>("Achievements");
		EngineHost.RunFrames(1);
		for (int i = 0; i < 3; i++) ac.TriggerBossman();
		ac.TriggerGoblinVanquisher();
		AchievementsRecord saved = ac.GetRecord();

		// A second controller takes over: GetInstance returns it, not the first one.
		var next = Make<AchievementController>("Achievements");
		EngineHost.RunFrames(1);
		next.SetRecord(saved);
		Assert.Same(next, AchievementController.GetInstance());
		Assert.Equal(new[] { 3, 1 }, new[] { next.bossman.bossesKilledCurrent, next.goblinVanquisher.goblinsKilledCurrent });
		// The three restored kills plus three more make six, the count that unlocked bossman in
		// the previous test.
		for (int i = 0; i < 3; i++) next.TriggerBossman();
		Assert.True(next.bossman.unlocked);
	}

	[Fact]
	public void QuestLogCountsTheKillsItAsksForUntilTheQuestEnds()
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		var names = new QuestString.Group { texts = new[] { "Wolf hunt" } };
		l.qs.logtexts = new[] { new QuestString { texts = new[] { names } } };
		// log 7 named from log texts, asks for 3 kills of type 1; ends once var 1 is set
		QuestScript.SCRIPTS = new[] { new[] { "0: > 55 7 0 0; 64 7 3 1", "0: 0 1 0 1 > 62 7" } };
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(3);
		// Two kills of type 1 count toward the log's three; the type 2 kill does not, which gives
		// killsCount 2.
		l.qs.countKill(1, 4, 0);
		l.qs.countKill(1, 5, 0);
		l.qs.countKill(2, 4, 0);

		QuestLogData log = QuestSystem.getQuestLogs().Single();
		Assert.Equal(("Wolf hunt", 3, 2), (log.name, log.killsNeed, log.killsCount));
		Assert.True(QuestSystem.questLogsHasChanged());

		var vars = ((QuestScript)l.qs.scripts[0]).scriptMe;
		// Setting var 1 ends the quest, and after one frame its log is gone.
		vars.setVars(new[] { 0, 1 });
		EngineHost.RunFrames(1);
		Assert.Empty(QuestSystem.getQuestLogs());
	}

	/// <summary>
	/// Returns an inactive object so its components don't run; tests use these as templates for the
	/// generator, the spawner and the companion.
	/// </summary>
	static GameObject Prefab(string name, System.Type component = null)
	{
		var go = new GameObject(name);
		if (component != null) go.AddComponent(component);
		go.active = false;
		return go;
	}

	// Quest scripts made for one test; the shipped ones come back afterwards.
	static readonly string[][] shipped = QuestScript.SCRIPTS;
	public override void Dispose() { QuestScript.SCRIPTS = shipped; base.Dispose(); }

	[Fact]
	public void CorridorsJoinEachPairOfFacingDoors()
	{
		MakeLevel();
		var gen = Make<Generator>("Generator");
		gen.corridorPrefab = Prefab("Corridor");
		EngineHost.RunFrames(1);

		// Collects the doors of rooms with difficulty 0 to 20; doors in rooms above difficulty 20
		// are not checked.
		var doors = gen.getRoomsByDifficulty(0).Concat(Enumerable.Range(1, 20).SelectMany(gen.getRoomsByDifficulty)).SelectMany(r => r.doors.Cast<Door>()).ToList();
		// Positions of the generator's direct children, which hold the placed corridor pieces.
		var corridor = gen.transform.Cast<Transform>().Select(t => t.position).ToList();
		Assert.NotEmpty(doors);
		foreach (Door d in doors)
		{
			// the cell just outside each door is corridor
			int dx = d.side == Door.SIDE_RIGHT ? 1 : d.side == Door.SIDE_LEFT ? -1 : 0, dz = d.side == Door.SIDE_TOP ? 1 : d.side == Door.SIDE_BOTTOM ? -1 : 0;
			Assert.Contains(gen.cellToWorld(d.x + dx, d.z + dz), corridor);
		}
	}

	static System.Collections.Generic.IEnumerable<EntityMain> Enemies(Generator gen)
	{
		// Children of the generator without an EntityMain, such as corridors and the exit, are
		// filtered out.
		return gen.transform.Cast<Transform>().Select(t => t.GetComponent<EntityMain>()).Where(e => e != null);
	}

	[Fact]
	public void GeneratedEnemiesKilledStayDeadOnTheirMapOnly()
	{
		MakeLevel();
		// Map 2, id 5; the later part of the test switches to id 6.
		QuestSystem.mapType = 2; QuestSystem.mapID = 5;
		var enemy = Prefab("Enemy", typeof(EntityMain));
		var gen = Make<Generator>("Generator");
		gen.enemyPrefabs = new[] { enemy };
		gen.exitPortalPrefab = Prefab("Exit");
		EngineHost.RunFrames(1);
		var ids = Enemies(gen).Select(e => e.generationID).ToList();
		Assert.NotEmpty(ids);
		// Generated ids run 0, 1, 2 and on in the order of the generator's children.
		Assert.Equal(Enumerable.Range(0, ids.Count), ids);
		Assert.Equal(gen.getLastRoom().center(), gen.transform.Find("Exit(Clone)").position);

		// After enemy 1 dies, every child is destroyed and the map is generated again: id 1 is
		// absent and there is one enemy fewer.
		Generator.entityDies(1);
		foreach (Transform t in gen.transform.Cast<Transform>()) Object.DestroyImmediate(t.gameObject);
		gen.generate();
		Assert.DoesNotContain(1, Enemies(gen).Select(e => e.generationID));
		Assert.Equal(ids.Count - 1, Enemies(gen).Count());

		// On map id 6 the same id 1 is generated again, so the death only applies to map 5.
		QuestSystem.mapID = 6;
		foreach (Transform t in gen.transform.Cast<Transform>()) Object.DestroyImmediate(t.gameObject);
		gen.generate();
		Assert.Contains(1, Enemies(gen).Select(e => e.generationID));
	}

	[Fact]
	public void DungeonSelectorBuildsTheChosenLevelOnlyWhenAsked()
	{
		var fire3 = Prefab("Fire_03");
		// Level (2, 1) is expected to resolve to this registered resource.
		Resources.Register("scenes/Fire_03", fire3);
		var selector = Make<DungeonSelector>("Dungeon");
		DungeonSelector.INIT_LEVEL = false;
		DungeonSelector.SetNextLevel(2, 1);
		EngineHost.RunFrames(2);
		// While INIT_LEVEL is false no frame builds anything, so the selector has no child.
		Assert.Equal(0, selector.transform.childCount);

		DungeonSelector.INIT_LEVEL = true;
		EngineHost.RunFrames(2);

		Assert.Equal("Fire_03(Clone)", selector.transform.Cast<Transform>().Single().name);
		// The flag is cleared once the level is built, so later frames do not build it again.
		Assert.False(DungeonSelector.INIT_LEVEL);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(4)]
	public void SpawnerAreaSpawnsOneInTheMiddleAndMoreInACircle(int count)
	{
		var area = new GameObject("Spawner");
		// The area stays inactive while its children and entity list are set up, so SpawnerArea
		// only runs once everything is in place.
		area.active = false;
		var apparition = new GameObject("AreaApparition").transform;
		apparition.parent = area.transform;
		apparition.position = new Vector3(10, 0, 20);
		apparition.localScale = new Vector3(8, 1, 8);
		new GameObject("AreaTrigger").transform.parent = area.transform;
		var wolf = new GameObject("Wolf");
		area.AddComponent<SpawnerArea>().entitiesAtStart = Enumerable.Repeat(wolf, count).ToArray();
		area.active = true;
		EngineHost.RunFrames(1);

		var spawned = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Wolf(Clone)").Select(t => t.position - apparition.position).ToList();
		Assert.Equal(count, spawned.Count);
		// A single wolf lands on the apparition's position (offset 0); each of four lands 2 units
		// away, compared to three decimal places.
		foreach (Vector3 off in spawned) Assert.Equal(count == 1 ? 0f : 2f, off.magnitude, 3);
	}

	[Fact]
	public void QuestScriptsWaitUntilTheLevelIsGenerated()
	{
		var l = MakeLevel();
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(3);
		// Without a Generator the scripts have not run, so the label is still empty after three
		// frames.
		Assert.Equal("", l.gui.questText.text);

		Make<Generator>("Generator");
		EngineHost.RunFrames(3);
		Assert.Equal("Kill five", l.gui.questText.text);
	}

	[Theory]
	[InlineData("0: 13 3 > 0 1 1", true)]          // three kills of anything
	[InlineData("0: 13 3 0 1 2 > 0 1 1", false)]   // three of one sub-subtype
	[InlineData("0: 13 3 0 1 > 0 1 1", true)]      // three of the subtype, any sub-subtype
	[InlineData("0: 13 3 0 2 > 0 1 1", false)]     // another subtype
	public void KillConditionCountsByTypeSubtypeAndSubSubtype(string trigger, bool met)
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		QuestScript.SCRIPTS = new[] { new[] { trigger } };
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		// Two kills of (0, 1, 2) and one of (0, 1, 3): three of anything and three of subtype 1
		// meet the condition, only two match the one sub-subtype and none match subtype 2; var 1
		// becomes 1 when the condition is met.
		l.qs.countKill(0, 1, 2);
		l.qs.countKill(0, 1, 2);
		l.qs.countKill(0, 1, 3);
		EngineHost.RunFrames(3);
		Assert.Equal(met ? 1 : 0, ((QuestScript)l.qs.scripts[0]).scriptMe.getVars()[1]);
	}

	[Fact]
	public void TriggerFiresOncePerQuestUnlessRearmedForTheNextLevel()
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		// trigger 0 shows text 0; trigger 1 shows text 1 and (event 11) is re-armed at the next level change
		QuestScript.SCRIPTS = new[] { new[] { "0: > 12 0 0", "0: > 11; 12 0 1" } };
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(3);
		Assert.Equal("Portal open", l.gui.questText.text);
		// After the label is cleared, two more frames leave it empty, so neither trigger fired a
		// second time.
		l.gui.questText.text = "";
		EngineHost.RunFrames(2);
		Assert.Equal("", l.gui.questText.text);

		// resetLevel re-arms trigger 1, which shows text 1 again.
		l.qs.resetLevel();
		EngineHost.RunFrames(1);
		Assert.Equal("Portal open", l.gui.questText.text);
	}

	// A queued dialogue shows the dialogue box with its text in the box's label.
	[Fact]
	public void QuestDialogueShowsItsTextInTheBox()
	{
		var l = MakeLevel();
		Make<Generator>("Generator");
		var label = Make<ULabel>("DialogText");
		l.qs.questDialog.addChild(label);
		// The box starts hidden, so finding it active afterwards shows the script opened it.
		l.qs.questDialog.gameObject.SetActive(false);
		QuestScript.SCRIPTS = new[] { new[] { "0: > 19 0 1" } };
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);
		l.qs.changeLevel();
		EngineHost.RunFrames(3);

		Assert.True(l.qs.questDialog.gameObject.active);
		Assert.Equal("Portal open", label.text);
	}

	// Arriving on a level
	[Fact]
	public void NewGameLevelLoadRebuildsTheScriptsFromTheSaveAndRestartsTheQuestSystem()
	{
		var l = MakeLevel();
		var saved = new SaveQuestData { scriptId = 0, lastQuestId = 1, lastQuestData = new[] { 2 }, lastQuestKillData = new[] { 5, 1, 2, 3, 5 } };
		PlayerController.GetPlayerRef().questDatas = new[] { saved };
		// The flag is set and the quest system disabled, so the scene load has to turn it back on
		// and clear the flag.
		MapType.needResetQS = true;
		l.qs.enabled = false;
		// Loading "Garden" runs this factory, which adds the Generator that quest scripts wait
		// for.
		EngineHost.RegisterScene("Garden", () => Make<Generator>("Generator"), true);

		Application.LoadLevelAdditive("Garden");
		EngineHost.RunFrames(3);

		Assert.True(l.qs.enabled);
		Assert.False(MapType.needResetQS);
		var main = (QuestScript)l.qs.scripts.Cast<object>().Single();
		Assert.Equal(new[] { 1, 5 }, new[] { main.scriptMe.getLevel(), main.getKillCount(1, 2, 3) });
		Assert.True(Generator.EstaTodoListo());
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	// Every GUI field of a component gets its own child object, as the HUD prefab holds them.
	static void Wire(Component owner)
	{
		// GetFields with no arguments returns only public fields; fields that already hold a value
		// keep it.
		foreach (var f in owner.GetType().GetFields())
			if (typeof(UGUIObject).IsAssignableFrom(f.FieldType) && f.GetValue(owner) == null)
			{
				var go = new GameObject(f.Name);
				go.transform.parent = owner.transform;
				f.SetValue(owner, go.AddComponent(f.FieldType));
			}
	}

	// The level's HUD as story pages and quest givers use it: the managers, the HUD and its pop-up.
	static UPopChoice Hud()
	{
		var l = MakeLevel();
		// Time is running and dev mode is off before the managers start.
		Time.timeScale = 1;
		Persistance.DEV_MODE = false;
		var am = Make<AudioManager>("AudioManager");
		am.musicList = new[] { new WebAudio() }; am.soundList = new AudioClip[1000]; am.musicMenu = new WorldMusic();
		Make<Persistance>("Persistance").ResetProgress();
		Make<PrefabSndSet>("PrefabSndSet");
		Make<GlobalEffectManager>("GlobalEffectManager").commonEffectsPrefabs = Enumerable.Range(0, 40).Select(i => Prefab("Effect")).ToArray();
		Make<Tutorial>("Tutorial");
		var icons = Make<ScrollIconFactory>("ScrollIconFactory");
		icons.finnWeapons = icons.jakeWeapons = Enumerable.Range(0, 3).Select(i => new Texture2D(32, 32)).ToArray();
		PlayerController.GetPlayerRef().SetSwapEnabled(false);
		PlayerController.GetPlayerRef().xpNeededPerLevel = new[] { 0, 100, 300 };
		var root = UGUI.root;
		var pop = new GameObject("PopUp").AddComponent<UPopChoice>();
		pop.transform.parent = root.transform;
		Wire(pop);
		// The pop-up starts disabled, so tests can see a dialogue enable it.
		pop.enabled = false;
		var hud = new GameObject("HUD").AddComponent<GUIRefresh>();
		hud.transform.parent = root.transform;
		Wire(hud);
		// Three quest line labels are set by hand after Wire.
		hud.questLines = Enumerable.Range(0, 3).Select(i => new GameObject("QuestLine").AddComponent<ULabel>()).ToArray();
		EngineHost.RunFrames(2);
		return pop;
	}

	static void Press(KeyCode k)
	{
		// The key is held for one frame and released for the next, so each press takes two frames.
		Input.SetKey(k, true); EngineHost.RunFrame();
		Input.SetKey(k, false); EngineHost.RunFrame();
	}

	[Fact]
	public void StoryPagePickedUpShowsItsPagesInTurnAndIsRemembered()
	{
		var pop = Hud();
		var page = Make<WorldStoryPage>("StoryPage");
		page.dialog = new[] { new DialogTexts { texts = "Once upon a time" }, new DialogTexts { texts = "The end" } };
		// The page is placed on the player so it is picked up during the twelve frames that
		// follow.
		Vector3 at = page.transform.position = PlayerController.getPlayer().transform.position;
		EngineHost.RunFrames(12);

		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
		Assert.True(pop.enabled);
		Assert.Equal("Once upon a time", pop.textLabel.text);
		Press(KeyCode.Space);
		Assert.Equal("The end", pop.textLabel.text);
		Press(KeyCode.Space);
		Assert.False(pop.enabled);
		// After the last page the pick-up object is destroyed, which Unity's equality reports as
		// null.
		Assert.True(page == null);
		// The pick-up position is recorded, so the page counts as already collected.
		Assert.True(Persistance.Get().ReportEntity(at));
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	[Fact]
	public void QuestGiverOffersItsQuestAndCountsTheSnail()
	{
		var pop = Hud();
		var npc = Make<KeyPerNPC>("KeyPer");
		npc.questObjective = QuestObjectiveType.SNAIL;
		npc.objectiveAmmount = 2;
		npc.questBeginDialog = "Find the snail";
		npc.questProgressText = "Snails ";
		var snail = Make<Snail>("Snail");
		// The snail starts away from the player, so it is only counted once the player is moved
		// onto it.
		snail.transform.position = new Vector3(50, 0, 50);
		EngineHost.RunFrames(2);
		// A Fire1 press opens the giver's dialogue with its begin text; Space accepts the quest.
		Input.SetButton("Fire1", true); EngineHost.RunFrame();
		Input.SetButton("Fire1", false); EngineHost.RunFrame();
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
		Assert.Equal("Find the snail", pop.textLabel.text);
		Press(KeyCode.Space);
		Assert.Equal(QuestState.STARTED, npc.questState);

		PlayerController.getPlayer().transform.position = snail.transform.position;
		EngineHost.RunFrames(2);

		// One snail of the two needed shows as "Snails (1/2)".
		Assert.Equal("Snails (1/2)", npc.GetQuestText());
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	static void PressFire()
	{
		// Same as Press, but with the Fire1 button instead of a key.
		Input.SetButton("Fire1", true); EngineHost.RunFrame();
		Input.SetButton("Fire1", false); EngineHost.RunFrame();
	}

	// The artifact gate
	[Fact]
	public void PortalTurnsBackAPlayerWithoutTheArtifacts()
	{
		var pop = Hud();
		var go = new GameObject("Portal");
		go.active = false;
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<Animation>();
		var portal = go.AddComponent<NeutralPortalBehaviour>();
		// the entity parts the portal carries need the whole entity prefab; only the portal runs
		foreach (Component c in go.GetComponents(typeof(MonoBehaviour))) ((MonoBehaviour)c).enabled = c == portal;
		portal.goToPlace = new GotoPlace();
		// The player has no artifacts, so one required artifact is enough for the portal to
		// refuse.
		portal.neededArtifacts = 1;
		go.active = true;
		EngineHost.RunFrames(2);

		PressFire();

		Assert.Equal("Key-per:\nYou haven't got the required artifacts. Go fetch them.", pop.textLabel.text);
		Press(KeyCode.Space);
		Assert.False(pop.enabled);
		// mapID stays 0: the refused player went nowhere.
		Assert.Equal(0, QuestSystem.mapID);
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}

	// Travel to a place
	[Fact]
	public void GoingToAPlaceLoadsItsSceneAndStartsThePlayerAtTheSpot()
	{
		var pop = Hud();
		// the companion waits off stage: its own parts need the whole companion prefab
		PlayerController.GetPlayerRef().directCompanion = Prefab("Companion", typeof(Symeria)).GetComponent<Symeria>();
		EngineHost.RegisterScene("Garden", () => Make<Generator>("Generator"), true);
		WebAssetsManager.Set(null); // no web loader: the level's scene is loaded directly
		QuestSystem.setSaveQuestData(new SaveQuestData[0]);

		EntityManager.getManager().GotoPlace(new GotoPlace { world = 0, level = 1, toRoomId = 255, toX = 3, toZ = 4 });
		// GotoPlace disables the quest system at once; three frames later "Garden", the name of
		// world 0, is loaded, mapID is 1, the quest system runs again and the player stands at x
		// 3, z 4.
		Assert.False(QuestSystem.getQuestSystem().enabled);
		EngineHost.RunFrames(3);

		Assert.Equal("Garden", Application.loadedLevelName);
		Assert.Equal(1, QuestSystem.mapID);
		Assert.True(QuestSystem.getQuestSystem().enabled);
		Vector3 p = PlayerController.getPlayer().transform.position;
		Assert.Equal(new[] { 3f, 4f }, new[] { p.x, p.z });
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Take(3)));
	}
}
