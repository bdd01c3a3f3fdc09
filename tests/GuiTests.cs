/*
 * Tests for the U* GUI screens and a few scene scripts, each run in a fresh engine world from the
 * EngineTest base. Scene() sets up a 900 by 600 screen, resets the statics these screens read and
 * builds a disabled player with a small inventory. It also builds the singletons the screens look
 * up and returns the GUI root. Builders such as MainMenu, Hud and Sheet hang one screen under that
 * root, and Wire fills its empty GUI fields with child objects. Input goes through the Input
 * class: Click puts the mouse on an object's rectum centre, then presses and releases it over two
 * frames. Press does the same with a key, and Dispose sets back the game statics these tests
 * change.
 */
using System;
using UnityEngine;
using Xunit;

// The in-house GUI framework (U*) and the screens built on it.
public class GuiTests : EngineTest
{
	// The game's statics outlive the engine world; put back the ones these tests set.
	public override void Dispose()
	{
		// The engine world is reset first. The lines below then put each game static these tests
		// write back to a fixed value, so a later test does not inherit one.
		base.Dispose();
		// MainMenu installs its own WebAssetsManager; this clears it.
		WebAssetsManager.Set(null);
		// QS is set by Hud and scenesNames by MainMenu.
		QuestSystem.QS = null; QuestSystem.scenesNames = null;
		QuestSystem.mapType = QuestSystem.mapID = 0;
		// The menu tests assert 0 or 1 for lastAskedScene_World, so -1 keeps a value left by an
		// earlier test from matching them.
		QuestSystem.lastAskedScene_World = QuestSystem.lastAskedScene_Level = -1;
		QuestSystem.MUST_SPAWN_COMPANION = MapType.needResetQS = MiniMap.ReadyForThis = false;
		DungeonSelector.SetNextLevel(0, 0);
		Persistance.HasRecord = Persistance.DEV_MODE = false;
		PlayerController.playerRef = null;
		// HudPauseHelpAndSoundButtons can end with the game paused at time scale 0.
		Time.timeScale = 1;
		// The menu and settings tests change the size and toggle full screen, so all three values
		// are set back.
		Screen.width = 1024; Screen.height = 768; Screen.fullScreen = false;
		// MaterialHelpersScrollTintAndSetTheSky sets the skybox, fog and a fog density of 0.2
		// through SkyboxSet.
		RenderSettings.skybox = null; RenderSettings.fog = false; RenderSettings.fogDensity = 0.01f; RenderSettings.fogColor = Color.gray;
	}

	// A 900 by 600 screen (root scale 1) with a GUI root; the player as the level holds it (its
	// own Start needs the whole prefab, so it stays off and only its references are set).
	static UGUI Scene()
	{
		// A height of 600 gives a root scale of 1, so offsets and texture sizes become rect values
		// in pixels. The quickbar test's expected Rect(440, 360, 40, 40) depends on this.
		Screen.width = 900; Screen.height = 600; Screen.fullScreen = false;
		Time.timeScale = 1;
		Stubs.WebPage.Reset();
		// With HasRecord false the menu sees no save; MenuPlayWithSaveAsksBeforeWipingIt sets it
		// true to get the confirm panel.
		Persistance.HasRecord = false; Persistance.DEV_MODE = false; Persistance.CHEATS_ENABLED = false;
		var pc = Make<PlayerController>("Player");
		// Every MonoBehaviour on the player object is switched off, so the frame loop runs none of
		// the player's own scripts.
		foreach (Component c in pc.GetComponents(typeof(MonoBehaviour))) ((MonoBehaviour)c).enabled = false;
		// Three weapon slots, no bag slots and one learned spell, Fireball at level 1. The
		// quickbar tests find that spell's option by its title, and setting its level to 0 leaves
		// the picker with nothing to offer.
		pc.components = new Player();
		pc.components.inventory.weapon = new Weapon[3];
		pc.components.inventory.bagSlots = new Item[0];
		pc.components.inventory.spells = new Spell[] { new Spell { title = "Fireball", level = 1, guiImage = new Texture2D(40, 40) } };
		pc.xpNeededPerLevel = new[] { 0, 100, 300 };
		// One Update is run by hand, because the disabled component gets none from the frame loop.
		pc.Update();
		var eye = new GameObject("Camera"); eye.transform.parent = pc.transform;
		// The private cam field is set by reflection with a camera child of the player;
		// CameraMatrixShiftsProjectionByDepth reads it back through GetCamera.
		typeof(PlayerController).GetField("cam", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pc, eye.AddComponent<Camera>());
		// GetPlayerRef and getPlayer, used by the screens and the tests, read this static.
		PlayerController.playerRef = pc;
		var am = Make<AudioManager>("AudioManager");
		// The volumes start at 0.45, the value the menu test expects after the sound button is
		// clicked twice; the 1000 sound entries are all null.
		am.musicList = new[] { new WebAudio() }; am.soundList = new AudioClip[1000]; am.musicMenu = new WorldMusic(); am.globalSoundVolume = 0.45f; am.globalMusicVolume = 0.45f;
		Make<Tutorial>("Tutorial");
		var icons = Make<ScrollIconFactory>("ScrollIconFactory");
		// Finn and Jake share one array of three 32 by 32 icons.
		icons.finnWeapons = icons.jakeWeapons = new[] { new Texture2D(32, 32), new Texture2D(32, 32), new Texture2D(32, 32) };
		var ac = Make<AchievementController>("Achievements");
		ac.totallyWorthit = new AchievementTotallyWorthit(); ac.jackOfAllTrades = new AchievementJackOfAllTrades();
		Make<ProjectManager>("ProjectManager");
		// The GUI root is made last, after every object it may look up exists.
		return Make<UGUI>("GUI");
	}

