using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10 (level travel), 12 (quest giver's reward), 18 (water and trash) and 24 (the player's shot)
// with the player fully started, built as in CombatTests.
public class TravelTests : EngineTest
{
	static GameObject Child(GameObject parent, string path)
	{
		Transform t = parent.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = t.Find(part);
			if (next == null) { next = new GameObject(part).transform; next.parent = t; next.localPosition = Vector3.zero; }
			t = next;
		}
		return t.gameObject;
	}

	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static void Wire(Component owner)
	{
		foreach (var f in owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
			if (typeof(UGUIObject).IsAssignableFrom(f.FieldType) && f.GetValue(owner) == null)
				f.SetValue(owner, Child(owner.gameObject, f.Name).AddComponent(f.FieldType));
	}

	static GameObject Model(string name)
	{
		GameObject go = new GameObject(name);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "run", "Idle", "Run", "Death", "attack", "Attack_01", "Attack_02", "Attack_03", "Roll", "Hit_A", "Hit_B", "Fall_Loop", "Fall_End", "Fly", "LevelUp", "Stunned", "Shield", "Jump", "Ninja_Stars" })
			anim.AddClip(new AnimationClip(clip, clip == "Roll" || clip == "Jump" ? 1f : clip == "Death" ? 2f : 0.5f), clip);
		string arm = "b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/";
		foreach (string bone in new[] { "Mask_1", "LifeGuard", "Ninja_star", "Jake_Biped_Hand", arm + "Ninja_star" })
			Child(go, bone);
		Child(go, arm + "Sword").AddComponent<WeaponEquip>().weapon = new Weapon { effect = Damage(10, 1.5f) };
		return go;
	}

	static GameObject Entity(string name, string layer)
	{
		GameObject go = Prefab(name);
		go.layer = LayerMask.NameToLayer(layer);
		foreach (string r in new[] { "EffectsStart", "FeedbackStart", "Top", "Center", "Bottom" })
			Child(go, "EntityCommonAtts/Character/References/" + r).transform.localPosition = new Vector3(0, r == "Bottom" ? 0 : 1, 0);
		Child(go, "EntityCommonAtts/Character/References/RangeWeaponEffectsStart").transform.localPosition = new Vector3(0, 1, 0.5f);
		CharacterController body = go.AddComponent<CharacterController>();
		body.radius = 0.3f;
		body.center = new Vector3(0, 1, 0);
		Child(go, "EntityCommonAtts/Character/MoveParticles").AddComponent<ParticleEmitter>();
		foreach (string ps in new[] { "TeleportDesapparition", "TeleportApparition", "DeadDisapparation" })
			Child(go, "SpecificParticleSystems/" + ps);
		return go;
	}

	static Effect Damage(int points, float range)
	{
		Effect e = new Effect { targetOponent = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = range };
		e.modifiers = new[] { new Modifier { modifierType = ModifierType.DAMAGE_BASE, points = points } };
		return e;
	}

	// The level as it holds the player (as CombatTests builds it), with its quest system, the
	// prefabs the managers copy made prefab assets, and the level scene "Garden" that travel loads;
	// run past the 2 s start lock. The player stands on level 1 of world 0.
	static PlayerController Scene()
	{
		GameObject sound = Prefab("AudioManager");
		sound.AddComponent<AudioManager>().soundList = Enumerable.Range(0, Enum.GetValues(typeof(SoundLibrary)).Cast<int>().Max() + 1)
			.Select(i => AudioClip.Create("Sound" + i, 4410, 1, 44100, true, false)).ToArray();
		sound.SetActive(true);
		new GameObject("PrefabSndSet").AddComponent<PrefabSndSet>();
		new GameObject("LocalAssets").AddComponent<LocalAssets>();
		new GameObject("ProjectManager").AddComponent<ProjectManager>();
		new GameObject("Achievements").AddComponent<AchievementController>();
		new GameObject("Persistance").AddComponent<Persistance>().ResetProgress();
		QuestSystem.eraseStatics();
		QuestSystem.mapID = 1;
		QuestSystem.MUST_SPAWN_COMPANION = false;
		Generator.generated = false;
		new GameObject("Tutorial").AddComponent<Tutorial>();
		new GameObject("ScrollIconFactory").AddComponent<ScrollIconFactory>();
		GameObject floor = new GameObject("Floor");
		floor.layer = LayerMask.NameToLayer("Terrain");
		floor.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		GameObject area = Prefab("EntityArea"), mouseArea = Child(area, "MouseCollisionArea");
		mouseArea.AddComponent<MeshFilter>();
		mouseArea.AddComponent<MeshRenderer>();
		GameObject manager = Prefab("EntityManager");
		EntityManager em = manager.AddComponent<EntityManager>();
		em.entityAreaPrefab = area;
		em.auraManager = new GameObject("Auras");
		em.auraManager.AddComponent<AuraManager>().aurasPrefabs = Enumerable.Range(0, 16).Select(i => Prefab("Aura" + i)).ToArray();
		manager.SetActive(true);
		GameObject effects = Prefab("GlobalEffectManager");
		GlobalEffectManager look = effects.AddComponent<GlobalEffectManager>();
		look.commonEffectsPrefabs = Enum.GetNames(typeof(CommonEffectsEnum)).Select(n => Prefab(n)).ToArray();
		foreach (GameObject effect in look.commonEffectsPrefabs) EngineHost.MakePrefab(effect).AddComponent<ParticleSystem>();
		look.deathExplosionEffects = Enum.GetNames(typeof(DeathEffects)).Select(n => Prefab(n)).ToArray();
		GameObject hurt = Prefab("Hurt");
		hurt.AddComponent<ParticleEmitter>();
		look.damageBadVisualPSPrefabs = look.damageGoodVisualPSPrefabs = new[] { hurt };
		effects.SetActive(true);
		em.globalEffectManager = effects;
		em.treasurePrefabs = new[] { EngineHost.MakePrefab(Prefab("Coins")) };
		GameObject shot = Prefab("Shot");
		shot.AddComponent<CollidingObject>();
		Child(shot, "Areas/CollisionAreaRadial").transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		Child(shot, "Resources/AliveParticleSystems");
		Child(shot, "Resources/ExplodingParticleSystems");
		em.collidingObjectsManager = new GameObject("CollidingObjects");
		em.collidingObjectsManager.AddComponent<CollidingObjectsManager>().collidingObjectsTypes = Enumerable.Repeat(EngineHost.MakePrefab(shot), 64).ToArray();

		GameObject player = Entity("Player", "Player");
		Child(player, "Camera").AddComponent<Camera>();
		Child(player, "Camera").AddComponent<CameraScript>();
		PlayerController pc = player.AddComponent<PlayerController>();
		player.AddComponent<EntityHazzardCollisionDetection>();
		player.GetComponent<EntityGoto>().distanceMin = 0.01f;
		player.GetComponent<AnimationMachine>().prefab = Model("FinnModel");
		pc.dumbCameraPrefab = Prefab("DumbCamera");
		pc.dumbCameraPrefab.AddComponent<Camera>();
		pc.dumbCameraPrefab.AddComponent<DumbCamera>();
		EngineHost.MakePrefab(pc.dumbCameraPrefab);
		pc.animComboDurationFinn = pc.animComboDurationJake = pc.animComboDurationArmor = new[] { 0.5f, 0.5f, 0.5f };
		pc.finnHitDelay = pc.jakeHitDelay = pc.armorHitDelay = new[] { 0.2f, 0.2f, 0.2f };
		pc.xpNeededPerLevel = new[] { 0, 100, 300, 600 };
		GameObject swords = Prefab("Swords"), hands = Prefab("Hands");
		swords.AddComponent<SwordEquipper>().swordParticles = Child(swords, "Particles").AddComponent<ParticleSystem>();
		Child(hands, "Jake_Punch_Shield");
		foreach (string hand in new HandEquipper().handsName)
		{
			Child(hands, hand).AddComponent<SkinnedMeshRenderer>();
			Child(hands, hand).AddComponent<WeaponEquip>();
		}
		hands.AddComponent<HandEquipper>();
		swords.SetActive(true);
		hands.SetActive(true);
		pc.components.originStats.main.healthMax = 100;
		pc.components.originStats.move.speed = 3;
		pc.components.inventory.weapon = new Weapon[3];
		pc.components.inventory.bagSlots = new Item[4];
		pc.components.inventory.spells = new[] { new Spell() };
		GameObject jake = Entity("Jake", "Companions");
		jake.AddComponent<Symeria>();
		jake.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_COMPANION;
		jake.GetComponent<AnimationMachine>().prefab = Model("JakeModel");
		pc.directCompanion = jake.GetComponent<Symeria>();
		jake.transform.position = new Vector3(-1, 0, -1);
		player.SetActive(true);
		jake.SetActive(true);

		GameObject gui = Prefab("GUI");
		gui.AddComponent<UGUI>();
		UPopChoice choice = Child(gui, "PopChoice").AddComponent<UPopChoice>();
		Wire(choice);
		choice.enabled = false;
		GUIRefresh hud = Child(gui, "HUD").AddComponent<GUIRefresh>();
		Wire(hud);
		hud.enabled = false;
		Wire(Child(gui, "Texts").AddComponent<guiRefresher>());
		UChest chest = Child(gui, "Chest").AddComponent<UChest>();
		chest.questLog = Child(chest.gameObject, "QuestLog").AddComponent<USprite>();
		chest.indexer = Child(chest.gameObject, "Indexer").AddComponent<UTabIndexer>();
		chest.indexer.thumbail = Child(chest.indexer.gameObject, "Thumb").AddComponent<USprite>();
		Wire(Child(gui, "Shop").AddComponent<UCommerce>());
		gui.SetActive(true);
		QuestSystem qs = new GameObject("QuestSystem").AddComponent<QuestSystem>();
		qs.questDialog = Child(gui, "QuestDialog").AddComponent<UToolTip>();
		qs.mapNames = new[] { "Garden", "Fire", "Dead" };
		// The scene loader that travel goes through, and the world's scene: its dungeon selector
		// builds the asked level from its prefab (scenes/Garden_01, _02, ...).
		GameObject game = Prefab("GameController");
		WebAssetsManager web = game.AddComponent<GameController>().webAssetManager = new WebAssetsManager { nextScene = new WebScene() };
		web.coreManagersPrefab = EngineHost.MakePrefab(Prefab("CoreManagers"));
		game.SetActive(true);
		new GameObject("FadeScreen").AddComponent<FadeScreen>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject level = Prefab("Garden_0" + i);
			level.AddComponent<Generator>();
			Resources.Register("scenes/Garden_0" + i, EngineHost.MakePrefab(level));
		}
		EngineHost.RegisterScene("Garden", () => new GameObject("Dungeon").AddComponent<DungeonSelector>(), true);
		EngineHost.RunFrames(3);
		hud.Start();
		EngineHost.RunFrames(110);
		AssertClean();
		return pc;
	}

	// An enemy as its prefab holds it (as in CombatTests), standing still and not attacking.
	static EnemyBehaviour Enemy(Vector3 at, float life)
	{
		GameObject go = Entity("Enemy", "Enemies");
		EnemyBehaviour enemy = go.AddComponent<EnemyBehaviour>();
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ENEMY;
		go.GetComponent<AnimationMachine>().prefab = Model("EnemyModel");
		enemy.components.originStats.main.healthMax = life;
		enemy.components.inventory.weapon = new Weapon { effect = Damage(5, 1.5f) };
		enemy.components.inventory.weapon.effect.entsQuant = Effect.ENTS_QUANTITY_NONE;
		enemy.deathAnims = new[] { "Death" };
		enemy.attackAnims = new[] { "attack" };
		enemy.hitAnimationsTimeToDamage = new[] { 0.3f };
		go.GetComponent<EntityTriggerAreaCheck>().radius = 6;
		go.GetComponent<EntityAttackAreaCheck>().radius = 1.5f;
		go.GetComponent<EntityChaseAreaCheck>().radius = 10;
		go.GetComponent<EntityLeaveAreaCheck>().radius = 20;
		go.transform.position = at;
		go.SetActive(true);
		EngineHost.RunFrames(2);
		return enemy;
	}

	// A portal as its prefab holds it: the entity, its collider and its clips.
	static void Portal(Vector3 at, int neededArtifacts)
	{
		GameObject go = Entity("Portal", "Neutrals");
		go.AddComponent<CapsuleCollider>();
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "TeleportOut", "TeleportIn", "Idle", "Dissapear" })
			anim.AddClip(new AnimationClip(clip, 0.5f), clip);
		go.AddComponent<NeutralPortalBehaviour>().neededArtifacts = neededArtifacts;
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_NEUTRAL;
		go.transform.position = at;
		go.SetActive(true);
		EngineHost.RunFrames(40);
	}

	// No script threw. arrivalFault lets through the one fault of the first commit on arrival
	// by portal: the player's restart re-equips the sword while his model is still hidden for
	// the loading, so SwordEquipper.SetSword finds no WeaponEquip (in Unity too).
	static void AssertClean(bool arrivalFault = false)
	{
		var thrown = EngineHost.Exceptions.Where(e => !arrivalFault || !e.StackTrace.Contains("SwordEquipper.SetSword")).ToList();
		Assert.True(thrown.Count == 0, string.Join("\n\n", thrown.Take(3)));
	}

	static bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) EngineHost.RunFrame();
		return done();
	}

	static void Press(string button)
	{
		Input.SetButton(button, true); EngineHost.RunFrame();
		Input.SetButton(button, false); EngineHost.RunFrame();
	}

	static int GetState(PlayerController pc)
	{
		return (int)typeof(PlayerController).GetField("state", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pc);
	}

	// Job 10: with the artifacts in hand, Fire1 at an open portal closes it round the player and
	// takes him to the next level: the loader builds that level of the world's scene, and the
	// player, shown again once the fade ends, starts in its first room.
	[Fact]
	public void OpenPortalWithTheArtifactsTakesThePlayerToTheNextLevel()
	{
		PlayerController pc = Scene();
		Portal(pc.transform.position + new Vector3(1, 0, 0), 1);
		pc.components.inventory.GiveArtifact(1);
		Press("Fire1");
		EntityMain body = pc.GetComponent<EntityMain>();
		Assert.True(RunUntil(() => !body.AnimatorIsOn(), 100));
		Assert.True(RunUntil(() => body.AnimatorIsOn(), 300));
		Assert.Equal(new[] { 0, 2 }, new[] { QuestSystem.mapType, QuestSystem.mapID });
		Assert.Equal("Garden", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Garden_03(Clone)"));
		Vector3 p = pc.transform.position, room = Generator.getGenerator().getFirstRoom().center();
		Assert.Equal(new[] { room.x, room.z }, new[] { p.x, p.z });
		AssertClean(arrivalFault: true);
	}

	// Rule of the artifact gate: with an artifact still left on the level the portal asks first;
	// X turns the player back, free to act, on the same level.
	[Fact]
	public void PortalAsksBeforeLeavingAnArtifactBehindAndXStays()
	{
		PlayerController pc = Scene();
		Portal(pc.transform.position + new Vector3(1, 0, 0), 1);
		WorldArtifact.artifactsOnThisLevel = 2;
		pc.components.inventory.GiveArtifact(1);
		Press("Fire1");
		Assert.Equal("Key-per:\nThere's still an artifact on this level. Do you still want to leave?", UPopChoice.Get().textLabel.text);
		Input.SetKey(KeyCode.X, true); EngineHost.RunFrame();
		Input.SetKey(KeyCode.X, false); EngineHost.RunFrames(150);
		Assert.False(UPopChoice.Get().IsActive());
		Assert.True(pc.IsActionEnabled());
		Assert.True(pc.GetComponent<EntityMain>().AnimatorIsOn());
		Assert.Equal(1, QuestSystem.mapID);
		AssertClean();
	}

	// Job 10: at the end of a fall off the edge the player goes back a level, where he drops from
	// the sky onto the spot kept for it.
	[Fact]
	public void FallingOffTheEdgeTakesThePlayerBackALevel()
	{
		PlayerController pc = Scene();
		pc.fallingTotalTime = 1;
		pc.transform.position = new Vector3(110, 0, 0);
		Assert.True(RunUntil(() => GetState(pc) == PlayerController.PLAYER_STATE_FELL, 200));
		Assert.Equal(0, QuestSystem.mapID);
		Assert.NotNull(GameObject.Find("Garden_01(Clone)"));
		Vector3 p = pc.transform.position;
		Assert.Equal(new[] { 10f, 7f }, new[] { p.x, p.z });
		Assert.True(p.y > 10);
		AssertClean();
	}

	// Job 12: once the snail is found the quest giver's quest is complete and pays out at once:
	// experience, the treasure at the player's feet and the title on the HUD.
	[Fact]
	public void QuestGiverRewardsTheFinishedQuest()
	{
		PlayerController pc = Scene();
		GameObject go = Prefab("KeyPer");
		go.AddComponent<Animation>().clip = new AnimationClip("Idle", 1f);
		KeyPerNPC npc = go.AddComponent<KeyPerNPC>();
		npc.questObjective = QuestObjectiveType.SNAIL;
		npc.objectiveAmmount = 1;
		npc.questBeginDialog = "Find my snail";
		npc.experienceReward = 50;
		npc.treasureReward = new[] { new TreasureDrop { ammountMin = 3, ammountMax = 4 } };
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		go.SetActive(true);
		Snail snail = new GameObject("Snail").AddComponent<Snail>();
		snail.transform.position = new Vector3(12, 0, 0);
		Assert.True(RunUntil(() => UPopChoice.Get().IsActive(), 100));
		Assert.Equal("Find my snail", UPopChoice.Get().textLabel.text);
		Input.SetKey(KeyCode.Space, true); EngineHost.RunFrame();
		Input.SetKey(KeyCode.Space, false); EngineHost.RunFrame();
		Assert.Equal(QuestState.STARTED, npc.questState);
		pc.transform.position = snail.transform.position;
		EngineHost.RunFrames(2);
		Assert.Equal(QuestState.ENDED, npc.questState);
		Assert.Equal(50, pc.components.GetExperience());
		Assert.Equal(3, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Coins(Clone)"));
		Assert.Equal("Quest complete!", GUIRefresh.Get().titleScrollLabel.text);
		AssertClean();
	}

	// The ninja star scroll as the player's prefab holds it (stars of 25 damage), read and on;
	// gives the way the stars fly.
	static Vector3 NinjaStars(PlayerController pc)
	{
		NinjaStarScroll scroll = Child(pc.gameObject, "Spells/Scrolls").AddComponent<NinjaStarScroll>();
		scroll.star = Damage(25, 1);
		scroll.star.style = EffectStyle.COLLIDER;
		scroll.star.collidedSpeed = 8;
		scroll.star.collidedDuration = 2;
		Assert.True(new ItemBase { itemID = ItemEnum.NinjaStar, isConsumable = true }.use());
		EngineHost.RunFrames(20);
		Transform character = pc.transform.Find("EntityCommonAtts/Character");
		Vector3 ahead = character.Find("References/RangeWeaponEffectsStart").position - character.position;
		ahead.y = 0;
		return ahead.normalized;
	}

	// Job 24: a ninja star thrown by the player flies ahead of him and hurts the enemy it meets.
	[Fact]
	public void PlayersNinjaStarHitsAnEnemyAhead()
	{
		PlayerController pc = Scene();
		Vector3 ahead = NinjaStars(pc);
		EnemyBehaviour enemy = Enemy(pc.transform.position + ahead * 4, 100);
		Press("Fire1");
		Assert.Single(GameObject.FindObjectsOfType<CollidingObject>());
		Assert.Equal(100, enemy.components.GetLife());
		Assert.True(RunUntil(() => enemy.components.GetLife() < 100, 60));
		Assert.Equal(75, enemy.components.GetLife());
		AssertClean();
	}

	// Rule of the shots' sides: the player's star passes through his companion to the enemy
	// behind him.
	[Fact]
	public void PlayersNinjaStarPassesThroughJakeToTheEnemy()
	{
		PlayerController pc = Scene();
		Vector3 ahead = NinjaStars(pc);
		EnemyBehaviour enemy = Enemy(pc.transform.position + ahead * 5, 100);
		Press("Fire1");
		pc.directCompanion.transform.position = pc.transform.position + ahead * 2;
		Assert.True(RunUntil(() => enemy.components.GetLife() < 100, 60));
		AssertClean();
	}

	static GameObject Area(string tag, Vector3 at)
	{
		GameObject area = new GameObject(tag);
		area.tag = tag;
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 2, 4);
		area.transform.position = at;
		return area;
	}

	// Job 18: in trash the player's body sinks slowly, and he jumps out at its edge; in water he
	// jumps in, his body goes under the surface with bubbles, and he drowns slowly.
	[Fact]
	public void TrashSinksThePlayerSlowlyAndWaterDrownsHim()
	{
		PlayerController pc = Scene();
		EntityMain body = pc.GetComponent<EntityMain>();
		Transform character = pc.transform.Find("EntityCommonAtts/Character");
		pc.finnUnderWaterSound = SoundLibrary.v_Finn_Dying;
		Area("TRASH", pc.transform.position);
		EngineHost.RunFrames(50);
		Assert.True(body.IsInTrash());
		Assert.InRange(character.localPosition.y, -0.4f, -0.2f);
		pc.transform.position = new Vector3(10, 0, 0);
		EngineHost.RunFrame();
		Assert.False(body.IsInTrash());
		Assert.Equal("Jump", body.GetCurrentAnim());
		Assert.True(RunUntil(() => character.localPosition.y == 0, 20));
		Assert.Equal(100, pc.components.GetLife());

		Area("WATER", pc.transform.position);
		EngineHost.RunFrames(2);
		Assert.Equal("Jump", body.GetCurrentAnim());
		Assert.True(RunUntil(() => body.IsSwimming(), 100));
		Assert.True(character.localPosition.y < -0.9f);
		Assert.NotNull(character.Find("BUBBLES(Clone)"));
		float life = pc.components.GetLife();
		EngineHost.RunFrames(50);
		Assert.Equal(life - pc.waterDamage, pc.components.GetLife(), 1);
		AssertClean();
	}
}
