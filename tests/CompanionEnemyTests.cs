/*
 * Tests that build a game scene from code, drive it frame by frame with simulated input and check
 * enemy behaviours, bosses, companion AI, the companion panel and NPC services. Scene runs first
 * in every test: it resets static state, builds the managers, GUI, ground and player, and returns
 * the player that the other builders place their objects around. Entity, Model, Enemy and
 * Companion build characters while the object is inactive, so a test can set fields before it
 * calls SetActive(true). Tests then advance EngineHost with RunFrame, RunFrames or RunUntil,
 * assert on state, and end with AssertClean, which fails if any script logged an exception.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// Enemy kinds, bosses, companion AI, companion panel, NPC services.
public class CompanionEnemyTests : EngineTest
{
	// Fills a GUI script's inspector slots with GUI objects, as the scene's GUI tree holds them.
	static void Wire(Component script)
	{
		// GetFields() without binding flags returns every public field, static ones included.
		foreach (var f in script.GetType().GetFields())
		{
			// && binds tighter than ||, so a field is skipped when it is marked NonSerialized, or
			// when it already holds a value. An empty array counts as unset and gets filled.
			if (f.IsNotSerialized || f.GetValue(script) != null && !(f.GetValue(script) is Array a && a.Length == 0)) continue;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!typeof(UGUIObject).IsAssignableFrom(t)) continue;
			// Array fields get three elements and single fields get one. Each element is a new
			// child named after the field plus its index, so a field named slots gets children
			// slots0, slots1 and slots2.
			Array items = Array.CreateInstance(t, f.FieldType.IsArray ? 3 : 1);
			for (int i = 0; i < items.Length; i++) items.SetValue(Child(script.gameObject, f.Name + i).AddComponent(t), i);
			// Single fields take element 0 out of the temporary one-element array.
			f.SetValue(script, f.FieldType.IsArray ? items : items.GetValue(0));
		}
	}

	// An animated model as the character prefabs hold it: the Animation and the equipment bones.
	static GameObject Model(string name, params string[] clips)
	{
		GameObject go = new GameObject(name);
		Animation anim = go.AddComponent<Animation>();
		// The caller's clips come first, then a fixed set of common clip names in both casings.
		// Each clip is added under its own name.
		foreach (string clip in clips.Concat(new[] { "idle", "Idle", "run", "Run", "death", "Death", "attack", "Hit_A", "Hit_B", "Fall_Loop", "Hug_Start", "Hug_Loop", "Hug_End" }))
			anim.AddClip(new AnimationClip(clip, 1f), clip);
		// The arm bones form one nested path. A second Ninja_star and the Sword hang at the end of
		// that chain, while the first Ninja_star sits directly under the model.
		string arm = "b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/";
		foreach (string bone in new[] { "Mask_1", "LifeGuard", "Ninja_star", "Jake_Biped_Hand", arm + "Ninja_star" })
			Child(go, bone);
		Child(go, arm + "Sword").AddComponent<WeaponEquip>();
		return go;
	}

	// An entity as its prefab holds it: the model, the common attributes and the particle anchors.
	static GameObject Entity(string name)
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before any script is added. Callers set fields on the new
		// components and only then call SetActive(true).
		go.SetActive(false);
		// The controller radius of 0.3 is shared by every character built here.
		go.AddComponent<CharacterController>().radius = 0.3f;
		Child(go, "EntityCommonAtts/Character/MoveParticles").AddComponent<ParticleEmitter>();
		foreach (string ps in new[] { "TeleportDesapparition", "TeleportApparition", "DeadDisapparation" })
			Child(go, "SpecificParticleSystems/" + ps);
		return go;
	}

	// The scene the entities need: the managers and a player as the level prefab holds it.
	static PlayerController Scene()
	{
		// Static state is reset before anything is built, so values left by an earlier test do not
		// carry into this one.
		CompanionManager.ResetTheMissignCompnanionsThatNeverHaveBeenInitializedToTheArrayForEverAndEverAgainIfThePlayerNeedsToZalvonorDotCom();
		GameObject sound = Prefab("AudioManager");
		// soundList gets one slot per value up to the largest SoundLibrary value, so any enum
		// value indexes inside it. If the largest value were 40, there would be 41 slots, all
		// null.
		sound.AddComponent<AudioManager>().soundList = new AudioClip[Enum.GetValues(typeof(SoundLibrary)).Cast<int>().Max() + 1];
		sound.SetActive(true);
		new GameObject("PrefabSndSet").AddComponent<PrefabSndSet>();
		new GameObject("Achievements").AddComponent<AchievementController>();
		new GameObject("Persistance").AddComponent<Persistance>().ResetProgress();
		QuestSystem.eraseStatics();
		QuestSystem.mapID = 0;
		new GameObject("Tutorial").AddComponent<Tutorial>();
		GameObject area = Prefab("EntityArea"), mouseArea = Child(area, "MouseCollisionArea");
		mouseArea.AddComponent<MeshFilter>();
		mouseArea.AddComponent<MeshRenderer>();
		GameObject manager = Prefab("EntityManager");
		manager.AddComponent<EntityManager>().entityAreaPrefab = area;
		manager.GetComponent<EntityManager>().auraManager = new GameObject("Auras");
		manager.GetComponent<EntityManager>().auraManager.AddComponent<AuraManager>();
		manager.SetActive(true);
		GameObject effects = Prefab("GlobalEffectManager");
		// One prefab is made per CommonEffectsEnum name. Enum.GetNames returns the names sorted by
		// value, so the array order follows the enum's values.
		effects.AddComponent<GlobalEffectManager>().commonEffectsPrefabs =
			Enum.GetNames(typeof(CommonEffectsEnum)).Select(n => Prefab(n)).ToArray();
		effects.SetActive(true);
		manager.GetComponent<EntityManager>().globalEffectManager = effects;
		GameObject gui = Prefab("GUI");
		gui.AddComponent<UGUI>();
		GameObject pop = Child(gui, "PopChoice");
		UPopChoice choice = pop.AddComponent<UPopChoice>();
		choice.textLabel = Child(pop, "Text").AddComponent<ULabel>();
		choice.goldLabel = Child(pop, "GoldLabel").AddComponent<ULabel>();
		choice.buttonOk = Child(pop, "Ok").AddComponent<USprite>();
		choice.buttonCancel = Child(pop, "Cancel").AddComponent<USprite>();
		choice.goldSprite = Child(pop, "Gold").AddComponent<USprite>();
		guiRefresher tips = gui.AddComponent<guiRefresher>();
		tips.tutorialContainer = Child(gui, "Tutorial").AddComponent<USprite>();
		tips.questText = Child(gui, "Quest/Text").AddComponent<ULabel>();
		gui.SetActive(true);
		// The ground box is 200 by 200, one unit tall and centred at y = -0.5. Its top face lies
		// at y = 0, on the Terrain layer.
		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.size = new Vector3(200, 1, 200);
		floor.center = new Vector3(0, -0.5f, 0);
		GameObject player = Entity("Player");
		Child(player, "Camera").AddComponent<Camera>();
		Child(player, "Camera").AddComponent<CameraScript>();
		PlayerController pc = player.AddComponent<PlayerController>();
		// With a radius of 8, companions react to enemies within 8 units of the player.
		player.AddComponent<EntityCompanionsAttackAreaCheck>().radius = 8;
		player.GetComponent<AnimationMachine>().prefab = Model("FinnModel");
		pc.dumbCameraPrefab = Prefab("DumbCamera");
		GameObject swords = Prefab("Swords"), hands = Prefab("Hands");
		swords.AddComponent<SwordEquipper>().swordParticles = Child(swords, "Particles").AddComponent<ParticleSystem>();
		Child(hands, "Jake_Punch_Shield");
		foreach (string hand in new[] { "jake_Gauntlet", "Jake_Punch_Axe", "Jake_Punch_Ball", "Jake_Punch_Fish", "Jake_Punch_yunque" })
		{
			Child(hands, hand).AddComponent<SkinnedMeshRenderer>();
			// Each hand weapon gets a 10-point damage strike from Strike.
			Child(hands, hand).AddComponent<WeaponEquip>().weapon.effect = Strike(10);
		}
		hands.AddComponent<HandEquipper>();
		swords.SetActive(true);
		hands.SetActive(true);
		pc.components.originStats.main.healthMax = 100;
		pc.components.originStats.move.speed = 4;
		// The weapon and spell lists each hold one default item.
		pc.components.inventory.weapon = new[] { new Weapon() };
		pc.components.inventory.spells = new[] { new Spell() };
		player.SetActive(true);
		// Three frames let start-up scripts run before the test acts.
		EngineHost.RunFrames(3);
		return pc;
	}

	// No script threw; the HUD, which needs the quest system, may be left out by a test.
	static void AssertClean(bool withoutHud = false)
	{
		// When withoutHud is set, exceptions whose stack trace passes through GUIRefresh.Update
		// are dropped. The failure message shows at most the first three exceptions.
		var thrown = EngineHost.Exceptions.Where(e => !withoutHud || !e.StackTrace.Contains("GUIRefresh.Update")).ToList();
		Assert.True(thrown.Count == 0, string.Join("\n\n", thrown.Take(3)));
	}

	/// <summary>
	/// Gold drops from 70 to 20, which puts the doctor's fee at 50. The 49-gold test below falls
	/// one short of that fee.
	/// </summary>
	[Fact]
	public void DoctorTakesGoldAndRefillsLife()
	{
		PlayerController pc = Scene();
		Npc<DoctorPrincessNPC>(pc);
		pc.components.gold = 70;
		pc.components.SetLife(30);
		Press("Fire1");
		PressKey(KeyCode.Space);
		Assert.Equal(20, pc.components.gold);
		Assert.True(pc.components.HealthIsFull());
		AssertClean();
	}

	/// <summary>
	/// At full life no fee is taken, even though the player has enough gold.
	/// </summary>
	[Fact]
	public void DoctorOnlyTalksToAHealthyPlayer()
	{
		PlayerController pc = Scene();
		Npc<DoctorPrincessNPC>(pc);
		pc.components.gold = 70;
		Press("Fire1");
		PressKey(KeyCode.Space);
		Assert.Equal(70, pc.components.gold);
		Assert.Equal("Doctor Princess:\nYou are healthy as a mule!", UPopChoice.Get().textLabel.text);
		AssertClean();
	}

	[Fact]
	public void DoctorRefusesWithoutEnoughGold()
	{
		PlayerController pc = Scene();
		Npc<DoctorPrincessNPC>(pc);
		pc.components.gold = 49;
		pc.components.SetLife(30);
		Press("Fire1");
		PressKey(KeyCode.Space);
		Assert.Equal(49, pc.components.gold);
		Assert.Equal(30, pc.components.GetLife());
		Assert.Equal("Doctor Princess:\nSorry, you don't have enough gold", UPopChoice.Get().textLabel.text);
		AssertClean();
	}

	[Fact]
	public void BubblegumIdentifiesTheSelectedScrollForGold()
	{
		PlayerController pc = Scene();
		// The chest UI is wired the same way the scene's GUI tree holds it, and its item list
		// spawns ScrollButton objects.
		GameObject chest = Prefab("Chest");
		chest.transform.parent = UGUI.root.transform;
		UChest bag = chest.AddComponent<UChest>();
		Wire(bag);
		Wire(bag.indexer);
		bag.indexer.itemPrefab = Prefab("ScrollButton");
		bag.indexer.itemPrefab.AddComponent<UScroll>();
		chest.SetActive(true);
		UCommerce shop = Prefab("Shop").AddComponent<UCommerce>();
		// The shop is built closed and disabled, present only so the identify flow can find it.
		shop.closed = true;
		shop.enabled = false;
		shop.transform.parent = UGUI.root.transform;
		shop.gameObject.SetActive(true);
		new GameObject("Scrolls").AddComponent<ScrollIconFactory>().scrollIcons = new Texture2D[20];
		Npc<PrincessBubblegumNPC>(pc);
		EngineHost.RunFrame();
		// The item is given and selected before talking to the NPC. That gives the identify flow a
		// scroll to learn.
		ItemBase page = new ItemBase { itemID = ItemEnum.Mask, title = "Mask" };
		pc.components.inventory.GiveItem(page);
		UTabIndexer.currentSelectedItem = page;
		pc.components.gold = 60;
		Press("Fire1");
		// Fire1 at the NPC puts the player into identifying and opens the chest. Space then pays,
		// taking 60 down to 10 for a 50 fee.
		Assert.True(pc.IsIdentifying());
		Assert.False(UChest.GetChest().closed);
		PressKey(KeyCode.Space);
		Assert.Equal(10, pc.components.gold);
		Assert.True(ScrollIconFactory.Instance.IsScrollLearned(ItemEnum.Mask));
		// Once the only item is identified, the popup reports that nothing is left.
		Assert.Equal("Princess Bubblegum:\nThere's nothing to identify in here", UPopChoice.Get().textLabel.text);
		AssertClean();
	}

	// An enemy as its prefab holds it: its character, weapon and life, and the model.
	static T Enemy<T>(PlayerController pc, Vector3 offset, float life, params string[] clips) where T : EnemyBehaviour
	{
		GameObject go = Entity(typeof(T).Name);
		T enemy = go.AddComponent<T>();
		go.GetComponent<AnimationMachine>().prefab = Model(typeof(T).Name + "Model", clips);
		enemy.components.originStats.main.healthMax = life;
		enemy.deathAnims = new[] { "Death" };
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ENEMY;
		go.GetComponent<EntityTriggerAreaCheck>().radius = 6;
		go.GetComponent<EntityAttackAreaCheck>().radius = 3;
		go.GetComponent<EntityChaseAreaCheck>().radius = 10;
		go.GetComponent<EntityLeaveAreaCheck>().radius = 20;
		go.transform.position = pc.transform.position + offset;
		return enemy;
	}

	/// <summary>
	/// With 1000 maximum life, SetLife(290) puts the boss at 29%, just under the 30% threshold.
	/// Each list holds one attack, so the first attack must be Melee and the first after the drop
	/// must be Shout.
	/// </summary>
	[Fact]
	public void BossBelowThirtyPercentTakesItsSecondAttackList()
	{
		PlayerController pc = Scene();
		DeathBossBehaviour boss = Enemy<DeathBossBehaviour>(pc, new Vector3(1.5f, 0, 0), 1000, "Eyes", "Heal", "Shout", "Melee", "Cage");
		boss.attackStatesAbove30 = new[] { DeathAttackState.DEATH_ATTACK_MELEE };
		boss.attackStatesBelow30 = new[] { DeathAttackState.DEATH_ATTACK_SHOUT };
		boss.attackAnims = new[] { "Eyes", "Heal", "Shout", "Melee", "Cage" };
		boss.attackSounds.sounds = new SoundLibrary[5];
		// The model gets a SHOUT child object next to the shout clip.
		Child(boss.GetComponent<AnimationMachine>().prefab, "SHOUT");
		// Five zeros line up with the five attack animations.
		boss.hitAnimationsTimeToDamage = new float[5];
		boss.gameObject.SetActive(true);
		EntityMain body = boss.GetComponent<EntityMain>();
		Assert.True(RunUntil(() => body.GetCurrentAnim() == "Melee", 600));
		boss.components.SetLife(290);
		// The test waits for the Melee started above the threshold to end, so the next attack
		// choice is made at 29% life.
		Assert.True(RunUntil(() => body.GetCurrentAnim() != "Melee", 600));
		// The test waits for either attack and then asserts Shout. A Melee chosen after the drop
		// would fail here instead of timing out.
		Assert.True(RunUntil(() => body.GetCurrentAnim() == "Shout" || body.GetCurrentAnim() == "Melee", 600));
		Assert.Equal("Shout", body.GetCurrentAnim());
		AssertClean();
	}

	[Fact]
	public void BossLuredOutOfItsPatrolAreaGoesBackToIt()
	{
		PlayerController pc = Scene();
		DeathBossBehaviour boss = Enemy<DeathBossBehaviour>(pc, new Vector3(1.5f, 0, 0), 1000, "Eyes", "Heal", "Shout", "Melee", "Cage");
		boss.attackStatesAbove30 = new[] { DeathAttackState.DEATH_ATTACK_MELEE };
		boss.attackAnims = new[] { "Eyes", "Heal", "Shout", "Melee", "Cage" };
		boss.attackSounds.sounds = new SoundLibrary[5];
		Child(boss.GetComponent<AnimationMachine>().prefab, "SHOUT");
		boss.hitAnimationsTimeToDamage = new float[5];
		// Speed 2 and a fixed 10-second chase time are set. The patrol area of radius 3 is centred
		// on where the boss starts.
		boss.components.originStats.move.speed = 2;
		boss.chaseTimeMin = boss.chaseTimeMax = 10;
		boss.gameObject.AddComponent<EntityPatrolAreaCheck>().radius = 3;
		boss.gameObject.SetActive(true);
		Vector3 home = boss.transform.position;
		float farthest = 0;
		// One hundred idle frames let the boss engage the player before the player moves away.
		EngineHost.RunFrames(100);
		// Over 800 frames the player walks 0.05 units per frame toward -x, 40 units in total. A
		// farthest distance above 10 shows the boss followed well past its radius-3 patrol area
		// before it came back within 3 units of home.
		for (int i = 0; i < 800; i++)
		{
			pc.transform.position += new Vector3(-0.05f, 0, 0);
			EngineHost.RunFrame();
			farthest = Mathf.Max(farthest, (boss.transform.position - home).magnitude);
		}
		Assert.True(farthest > 10);
		Assert.True(RunUntil(() => (boss.transform.position - home).magnitude < 3, 600));
		AssertClean();
	}

	// The companion as the level prefab holds it, beside the player.
	static Symeria Companion(PlayerController pc, CompanionMode mode)
	{
		// The companion starts one unit toward -x from the player, with 100 life and speed 4.
		GameObject go = Entity("Jake");
		go.AddComponent<EntityGoto>();
		Symeria jake = go.AddComponent<Symeria>();
		go.GetComponent<AnimationMachine>().prefab = Model("JakeModel", "Attack_A");
		jake.currentMode = mode;
		jake.workingWithPlayer = true;
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_COMPANION;
		jake.attackAnims = new[] { "Attack_A" };
		jake.components.originStats.main.healthMax = 100;
		jake.components.originStats.move.speed = 4;
		jake.components.inventory.weapon = new Weapon();
		go.transform.position = pc.transform.position + new Vector3(-1, 0, 0);
		go.SetActive(true);
		return jake;
	}

	[Fact]
	public void PassiveCompanionFollowsThePlayerAlongItsPath()
	{
		PlayerController pc = Scene();
		Symeria jake = Companion(pc, CompanionMode.Passive);
		EngineHost.RunFrames(20);
		float highest = 0;
		// For 100 frames the player moves +0.04 in both x and z, reaching z = 4. For the next 100
		// frames z comes back to 0, and for the last 100 frames the player stands still. A peak
		// companion z above 2.5 shows it followed the raised path instead of cutting along z = 0.
		for (int i = 0; i < 300; i++)
		{
			if (i < 100) pc.transform.position += new Vector3(0.04f, 0, 0.04f);
			else if (i < 200) pc.transform.position += new Vector3(0.04f, 0, -0.04f);
			EngineHost.RunFrame();
			highest = Mathf.Max(highest, jake.transform.position.z);
		}
		Vector3 gap = pc.transform.position - jake.transform.position;
		Assert.Equal(CompanionState.FOLLOW_PLAYER, jake.GetState());
		// Only the x and z components count, so height differences do not affect the 1 to 2.5 unit
		// gap.
		Assert.InRange(new Vector2(gap.x, gap.z).magnitude, 1f, 2.5f);
		Assert.True(highest > 2.5f);
		AssertClean();
	}

	static Effect Strike(int damage)
	{
		// The strike hits one opposing entity within 2 units of where it is used. DAMAGE_BASE
		// carries the damage points.
		Effect hit = new Effect { style = EffectStyle.OWN_PLACE, targetOponent = true, entsQuant = 1, areaRange = 2 };
		hit.modifiers = new[] { new Modifier { modifierType = ModifierType.DAMAGE_BASE, points = damage } };
		return hit;
	}

	[Fact]
	public void AggressiveCompanionWalksToTheNearestEnemyAndDamagesIt()
	{
		PlayerController pc = Scene();
		// Measured from the companion at (-1, 0), the near pig at (3, 3) is 5 units away and the
		// far pig at (-6, 4) is about 6.4. The near pig is therefore nearest to both the companion
		// and the player.
		PigEnemyBehaviour far = Enemy<PigEnemyBehaviour>(pc, new Vector3(-6, 0, 4), 100);
		PigEnemyBehaviour near = Enemy<PigEnemyBehaviour>(pc, new Vector3(3, 0, 3), 100);
		far.gameObject.SetActive(true);
		near.gameObject.SetActive(true);
		// The pigs run five frames before the companion exists, so they are already live when it
		// first looks for targets.
		EngineHost.RunFrames(5);
		Symeria jake = Companion(pc, CompanionMode.Aggressive);
		// An attack radius of 1 makes the companion walk almost into contact before striking. That
		// is why the final distance must be below 1.5.
		jake.GetComponent<EntityAttackAreaCheck>().radius = 1;
		Assert.True(RunUntil(() => near.components.GetLife() < 100, 600));
		Assert.Equal(100, far.components.GetLife());
		Assert.True((jake.transform.position - near.transform.position).magnitude < 1.5f);
		AssertClean();
	}

	// The NEPTR helper chasing an enemy that dies goes back to its mode and keeps
	// following the player.
	[Fact]
	public void NeptrChasingAnEnemyThatDiesGoesBackToThePlayer()
	{
		PlayerController pc = Scene();
		PigEnemyBehaviour pig = Enemy<PigEnemyBehaviour>(pc, new Vector3(0, 0, 2.5f), 100);
		pig.attackAnims = new[] { "attack" };
		pig.hitAnimationsTimeToDamage = new[] { 0.5f };
		pig.gameObject.SetActive(true);
		EngineHost.RunFrames(5);
		GameObject go = Entity("NEPTR");
		go.AddComponent<EntityGoto>();
		NEPTRBehaviour neptr = go.AddComponent<NEPTRBehaviour>();
		go.GetComponent<AnimationMachine>().prefab = Model("NEPTRModel", "Attack_A");
		neptr.currentMode = CompanionMode.Aggressive;
		neptr.workingWithPlayer = true;
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_COMPANION;
		go.GetComponent<EntityAttackAreaCheck>().radius = 1.5f;
		neptr.attackAnims = new[] { "Attack_A" };
		// Setting min and max to 5 fixes the time spent trying to reach the enemy at 5.
		neptr.timeTryingToAttackEnemy = new RangeFloat { min = 5, max = 5 };
		neptr.components.originStats.main.healthMax = 100;
		neptr.components.originStats.move.speed = 4;
		neptr.components.inventory.weapon = new Weapon();
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		go.SetActive(true);
		// The pig stands 2.5 units from the player, so NEPTR picks it as a target within 60
		// frames.
		Assert.True(RunUntil(() => neptr.GetState() == CompanionState.GO_TO_ENEMY_TARGET, 60));
		pig.components.SetLife(0);
		EngineHost.RunFrames(5);
		// Five frames after the pig's life drops to 0, NEPTR must have left the chase state.
		Assert.NotEqual(CompanionState.GO_TO_ENEMY_TARGET, neptr.GetState());
		AssertClean();
	}

	[Fact]
	public void WolfHugIsEscapedByPressingFire1()
	{
		PlayerController pc = Scene();
		Companion(pc, CompanionMode.Passive);
		GameObject hud = Prefab("HUD");
		// The HUD is wired only so GUIRefresh exists while the hug runs. Its exceptions are
		// excluded by AssertClean(withoutHud: true).
		Wire(hud.AddComponent<GUIRefresh>());
		hud.SetActive(true);
		WolfEnemyBehaviour wolf = Enemy<WolfEnemyBehaviour>(pc, new Vector3(2, 0, 0), 100, "Hug_PreStart");
		// hugTotalTime is set long enough that the hug cannot end on its own during the test.
		wolf.hugTotalTime = 100;
		wolf.hitAnimationsTimeToDamage = new float[] { 0.1f };
		wolf.gameObject.SetActive(true);
		EntityMain body = pc.GetComponent<EntityMain>();
		// The player's animation machine taking control marks the start of the hug.
		Assert.True(RunUntil(() => body.animationMachineHasControl, 600));
		EngineHost.RunFrames(100);
		// Twelve presses do not free the player, and life has already dropped. The thirteenth
		// press frees them, after which life must stay unchanged, compared with zero decimal
		// places.
		for (int i = 0; i < 12; i++) Press("Fire1");
		EngineHost.RunFrames(60);
		Assert.True(body.animationMachineHasControl);
		float hugged = pc.components.GetLife();
		Assert.True(hugged < 100);
		Press("Fire1");
		Assert.True(RunUntil(() => !body.animationMachineHasControl, 100));
		Assert.Equal(hugged, pc.components.GetLife(), 0);
		AssertClean(withoutHud: true);
	}

	[Fact]
	public void AWolfBesideThePlayerBlocksTheSwapThoughAnotherIsFarAway()
	{
		PlayerController pc = Scene();
		Companion(pc, CompanionMode.Passive);
		WolfEnemyBehaviour near = Enemy<WolfEnemyBehaviour>(pc, new Vector3(2, 0, 0), 100, "Hug_PreStart");
		WolfEnemyBehaviour far = Enemy<WolfEnemyBehaviour>(pc, new Vector3(15, 0, 0), 100, "Hug_PreStart");
		near.hitAnimationsTimeToDamage = far.hitAnimationsTimeToDamage = new float[] { 0.1f };
		// With no enemies active, swapping becomes possible within 200 frames. That makes the
		// later false result the wolves' doing.
		Assert.True(RunUntil(() => pc.CanSwap(), 200));
		near.gameObject.SetActive(true);
		// The near wolf stands 2 units from the player and the far one 15.
		far.gameObject.SetActive(true);
		EngineHost.RunFrames(5);
		Assert.False(pc.CanSwap());
		AssertClean();
	}

	static UButton Button(GameObject parent, string name, float x)
	{
		UButton button = Child(parent, name).AddComponent<UButton>();
		// Each button has a 40 by 40 idle texture. Offsets of 0, 50 and 100 keep the three buttons
		// in a slot from overlapping.
		button.idle.texture = new Texture2D(40, 40);
		button.offset = new Vector2(x, 0);
		return button;
	}

	static void Click(UButton button)
	{
		// The button rectangle's y grows downward from the top of the screen, while mouse
		// positions grow upward. Subtracting from Screen.height converts between the two.
		Input.mousePosition = new Vector3(button.rectum.center.x, Screen.height - button.rectum.center.y, 0);
		// The press lasts one frame and the release comes on the next, so each click spans two
		// frames.
		Input.SetMouseButton(0, true);
		EngineHost.RunFrame();
		Input.SetMouseButton(0, false);
		EngineHost.RunFrame();
	}

	[Fact]
	public void CompanionPanelShowsHealthSetsModesAndGivesAPotion()
	{
		PlayerController pc = Scene();
		Symeria jake = Companion(pc, CompanionMode.Passive);
		jake.portraitImage = new Texture2D(64, 64);
		GameObject root = Prefab("PanelRoot");
		root.AddComponent<UGUI>();
		GameObject panel = Child(root, "Companions");
		CompanionsRefresher refresher = panel.AddComponent<CompanionsRefresher>();
		// Two slots exist for one companion, so only slot 0 should become enabled.
		refresher.companionUIs = new CompanionUI[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject slot = Child(panel, "Companion" + i);
			CompanionUI ui = refresher.companionUIs[i] = slot.AddComponent<CompanionUI>();
			// Both slots start disabled and the refresher enables those that have a companion.
			ui.enabled = false;
			ui.healthBar = Child(slot, "Health").AddComponent<USprite>();
			ui.portrait = Child(slot, "Portrait").AddComponent<USprite>();
			Button(slot, "Potion", 0);
			Button(slot, "Aggressive", 50);
			Button(slot, "Passive", 100);
		}
		root.SetActive(true);
		EngineHost.RunFrames(3);
		Assert.True(refresher.companionUIs[0].enabled);
		Assert.False(refresher.companionUIs[1].enabled);
		Assert.Same(jake.portraitImage, refresher.companionUIs[0].portrait.sprite.texture);

		jake.components.SetLife(40);
		EngineHost.RunFrame();
		// Life 40 out of 100 maximum reads as 40 percent on the health bar.
		Assert.Equal(40, refresher.companionUIs[0].healthBar.sprite.percentage, 1);

		Click(panel.transform.Find("Companion0/Aggressive").GetComponent<UButton>());
		Assert.Equal(CompanionMode.Aggressive, jake.currentMode);
		Click(panel.transform.Find("Companion0/Passive").GetComponent<UButton>());
		Assert.Equal(CompanionMode.Passive, jake.currentMode);

		Effect potion = new Effect { modifiers = new[] { new Modifier { modifierType = ModifierType.HEALTH_INCREASE, points = 30 } } };
		// The bag holds a single potion stack of two, which heals 30 points.
		pc.components.inventory.bagSlots = new Item[] { new Consumable { title = "Health Potion", guiImage = new Texture2D(8, 8), quantity = 2, effect = potion } };
		Click(panel.transform.Find("Companion0/Potion").GetComponent<UButton>());
		// The potion button heals the companion from 40 to 70 and takes one potion from the stack,
		// leaving one.
		Assert.Equal(70, jake.components.GetLife());
		Assert.Equal(1, pc.components.inventory.bagSlots[0].quantity);
		AssertClean();
	}

	[Fact]
	public void BillyUpgradesTheWeaponsOnlyOnceALevelUnlocksThem()
	{
		PlayerController pc = Scene();
		Companion(pc, CompanionMode.Passive);
		Npc<BillyNPC>(pc);
		Press("Fire1");
		// At the starting level Billy refuses and the sword stays GOLDEN_SWORD_OLD. Space closes
		// the popup before the level is raised to 3.
		Assert.Equal("Billy:\nYou need to be level X to recieve an upgrade.", UPopChoice.Get().textLabel.text);
		Assert.Equal(SwordNames.GOLDEN_SWORD_OLD, pc.GetActiveWeapon());
		PressKey(KeyCode.Space);
		pc.components.level = 3;
		pc.LevelUp();
		Press("Fire1");
		Assert.Equal("Billy:\nYour weapons have been upgraded.", UPopChoice.Get().textLabel.text);
		Assert.Equal(SwordNames.GOLDEN_SWORD_NEW, pc.GetActiveWeapon());
		Assert.Equal(HandNames.JAKE_PUNCH_AXE, pc.GetActiveHand());
		AssertClean();
	}

	[Fact]
	public void IronOwlWindsUpThenChargesAtTripleSpeed()
	{
		PlayerController pc = Scene();
		Companion(pc, CompanionMode.Passive);
		IronOwlEnemyBehaviour owl = Enemy<IronOwlEnemyBehaviour>(pc, new Vector3(4, 0, 0), 100, "AttackStart", "Charge", "AttackEnd");
		Child(owl.gameObject, "EntityCommonAtts/Character/References/IronOwlAttack");
		// The insane area of radius 5 covers the player 4 units away, which starts the wind-up.
		owl.gameObject.AddComponent<EntityInsaneAreaCheck>().radius = 5;
		owl.attackAnims = new[] { "Charge" };
		owl.hitAnimationsTimeToDamage = new float[] { 0.1f };
		owl.components.originStats.move.speed = 2;
		owl.chaseTimeMin = owl.chaseTimeMax = 10;
		owl.gameObject.SetActive(true);
		EntityMain body = owl.GetComponent<EntityMain>();
		// AttackStart is the wind-up and must come before Charge. During Charge the origin speed
		// reads 6, three times the base 2, and it is back at 2 once AttackEnd plays.
		Assert.True(RunUntil(() => body.GetCurrentAnim() == "AttackStart", 300));
		Assert.True(RunUntil(() => body.GetCurrentAnim() == "Charge", 300));
		Assert.Equal(6, owl.components.GetOriginMoveSpeed());
		Assert.True(RunUntil(() => body.GetCurrentAnim() == "AttackEnd", 300));
		Assert.Equal(2, owl.components.GetOriginMoveSpeed());
		AssertClean();
	}

	[Fact]
	public void DyingDeathBossSweepsAwayTheEnemiesAroundIt()
	{
		PlayerController pc = Scene();
		Companion(pc, CompanionMode.Passive);
		// The minion stands about 12.8 units from the boss and the distant pig about 52. Only the
		// minion should be swept when the boss dies.
		DeathBossBehaviour boss = Enemy<DeathBossBehaviour>(pc, new Vector3(12, 0, 0), 1000, "Eyes", "Heal", "Shout", "Melee", "Cage");
		PigEnemyBehaviour minion = Enemy<PigEnemyBehaviour>(pc, new Vector3(20, 0, 10), 100);
		PigEnemyBehaviour distant = Enemy<PigEnemyBehaviour>(pc, new Vector3(-40, 0, 0), 100);
		foreach (EnemyBehaviour e in new EnemyBehaviour[] { boss, minion, distant }) e.gameObject.SetActive(true);
		EngineHost.RunFrames(5);
		// 5000 damage is far above the boss's 1000 maximum life, so one call kills it.
		boss.DoDamage(5000);
		Assert.True(RunUntil(() => minion.components.IsDead(), 120));
		Assert.Equal(100, distant.components.GetLife());
		AssertClean();
	}
}