	/// <summary>
	/// Makes a named child under parent and adds T to it. When w is above 0, a button gets a w by h
	/// idle texture and a sprite gets a w by h texture; that size becomes the object's rect, scaled
	/// with the screen. For example, a 50 by 50 button is 100 by 100 on a 1200-pixel-high screen.
	/// </summary>
	static T Add<T>(Component parent, string name, int w = 0, int h = 0) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		T c = go.AddComponent<T>();
		if (c is UButton b && w > 0) b.idle.texture = new Texture2D(w, h);
		if (c is USprite s && w > 0) s.setTexture(new Texture2D(w, h));
		return c;
	}

	// Gives each empty GUI field of a screen script a child object named after the field.
	static void Wire(Component owner, Component parent)
	{
		// Only null fields whose type is a UGUIObject are filled, so fields set before the call
		// are kept. Each new object is a direct child of parent, whatever its owner. A
		// UResistances is wired into itself, and each button gets a 20 by 20 idle texture so it
		// has a size a click can hit.
		foreach (var f in owner.GetType().GetFields())
			if (typeof(UGUIObject).IsAssignableFrom(f.FieldType) && f.GetValue(owner) == null)
			{
				var go = new GameObject(f.Name);
				go.transform.parent = parent.transform;
				var c = go.AddComponent(f.FieldType);
				f.SetValue(owner, c);
				if (c is UResistances) Wire(c, c);
				if (c is UButton b) b.idle.texture = new Texture2D(20, 20);
			}
	}

	/// <summary>
	/// rectum measures y from the top of the screen, while the mouse position measures it from the
	/// bottom, so y is flipped. A centre at y 100 on a 600-pixel screen puts the mouse at y 500.
	/// </summary>
	static void MouseAt(UGUIObject o)
	{
		Input.mousePosition = new Vector3(o.rectum.center.x, Screen.height - o.rectum.center.y, 0);
	}

	/// <summary>
	/// The button is held through one frame and released in the next, so the GUI sees both the
	/// press and the release; the mouse stays on o after the click.
	/// </summary>
	static void Click(UGUIObject o)
	{
		MouseAt(o);
		Input.SetMouseButton(0, true); EngineHost.RunFrame();
		Input.SetMouseButton(0, false); EngineHost.RunFrame();
	}

	/// <summary>
	/// Same two-frame press and release as Click, for a key.
	/// </summary>
	static void Press(KeyCode k)
	{
		Input.SetKey(k, true); EngineHost.RunFrame();
		Input.SetKey(k, false); EngineHost.RunFrame();
	}

	/// <summary>
	/// Holds the menu and the buttons of its panels that the menu tests click or check.
	/// </summary>
	class Menu
	{
		public ToonGUI gui; public UButton play, cont, yes, no, audio, music, full, help, closeHelp; public UStory story;
	}

	/// <summary>
	/// Persistance is made before the menu so the menu can find it. The login, confirm and help
	/// panels start hidden. Each button gets its own offset so that no two click centres fall on
	/// the same button. Two frames let the new objects start before btnGuest on the login panel is
	/// clicked.
	/// </summary>
	static Menu MainMenu(UGUI root)
	{
		var m = new Menu();
		var p = Make<Persistance>("Persistance");
		var go = new GameObject("Menu"); go.transform.parent = root.transform;
		m.gui = go.AddComponent<ToonGUI>();
		m.gui.playerPrefab = new GameObject("PlayerPrefab");
		m.gui.login = Add<USprite>(m.gui, "login", 300, 200); m.gui.login.enabled = false;
		var guest = Add<UButton>(m.gui.login, "btnGuest", 40, 20);
		m.gui.areYouSure = Add<USprite>(m.gui, "areYouSure", 300, 200); m.gui.areYouSure.enabled = false;
		// Yes and No are both 40 by 20 on the same panel; without the 100-pixel shift of No, a
		// click at either centre would land on both.
		m.yes = Add<UButton>(m.gui.areYouSure, "btnYes", 40, 20); m.no = Add<UButton>(m.gui.areYouSure, "btnNo", 40, 20); m.no.offset.x = 100;
		m.gui.help = Add<USprite>(m.gui, "help", 300, 200); m.gui.help.enabled = false;
		m.closeHelp = Add<UButton>(m.gui.help, "btnCloseHelp", 40, 20);
		m.gui.version = Add<ULabel>(m.gui, "version");
		m.play = m.gui.newGame = Add<UButton>(m.gui, "btnPlay", 100, 30); m.play.offset = new Vector2(400, 300);
		m.cont = m.gui.continueGame = Add<UButton>(m.gui, "btnContinue", 100, 30); m.cont.offset = new Vector2(400, 350);
		m.gui.about = Add<UButton>(m.gui, "btnAbout", 100, 30); m.gui.about.offset = new Vector2(400, 400);
		m.audio = m.gui.btnAudio = Add<UButton>(m.gui, "btnAudio", 30, 30); m.audio.offset = new Vector2(800, 550);
		m.music = m.gui.btnMusic = Add<UButton>(m.gui, "btnMusic", 30, 30); m.music.offset = new Vector2(840, 550);
		m.full = Add<UButton>(m.gui, "btnFull", 30, 30); m.full.offset = new Vector2(760, 550);
		m.help = Add<UButton>(m.gui, "btnHelp", 30, 30); m.help.offset = new Vector2(720, 550);
		m.story = Add<UStory>(root, "Story");
		m.story.background = Add<USprite>(m.story, "background");
		m.story.dialog_label = Add<ULabel>(m.story, "dialog");
		// btnNext covers the whole 900 by 600 screen, so a click at its centre reaches it wherever
		// the story places it.
		Add<UButton>(m.story, "btnNext", 900, 600);
		m.story.dialogs = new[] { new StoryPage { text = "Once", image = new Texture2D(900, 600) } };
		// Scene 0 gets a name, and the menu tests expect a load of world 0 or 1.
		QuestSystem.scenesNames = new System.Collections.Hashtable { { 0, "Garden" } };
		// The loader prefab is a bare object; the menu tests look for an object named LoadScreen
		// once a load starts.
		WebAssetsManager.Set(new WebAssetsManager { screenLoaderPrefab = new GameObject("LoaderPrefab") });
		EngineHost.RunFrames(2);
		Click(guest);
		return m;
	}

	// New game with no save: the story plays, and its end loads the first level.
	[Fact]
	public void MenuPlayWithoutSaveShowsStoryThenLoadsFirstLevel()
	{
		var m = MainMenu(Scene());
		// Both values start nonzero, so the sum of 0 asserted below shows that New Game set 2 and
		// 3 back.
		QuestSystem.mapType = 2; QuestSystem.mapID = 3;

		Click(m.play);

		Assert.True(m.story.enabled);
		Assert.Equal("Once", m.story.dialog_label.text);
		Assert.Equal(UState.DISABLED, m.play.getState());
		Assert.Equal(0, QuestSystem.mapType + QuestSystem.mapID);
		// The story's next button is found by name because Menu keeps no field for it.
		Click((UButton)m.story.transform.Find("btnNext").GetComponent(typeof(UButton)));
		// Forty frames give the story's end time to start the load of the first level.
		EngineHost.RunFrames(40);
		Assert.NotNull(GameObject.Find("LoadScreen"));
		Assert.Equal(0, QuestSystem.lastAskedScene_World);
		Assert.Empty(EngineHost.Exceptions);
	}

	// With a save, new game asks first; No keeps the save, Yes wipes it and starts the story.
	[Fact]
	public void MenuPlayWithSaveAsksBeforeWipingIt()
	{
		var m = MainMenu(Scene());
		Persistance.HasRecord = true;
		// One frame lets the menu see the save and enable Continue.
		EngineHost.RunFrame();
		Assert.Equal(UState.IDLE, m.cont.getState());

		Click(m.play);
		Assert.True(m.gui.areYouSure.enabled);
		Assert.False(m.story.enabled);
		Click(m.no);
		Assert.False(m.gui.areYouSure.enabled);
		Assert.True(Persistance.HasRecord);

		// A second New Game goes straight to the confirm panel, and Yes wipes the save and starts
		// the story.
		Click(m.play); Click(m.yes);
		Assert.True(m.story.enabled);
		Assert.False(Persistance.HasRecord);
		Assert.Equal(UState.DISABLED, m.cont.getState());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Continue puts the saved progress into the game and loads the saved level.
	[Fact]
	public void MenuContinueRestoresProgressAndLoadsSavedLevel()
	{
		var m = MainMenu(Scene());
		var player = PlayerController.GetPlayerRef().components;
		var save = Persistance.Get();
		// Progress is saved with 7 gold on mapType 1. The live values are then set to 0, so the
		// checks after Continue can only pass if they came from the save.
		save.ResetProgress();
		player.gold = 7; QuestSystem.mapType = 1; QuestSystem.mapID = 0;
		save.GrabProgress();
		player.gold = 0; QuestSystem.mapType = 0;
		Persistance.HasRecord = true;
		// Gives a scene name under this key so Continue has a name to load.
		QuestSystem.scenesNames[256] = "Fire";
		EngineHost.RunFrame();

		Click(m.cont);

		Assert.Equal(7, player.gold);
		Assert.Equal(1, QuestSystem.lastAskedScene_World);
		Assert.NotNull(GameObject.Find("LoadScreen"));
		Assert.Equal(UState.DISABLED, m.play.getState());
		Assert.Empty(EngineHost.Exceptions);
	}

	// The sound, music, full screen and help buttons of the menu.
	[Fact]
	public void MenuSoundMusicFullScreenAndHelpButtons()
	{
		var m = MainMenu(Scene());
		var am = AudioManager.Get();

		// Each click on the sound button toggles its volume between 0 and the 0.45 set in Scene().
		Click(m.audio);
		Assert.Equal(0, am.globalSoundVolume);
		Click(m.audio);
		Assert.Equal(0.45f, am.globalSoundVolume);
		Click(m.music);
		Assert.Equal(0, am.globalMusicVolume);
		Click(m.full);
		Assert.True(Screen.fullScreen);
		// Leaving full screen restores the 900 by 600 size from before.
		Click(m.full);
		Assert.Equal(new Vector2(900, 600), new Vector2(Screen.width, Screen.height));

		Click(m.help);
		Assert.True(m.gui.help.enabled);
		// While help is open, Play is disabled, and a click on it does not start the story.
		Assert.Equal(UState.DISABLED, m.play.getState());
		Click(m.play);
		Assert.False(m.story.enabled);
		Click(m.closeHelp);
		Assert.False(m.gui.help.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Pop-up choice: Space runs OK, X runs cancel, and either closes it on the next frame.
	[Fact]
	public void PopUpSpaceRunsOkAndXRunsCancel()
	{
		var root = Scene();
		var pop = Add<UPopChoice>(root, "PopUp", 400, 200);
		Wire(pop, pop);
		pop.enabled = false;
		// Two frames let the pop-up start while hidden; Show is what brings it up.
		EngineHost.RunFrames(2);
		int ok = 0, cancel = 0;

		// While the pop-up is shown, the GUI root has focus and the player is invisible; both are
		// checked again once it closes.
		UPopChoice.Get().Show("Sure?", new DelegateCallable(() => ok++), new DelegateCallable(() => cancel++));
		Assert.True(UGUI.root.hasFocus);
		Assert.True(PlayerController.GetPlayerRef().invisible);
		Press(KeyCode.Space);
		Assert.Equal((1, 0), (ok, cancel));
		Assert.False(pop.enabled);
		Assert.False(UGUI.root.hasFocus);

		pop.Show("Sure?", new DelegateCallable(() => ok++), new DelegateCallable(() => cancel++));
		Press(KeyCode.X);
		Assert.Equal((1, 1), (ok, cancel));
		Assert.False(pop.enabled);
		Assert.False(PlayerController.GetPlayerRef().invisible);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Error path: a one-button pop-up ignores X and hides its cancel button.
	[Fact]
	public void SingleChoicePopUpIgnoresX()
	{
		var root = Scene();
		var pop = Add<UPopChoice>(root, "PopUp", 400, 200);
		Wire(pop, pop);
		EngineHost.RunFrames(2);
		int ok = 0;
		// The form with true shows OK alone, without its cancel button.
		pop.Show("Read this", new DelegateCallable(() => ok++), true);

		Press(KeyCode.X);
		Assert.True(pop.enabled);
		Assert.False(pop.buttonCancel.enabled);
		Press(KeyCode.Space);
		Assert.Equal(1, ok);
		Assert.False(pop.enabled);
	}

	// Error path: X on a pop-up shown without a cancel runs no cancel of an earlier pop-up.
	[Fact]
	public void PopUpWithoutCancelRunsNoEarlierCancel()
	{
		var root = Scene();
		var pop = Add<UPopChoice>(root, "PopUp", 400, 200);
		Wire(pop, pop);
		EngineHost.RunFrames(2);
		int cancel = 0;
		// A first pop-up with a cancel is closed with Space. The bare Show("Hello") then tests
		// that X runs no leftover cancel.
		pop.Show("Sure?", new DelegateCallable(() => { }), new DelegateCallable(() => cancel++));
		Press(KeyCode.Space);

		pop.Show("Hello");
		Press(KeyCode.X);
		Assert.Equal(0, cancel);
		Assert.False(pop.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	static GUIRefresh Hud(UGUI root)
	{
		// The quest system is disabled so only the HUD reads it. mapType 0 and mapID 0 make the
		// caption "Garden 1".
		var qs = Make<QuestSystem>("QuestSystem");
		qs.enabled = false;
		qs.mapNames = new[] { "Garden", "Fire", "Dead" };
		QuestSystem.QS = qs;
		QuestSystem.mapType = 0; QuestSystem.mapID = 0; QuestSystem.MUST_SPAWN_COMPANION = false;
		// An entity manager exists but does not run.
		Make<EntityManager>("EntityManager").enabled = false;
		PlayerController.GetPlayerRef().SetSwapEnabled(false);
		var go = new GameObject("HUD"); go.transform.parent = root.transform;
		var hud = go.AddComponent<GUIRefresh>();
		Wire(hud, hud);
		// Help and paused panels start hidden so the pause test can see them open.
		hud.help.enabled = hud.paused.enabled = false;
		// Three labels for the quest lines, which the HUD fills top to bottom.
		hud.questLines = new[] { Add<ULabel>(hud, "q0"), Add<ULabel>(hud, "q1"), Add<ULabel>(hud, "q2") };
		return hud;
	}

	// The HUD shows health, gold, keys, the level caption and the quest lines.
	[Fact]
	public void HudShowsBarsGoldKeysCaptionAndQuestLines()
	{
		var root = Scene();
		var hud = Hud(root);
		var player = PlayerController.GetPlayerRef().components;
		// 150 of 200 health makes the health bar show 75 percent.
		player.originStats.main.healthMax = 200; player.originStats.main.health = 150;
		player.gold = 42;
		player.inventory.keysCount = 3;

		EngineHost.RunFrames(2);

		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(75, hud.health.sprite.percentage);
		Assert.Equal("42", hud.gold.text);
		Assert.Equal("3", hud.keys.text);
		Assert.Equal("Garden 1", hud.levelCaption.text);
		Assert.Equal("Find 0/3 Artifacts", hud.questLines[0].text);
		Assert.Equal("No active quest", hud.questLines[1].text);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Pause, help and sound buttons of the HUD; pause waits while help is open.
	[Fact]
	public void HudPauseHelpAndSoundButtons()
	{
		var root = Scene();
		var hud = Hud(root);
		// Each button is 20 by 20, and the x offsets 0, 100, 200 and 300 keep every click on a
		// single button.
		var pause = Add<UButton>(hud, "btnPause", 20, 20);
		var help = Add<UButton>(hud, "btnHelp", 20, 20); help.offset.x = 100;
		hud.btnAudio.offset.x = 200; hud.btnMusic.offset.x = 300;
		EngineHost.RunFrames(2);

		Click(pause);
		Assert.Equal(0, Time.timeScale);
		Assert.True(hud.paused.enabled);
		// P resumes the game. With help open, P pauses again, but the paused panel stays hidden.
		Press(KeyCode.P);
		Assert.Equal(1, Time.timeScale);
		Click(help);
		Assert.True(hud.help.enabled);
		Press(KeyCode.P);
		Assert.Equal(0, Time.timeScale);
		Assert.False(hud.paused.enabled);
		Click(hud.btnAudio);
		Assert.Equal(0, AudioManager.Get().globalSoundVolume);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Builds the character sheet with four attribute rows.
	/// </summary>
	static CharacterSheetRefresher Sheet(UGUI root)
	{
		var go = new GameObject("CharacterSheet"); go.transform.parent = root.transform;
		var sheet = go.AddComponent<CharacterSheetRefresher>();
		Wire(sheet, sheet);
		float y = 100;
		// y is raised before use, so the rows for str, ran, mag and def sit at y 140, 180, 220 and
		// 260.
		foreach (var a in new[] { sheet.str, sheet.ran, sheet.mag, sheet.def })
		{
			a.offset = new Vector2(100, y += 40);
			Add<ULabel>(a, "attTxt"); Add<ULabel>(a, "attDmgTxt");
			Add<UButton>(a, "btnMinus", 20, 20);
			// Plus sits 50 pixels right of Minus so the two 20 by 20 buttons don't overlap.
			Add<UButton>(a, "btnPlus", 20, 20).offset.x = 50;
		}
		return sheet;
	}

	// A Plus click spends a point on strength; at zero points every Plus is disabled.
	[Fact]
	public void StrengthPlusSpendsThePointAndDisablesPlusAtZero()
	{
		var root = Scene();
		var sheet = Sheet(root);
		var player = PlayerController.GetPlayerRef().components;
		player.attributesPointsToAssign = 1;
		// Strength is read from the final stats before the click, so the check allows for any base
		// value.
		int strength = player.GetFinalStats().attributes.strength;
		EngineHost.RunFrames(2);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(UState.IDLE, sheet.str.btnPlus.getState());

		Click(sheet.str.btnPlus);

		Assert.Equal(strength + 1, player.GetFinalStats().attributes.strength);
		Assert.Equal(0, player.attributesPointsToAssign);
		Assert.Equal("" + (strength + 1), sheet.str.attTxt.text);
		Assert.Equal("0", sheet.attPoints.text);
		// With no points left, Plus is disabled on every row, not just the one clicked.
		Assert.Equal(UState.DISABLED, sheet.str.btnPlus.getState());
		Assert.Equal(UState.DISABLED, sheet.def.btnPlus.getState());
		Assert.Equal(UState.DISABLED, sheet.str.btnMinus.getState());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Minus takes back only points added in this session: with two points, Plus then Minus
	// returns the point, and Minus stays disabled once nothing is added.
	[Fact]
	public void MinusRefundsOnlyThisSessionsPoints()
	{
		var root = Scene();
		var sheet = Sheet(root);
		var player = PlayerController.GetPlayerRef().components;
		player.attributesPointsToAssign = 2;
		int magic = player.GetFinalStats().attributes.magic;
		EngineHost.RunFrames(2);
		// Before anything is added, Minus is disabled even with points to spend.
		Assert.Equal(UState.DISABLED, sheet.mag.btnMinus.getState());

		Click(sheet.mag.btnPlus);
		Assert.Equal(UState.IDLE, sheet.mag.btnMinus.getState());
		Click(sheet.mag.btnMinus);

		Assert.Equal(magic, player.GetFinalStats().attributes.magic);
		Assert.Equal(2, player.attributesPointsToAssign);
		Assert.Equal(UState.DISABLED, sheet.mag.btnMinus.getState());
		// A second Minus with nothing added keeps both points unspent.
		Click(sheet.mag.btnMinus);
		Assert.Equal(2, player.attributesPointsToAssign);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A click on a quickbar slot opens the picker; a click on a learned spell puts it in
	// the slot, shows its icon there and closes the picker.
	[Fact]
	public void QuickbarSlotClickPicksALearnedSpell()
	{
		var root = Scene();
		var picker = Add<QuickbarSelect>(root, "QuickbarSelect");
		// The picker is given a topLeft texture before it is first shown.
		picker.topLeft = new Texture2D(8, 8);
		var link = Add<UUssableLink>(root, "Slot3", 40, 40);
		// Slot 3 is a 40 by 40 link at (400, 400), the anchor for the picker's options.
		link.position = 3; link.offset = new Vector2(400, 400);
		var spell = PlayerInventory.getInventory().spells[0];
		EngineHost.RunFrames(2);
		Assert.False(picker.gameObject.active);

		Click(link);
		Assert.True(picker.gameObject.active);
		var option = (UButton)picker.transform.Find("Fireball").GetComponent(typeof(UButton));
		// The Fireball option sits one slot width right of the slot's x of 400 and one slot height
		// above its y of 400.
		Assert.Equal(new Rect(440, 360, 40, 40), option.rectum);
		Click(option);

		Assert.Same(spell, link.getReference());
		Assert.Same(spell.guiImage, link.content.texture);
		Assert.False(picker.gameObject.active);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Error path: a click outside the options closes the picker and leaves the slot as it was.
	[Fact]
	public void QuickbarClickElsewhereClosesPickerAndKeepsSlot()
	{
		var root = Scene();
		var picker = Add<QuickbarSelect>(root, "QuickbarSelect");
		picker.topLeft = new Texture2D(8, 8);
		var link = Add<UUssableLink>(root, "Slot3", 40, 40);
		link.position = 3; link.offset = new Vector2(400, 400);
		EngineHost.RunFrames(2);
		var before = link.getReference();

		Click(link);
		// (10, 10) is near the bottom-left corner of the screen, away from both the slot and the
		// picker.
		Input.mousePosition = new Vector3(10, 10, 0);
		Input.SetMouseButton(0, true); EngineHost.RunFrame(); Input.SetMouseButton(0, false); EngineHost.RunFrame();

		Assert.False(picker.gameObject.active);
		Assert.Same(before, link.getReference());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Error path: with nothing to offer the picker opens empty, and a click closes it.
	[Fact]
	public void QuickbarPickerWithNothingToOfferOpensEmpty()
	{
		var root = Scene();
		var picker = Add<QuickbarSelect>(root, "QuickbarSelect");
		picker.topLeft = new Texture2D(8, 8);
		var link = Add<UUssableLink>(root, "Slot3", 40, 40);
		link.position = 3; link.offset = new Vector2(400, 400);
		// A spell at level 0 is not offered, so the picker opens with no options.
		PlayerInventory.getInventory().spells[0].level = 0;
		EngineHost.RunFrames(2);

		Click(link);
		Assert.True(picker.gameObject.active);
		Assert.Empty(EngineHost.Exceptions);
		Input.mousePosition = new Vector3(10, 10, 0);
		Input.SetMouseButton(0, true); EngineHost.RunFrame(); Input.SetMouseButton(0, false); EngineHost.RunFrame();
		Assert.False(picker.gameObject.active);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Once the map is ready the mini map camera covers the map and the shown window
	// follows the player.
	[Fact]
	public void MiniMapCoversTheMapAndFollowsThePlayer()
	{
		var root = Scene();
		Make<EntityManager>("EntityManager").enabled = false;
		var cam = Make<Camera>("MiniMapCamera");
		var map = Add<MiniMap>(root, "MiniMap");
		map.minimapCamera = cam; map.visibleArea = 20;
		map.animatedSprite = new UAnimatedTexture { texture = new Texture2D(1024, 1024) };
		// The Generator statics give the map's area, which the mini map reads once it is ready.
		Generator.mapLeft = 0; Generator.mapTop = 0; Generator.mapWidth = 50; Generator.mapHeight = 50;
		Generator.mapDimensions = new Rect(0, 0, 100, 60);
		MiniMap.ReadyForThis = false;
		EngineHost.RunFrames(2);
		// While ReadyForThis is false, the camera is not moved from the origin.
		Assert.Equal(Vector3.zero, cam.transform.position);

		MiniMap.ReadyForThis = true;
		var player = PlayerController.getPlayer().transform;
		player.position = new Vector3(50, 0, 30);
		EngineHost.RunFrames(2);
		// The camera stands over the player's x and z, 6 units up.
		Assert.Equal(new Vector3(50, 6, 30), cam.transform.position);
		Assert.Equal(50 * 1.414f, cam.orthographicSize, 3);
		var centred = map.animatedSprite.animation.frameOffset;
		player.position = new Vector3(60, 0, 30);
		EngineHost.RunFrames(2);

		// Moving the player 10 units along x moves the shown window's offset in x only.
		Assert.True(map.animatedSprite.animation.frameOffset.x > centred.x);
		Assert.Equal(centred.y, map.animatedSprite.animation.frameOffset.y, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The settings panel: shown with the current volumes, a slider click sets the music
	// volume, the full screen button toggles full screen and its label, and hide fades it out.
	[Fact]
	public void SettingsPanelSlidersAndFullScreen()
	{
		var root = Scene();
		var set = Add<SettingsManager>(root, "Settings", 400, 300);
		Wire(set, set);
		set.fullScreenTexts = new[] { "Window", "Full" };
		// The slider is a 200 by 10 texture at y 50; the full screen button sits below it at y
		// 100.
		set.musicSlider.setTexture(new Texture2D(200, 10)); set.musicSlider.offset.y = 50;
		set.fullScreenButton.offset.y = 100;
		EngineHost.RunFrames(2);
		AudioManager.Get().globalMusicVolume = 0.3f;

		SettingsManager.GetInstance().Show();
		// Five frames let the panel appear and read the volume into the slider.
		EngineHost.RunFrames(5);
		Assert.Equal(0.3f, set.musicSlider.value);
		Assert.True(set.containerofall.enabled);
		// After the y flip, the mouse is at GUI y 55, inside the slider's band from 50 to 60. An x
		// of 50 on the 200-wide slider is a quarter of it, so the music volume becomes 0.25.
		Input.mousePosition = new Vector3(50, 600 - 55, 0);
		Input.SetMouseButton(0, true); EngineHost.RunFrame(); Input.SetMouseButton(0, false); EngineHost.RunFrame();
		Assert.Equal(0.25f, AudioManager.Get().globalMusicVolume, 3);
		Click(set.fullScreenButton);
		Assert.True(Screen.fullScreen);
		// fullScreenTexts index 1 is the label for full screen.
		Assert.Equal("Full", set.fullScreenLabel.text);

		set.hide();
		// Ten frames let the hide fade finish.
		EngineHost.RunFrames(10);
		Assert.False(set.containerofall.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Sky spin and bubble growth run on game time; the bubble stops after one second.
	[Fact]
	public void SkyBoxSpinsAndBubbleGrowsForOneSecond()
	{
		var sky = Make<SkyBox>("Sky"); sky.RotationSpeed = 45;
		var bubble = Make<BubbleEnlarger>("Bubble");
		// A RotationSpeed of 45 reaching 45 degrees after 50 frames means 50 frames make one
		// second of game time. In that second the bubble grows to about 1.25 in x.
		EngineHost.RunFrames(50);
		Assert.Equal(45, sky.transform.eulerAngles.y, 2);
		float grown = bubble.transform.localScale.x;
		Assert.InRange(grown, 1.24f, 1.26f);
		EngineHost.RunFrames(50);
		Assert.Equal(90, sky.transform.eulerAngles.y, 2);
		// A second 50 frames turn the sky to 90 degrees, but the bubble has stopped and its y
		// scale stays 1.
		Assert.Equal(grown, bubble.transform.localScale.x);
		Assert.Equal(1, bubble.transform.localScale.y);
	}

	// The material helpers: back plane drift, water scroll, eye tint and the level's sky
	// and fog.
	[Fact]
	public void MaterialHelpersScrollTintAndSetTheSky()
	{
		// Gives the object a MeshRenderer with a new material and returns that renderer's
		// material, so the checks can read what the scripts write.
		Material Mat(Component c) { var r = c.gameObject.AddComponent<MeshRenderer>(); r.material = new Material((Shader)null); return r.material; }
		var plane = Make<BackPlane>("BackPlane"); var planeMat = Mat(plane);
		var water = Make<Water_anim>("Water"); var waterMat = Mat(water);
		var eyes = Make<Pary_Eyes_Anim>("Eyes"); var eyesMat = Mat(eyes);
		var sky = Make<SkyboxSet>("SkySet"); sky.skybox = new Material((Shader)null); sky.fog = true; sky.fogDensity = 0.2f;
		// BackPlane has its material field cleared and works on its renderer's material.
		plane.material = null;

		EngineHost.RunFrames(100);

		Assert.Equal(0.05f * Mathf.Cos(0.44f), planeMat.mainTextureOffset.x, 4);
		Assert.Equal(0.2f * Mathf.Sin(0.23f), planeMat.mainTextureOffset.y, 4);
		Assert.Equal(1, waterMat.mainTextureOffset.y, 4);
		Assert.NotEqual(Color.white, eyesMat.GetColor("_Tint"));
		Assert.Same(sky.skybox, RenderSettings.skybox);
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.2f, RenderSettings.fogDensity);
		Assert.Empty(EngineHost.Exceptions);
	}

	// AutoDisable switches off what it lists and itself; ParticleSystemDestroy removes its
	// object once its effect and the first child's have stopped.
	[Fact]
	public void AutoDisableAndFinishedParticlesRemoveThings()
	{
		var script = Make<SkyBox>("Spinner");
		var other = new GameObject("Other");
		// The object is inactive while AutoDisable is added and set up, so its work runs when the
		// object becomes active. The checks that follow run no frame.
		var go = new GameObject("Disabler"); go.active = false;
		var auto = go.AddComponent<AutoDisable>();
		auto.scripts = new MonoBehaviour[] { script }; auto.gameObjects = new[] { other }; auto.self = true;
		go.active = true;
		Assert.False(script.enabled);
		Assert.False(other.active);
		Assert.False(go.active);

		var fx = Make<ParticleSystemDestroy>("Sparks");
		var ps = fx.gameObject.AddComponent<ParticleSystem>();
		var child = new GameObject("Smoke"); child.transform.parent = fx.transform;
		var childPs = child.AddComponent<ParticleSystem>();
		EngineHost.RunFrames(2);
		// With only the object's own effect stopped, the object remains; it goes only after the
		// child's effect stops too.
		ps.Stop();
		EngineHost.RunFrames(2);
		Assert.NotNull(GameObject.Find("Sparks"));
		childPs.Stop();
		EngineHost.RunFrames(2);
		Assert.Null(GameObject.Find("Sparks"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The world curve bends objects down and back by their depth from the camera.
	[Fact]
	public void WorldCurveBendsByDepthFromTheCamera()
	{
		Scene();
		// worldSize 100 and a camera at z 50 put the objects at the origin 50 deep. The bend is
		// 100 - sqrt(1 - 2500 / 1.4 / 10000) × 100, about 9.37.
		PlayerController.GetPlayerRef().worldSize = 100;
		var camGo = new GameObject("DumbCamera"); camGo.AddComponent<Camera>();
		// DumbCamera is disabled so the camera stays where the test puts it.
		camGo.AddComponent<DumbCamera>().enabled = false;
		camGo.transform.position = new Vector3(0, 0, 50);
		var go = Make<WorldCurveByLogicForGO>("Tree");
		var holder = Make<WorldCurveByLogic>("Rock");
		var mesh = new GameObject("RockMesh"); mesh.transform.parent = holder.transform; mesh.AddComponent<MeshRenderer>();

		EngineHost.RunFrame();

		float bend = 100 - Mathf.Sqrt(1 - 2500 / 1.4f / 10000) * 100;
		Assert.Equal(-bend, go.transform.localPosition.y, 3);
		Assert.Equal(-bend, go.transform.localPosition.z, 3);
		Assert.Equal(-bend, mesh.transform.localPosition.y, 3);
		// WorldCurveByLogic moves its renderer child, not itself.
		Assert.Equal(Vector3.zero, holder.transform.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Mesh helpers: bounds made deep so culling keeps the mesh, and children combined into
	// the parent's mesh in the parent's own space.
	[Fact]
	public void MeshHelpersWidenBoundsAndCombineChildren()
	{
		// Builds a mesh of one triangle with vertices at 0, 1 on x and 1 on z.
		Mesh Quad() { return new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } }; }
		var opt = new GameObject("Ground"); opt.AddComponent<MeshFilter>().mesh = Quad(); opt.AddComponent<MeshRenderer>();
		opt.AddComponent<MeshOptimization>();
		var comb = new GameObject("Walls"); comb.AddComponent<MeshFilter>().mesh = new Mesh(); comb.AddComponent<MeshRenderer>();
		var part = new GameObject("Wall"); part.transform.parent = comb.transform; part.transform.position = new Vector3(10, 0, 0);
		part.AddComponent<MeshFilter>().mesh = Quad();
		comb.AddComponent<MeshOptimization2>();

		EngineHost.RunFrame();

		var b = opt.GetComponent<MeshFilter>().mesh.bounds;
		// The bounds keep the triangle's centre, but the depth is stretched to 300.
		Assert.Equal(new Vector3(0.5f, 0, 0.5f), b.center);
		Assert.Equal(300, b.size.z);
		var combined = comb.GetComponent<MeshFilter>().mesh;
		// The child sits at x 10, so its vertex at (1, 0, 0) shows up as (11, 0, 0) in the
		// parent's space. The child is switched off and the parent stays active.
		Assert.Contains(new Vector3(11, 0, 0), combined.vertices);
		Assert.False(part.active);
		Assert.True(comb.active);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The camera's projection is shifted sideways by the camera-to-player depth.
	[Fact]
	public void CameraMatrixShiftsProjectionByDepth()
	{
		Scene();
		var cam = PlayerController.GetPlayerRef().GetCamera();
		cam.transform.position = new Vector3(0, 5, -10);
		var m = cam.gameObject.AddComponent<CameraMatrix>(); m.offx = 0.05f;

		EngineHost.RunFrame();

		// The camera is 10 deep from the player at the origin, and offx 0.05 times 10 gives the
		// sideways shift of 0.5.
		var expected = Matrix4x4.Perspective(cam.fieldOfView, cam.aspect, cam.nearClipPlane, cam.farClipPlane) * Matrix4x4.TRS(new Vector3(0.5f, 0, 0), Quaternion.identity, Vector3.one);
		Assert.Equal(expected, cam.projectionMatrix);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The player's shadow sits on the ground below the player, hides over a gap and goes
	// with the player.
	[Fact]
	public void PlayerShadowFollowsOverGroundAndHidesOverAGap()
	{
		var ground = new GameObject("Ground"); ground.layer = 8;
		// The box spans x and z from -5 to 5 with its top at y 0. The shadow stays 0.01 above that
		// top, under the root at (2, 3).
		ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		var root = new GameObject("PlayerRoot"); root.transform.position = new Vector3(2, 1, 3);
		var shadow = Make<PlayerShadows>("Shadow"); shadow.transform.parent = root.transform;
		shadow.gameObject.AddComponent<MeshRenderer>();
		shadow.PlayerRoot = root.transform;

		EngineHost.RunFrames(2);
		// After two frames the shadow is unparented, yet it still follows the root and is removed
		// once the root is destroyed.
		Assert.Null(shadow.transform.parent);
		Assert.Equal(new Vector3(2, 0.01f, 3), shadow.transform.position);
		Assert.True(shadow.renderer.enabled);
		root.transform.position = new Vector3(20, 1, 3);
		EngineHost.RunFrame();
		// At x 20 the root is beyond the box's edge at 5, so the shadow's renderer is switched
		// off.
		Assert.False(shadow.renderer.enabled);
		UnityEngine.Object.Destroy(root);
		EngineHost.RunFrames(2);
		Assert.Null(GameObject.Find("Shadow"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Records how many clicks reached it and the name of the last object clicked.
	/// </summary>
	class Handler : MonoBehaviour
	{
		public string last; public int count;
		public void OnClick(UGUIObject o) { last = o.getName(); count++; }
	}

	// Rule: a position is the anchor point on the anchored object plus offset, less centre times
	// the size, all scaled with the screen height (the screens are laid out for 600 pixels).
	[Theory]
	[InlineData(1800, 1200, 1650, 550, 100, 100)]
	public void AnchorOffsetAndCentreScaleWithTheScreen(int w, int h, float x, float y, float bw, float bh)
	{
		// At 1800 by 1200 the scale is 2. The 200 by 100 panel becomes 400 by 200, right-aligned
		// and centred in height at x 1400 to 1800 and y 500 to 700. The button becomes 100 by 100;
		// its x is 1400 + 0.75 × 400 - 0.5 × 100 = 1650, and its y is 500 + 25 × 2 = 550.
		var root = Scene();
		Screen.width = w; Screen.height = h;
		var panel = Add<USprite>(root, "Panel", 200, 100);
		panel.anchor.anchorX = 1; panel.anchor.anchorY = 0.5f; panel.center = new Vector2(1, 0.5f);
		var btn = Add<UButton>(panel, "btn", 50, 50);
		btn.anchor.anchorX = 0.75f; btn.center = new Vector2(0.5f, 0); btn.offset.y = 25;

		EngineHost.RunFrame();

		Assert.Equal(new Rect(x, y, bw, bh), btn.rectum);
	}

	// Rule: clicks reach the nearest handler up the tree; hover and right-click only set states;
	// disabled buttons, hidden parents and a root with dispatch off send nothing.
	[Fact]
	public void ClicksReachHandlersOnlyFromShownEnabledButtons()
	{
		var root = Scene();
		var h = Make<Handler>("Screen"); h.transform.parent = root.transform;
		var panel = Add<USprite>(h, "Panel", 300, 300);
		var btn = Add<UButton>(panel, "btnGo", 50, 50);
		EngineHost.RunFrame();

		MouseAt(btn); EngineHost.RunFrame();
		Assert.Equal(UState.HOVER, btn.getState());
		// The right button is released without a frame of its own; the Click that follows runs the
		// frames.
		Input.SetMouseButton(1, true); EngineHost.RunFrame(); Input.SetMouseButton(1, false);
		Assert.Equal(UState.RIGHT_CLICKED, btn.getState());
		Assert.Equal(0, h.count);
		Click(btn);
		Assert.Equal((1, "btnGo"), (h.count, h.last));

		// A disabled button takes no click and stays disabled.
		btn.setState(UState.DISABLED); Click(btn);
		Assert.Equal(UState.DISABLED, btn.getState());
		btn.setState(UState.IDLE);
		// A hidden panel passes no click to its button, and neither does a root with child
		// dispatch off; the count stays 1 through all three clicks.
		panel.enabled = false; Click(btn);
		panel.enabled = true;
		root.dispatchChildEvents = false; Click(btn);
		Assert.Equal(1, h.count);
		// Moving the mouse away from the button returns it to IDLE.
		Input.mousePosition = new Vector3(800, 50, 0); EngineHost.RunFrame();
		Assert.Equal(UState.IDLE, btn.getState());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Rule: a button made at run time sends to the handler set on it, not to its parents.
	[Fact]
	public void ButtonEventHandlerTakesTheClickInsteadOfParents()
	{
		var root = Scene();
		var h = Make<Handler>("Screen"); h.transform.parent = root.transform;
		var panel = Add<USprite>(h, "Panel", 300, 300);
		EngineHost.RunFrame();
		// The button is made after the panel has started, then given a texture and an offset so it
		// can be clicked.
		var btn = (UButton)panel.createObject("btnMade", typeof(UButton));
		btn.idle.texture = new Texture2D(40, 40); btn.offset = new Vector2(100, 100);
		var other = Make<Handler>("Other");
		btn.setEventHandler(other);
		EngineHost.RunFrame();

		Click(btn);

		Assert.Equal((0, 1, "btnMade"), (h.count, other.count, other.last));
		btn.destroy();
		EngineHost.RunFrames(2);
		// destroy takes the button out of the panel's children within two frames.
		Assert.DoesNotContain(btn, panel.children);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A wall between the player and the camera fades to the limit with the see-through
	// shader, and gets its own material back once it no longer blocks the view.
	[Fact]
	public void AutoTransparencyFadesWhatBlocksTheCamera()
	{
		Scene();
		var camGo = new GameObject("DumbCamera"); camGo.AddComponent<Camera>();
		camGo.AddComponent<DumbCamera>().enabled = false;
		// The wall at z -5 stands between the camera at z -10 and the hero at the origin.
		camGo.transform.position = new Vector3(0, 1, -10);
		// The hero has a CharacterController, and the camera is a disabled DumbCamera, so the
		// camera stays where the test puts it.
		var hero = new GameObject("Hero"); hero.AddComponent<CharacterController>();
		var see = hero.AddComponent<AutoTransparency>(); see.shaderToUse = new Shader();
		var wall = new GameObject("Wall"); wall.transform.position = new Vector3(0, 1, -5);
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		var r = wall.AddComponent<MeshRenderer>(); var own = new Material(new Shader()); r.sharedMaterial = own;

		EngineHost.RunFrames(40);
		Assert.Same(see.shaderToUse, r.materials[0].shader);
		Assert.Equal(see.fadeLimit + see.fadeRate / 2, r.materials[0].GetColor("_Alpha").a, 3);

		// Moved 50 units sideways, the wall no longer blocks the view, and it gets its own
		// material back.
		wall.transform.position = new Vector3(50, 1, -5);
		EngineHost.RunFrames(40);
		Assert.Same(own.shader, r.materials[0].shader);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A selected entity's halo shines up while it stays selected and fades when it is not
	// selected again.
	[Fact]
	public void SelectionHaloShinesWhileSelectedAndFades()
	{
		// The entity is built while inactive so that EntitySelection finds its halo at
		// EntityCommonAtts/Selection/Halo when the entity is switched on.
		var ent = new GameObject("Chest"); ent.active = false;
		var sel = ent.AddComponent<EntitySelection>(); sel.selectionShader = "";
		var main = (EntityMain)ent.GetComponent(typeof(EntityMain));
		// EntityMain is switched off so it does not run in this test; the entity is a container.
		main.enabled = false; main.entityType = EntityTypes.TYPE_CONTAINER;
		var halo = new GameObject("Halo"); var path = new GameObject("EntityCommonAtts"); var s = new GameObject("Selection");
		path.transform.parent = ent.transform; s.transform.parent = path.transform; halo.transform.parent = s.transform;
		var r = halo.AddComponent<MeshRenderer>(); r.enabled = false; r.material = new Material((Shader)null);
		ent.active = true;
		EngineHost.RunFrame();
		// One frame after activation, the halo renderer that started disabled is switched on.
		Assert.True(r.enabled);

		// Fifteen frames with TurnOn each frame raise the halo's alpha to 1, and fifteen frames
		// without it bring the alpha back to 0.
		for (int i = 0; i < 15; i++) { sel.TurnOn(); EngineHost.RunFrame(); }
		Assert.Equal(1, r.material.GetColor("_TintColor").a, 3);
		EngineHost.RunFrames(15);
		Assert.Equal(0, r.material.GetColor("_TintColor").a, 3);
		Assert.Empty(EngineHost.Exceptions);
	}
}
