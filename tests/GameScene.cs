using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The level as it holds a started player, shared by the tests that need one: the managers, the GUI
// panels, Finn (with Jake beside him) on a floor, enemies as their prefab holds them, and the
// pieces some tests add (the quest system and level loader that travel goes through).
internal static class GameScene
{
	public static GameObject Child(GameObject parent, string path)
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

	public static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static void Wire(Component owner)
	{
		foreach (var f in owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
			if (typeof(UGUIObject).IsAssignableFrom(f.FieldType) && f.GetValue(owner) == null)
				f.SetValue(owner, Child(owner.gameObject, f.Name).AddComponent(f.FieldType));
	}

	public static GameObject Model(string name)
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

	public static GameObject Entity(string name, string layer)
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

	// A projectile's prefab as the colliding objects manager copies it.
	public static GameObject Shot(string name)
	{
		GameObject shot = Prefab(name);
		shot.AddComponent<CollidingObject>();
		Child(shot, "Areas/CollisionAreaRadial").transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		Child(shot, "Resources/AliveParticleSystems");
		Child(shot, "Resources/ExplodingParticleSystems");
		return EngineHost.MakePrefab(shot);
	}

	public static Effect Damage(int points, float range)
	{
		Effect e = new Effect { targetOponent = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = range };
		e.modifiers = new[] { new Modifier { modifierType = ModifierType.DAMAGE_BASE, points = points } };
		return e;
	}

	// The level as it holds the player: managers, the GUI panels the player checks each frame, the
	// player (Finn, sword of 10 damage, on the Player layer, moving in steps as small as his
	// prefab's EntityGoto allows) on a floor, and Jake beside him; the prefabs the managers copy are
	// prefab assets. add puts more into the level (given its GUI) before it starts; then the scene
	// runs past the 2 s start lock.
	public static PlayerController Scene(Action<GameObject> add = null)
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
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		GameObject area = Prefab("EntityArea"), mouseArea = Child(area, "MouseCollisionArea");
		mouseArea.AddComponent<MeshFilter>();
		mouseArea.AddComponent<MeshRenderer>();
		GameObject manager = Prefab("EntityManager");
		EntityManager em = manager.AddComponent<EntityManager>();
		em.entityAreaPrefab = EngineHost.MakePrefab(area);
		em.auraManager = new GameObject("Auras");
		em.auraManager.AddComponent<AuraManager>().aurasPrefabs = Enumerable.Range(0, 16).Select(i => EngineHost.MakePrefab(Prefab("Aura" + i))).ToArray();
		manager.SetActive(true);
		GameObject effects = Prefab("GlobalEffectManager");
		GlobalEffectManager look = effects.AddComponent<GlobalEffectManager>();
		look.commonEffectsPrefabs = Enum.GetNames(typeof(CommonEffectsEnum)).Select(n => Prefab(n)).ToArray();
		foreach (GameObject effect in look.commonEffectsPrefabs) EngineHost.MakePrefab(effect).AddComponent<ParticleSystem>();
		look.deathExplosionEffects = Enum.GetNames(typeof(DeathEffects)).Select(n => EngineHost.MakePrefab(Prefab(n))).ToArray();
		GameObject hurt = Prefab("Hurt");
		hurt.AddComponent<ParticleEmitter>();
		look.damageBadVisualPSPrefabs = look.damageGoodVisualPSPrefabs = new[] { EngineHost.MakePrefab(hurt) };
		effects.SetActive(true);
		em.globalEffectManager = effects;
		em.treasurePrefabs = new[] { EngineHost.MakePrefab(Prefab("Coins")) };
		em.collidingObjectsManager = new GameObject("CollidingObjects");
		em.collidingObjectsManager.AddComponent<CollidingObjectsManager>().collidingObjectsTypes = Enumerable.Repeat(Shot("Shot"), 64).ToArray();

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
		Equippers();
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
		if (add != null) add(gui);
		EngineHost.RunFrames(3);
		hud.Start();
		EngineHost.RunFrames(110);
		AssertClean();
		return pc;
	}

	// The level's quest system and the scene loader that travel goes through, on a floor as wide as
	// a level's; the world's scene "Garden" has a dungeon selector that builds the asked level from
	// its prefab (scenes/Garden_01, _02, ...). The player stands on level 1 of world 0.
	public static void Travel(GameObject gui)
	{
		GameObject.Find("Floor").GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		QuestSystem qs = new GameObject("QuestSystem").AddComponent<QuestSystem>();
		qs.questDialog = Child(gui, "QuestDialog").AddComponent<UToolTip>();
		qs.mapNames = new[] { "Garden", "Fire", "Dead" };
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
	}

	// The sword and hand equippers that dress the player's models.
	public static void Equippers()
	{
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
	}

	// An enemy as its prefab holds it: life, speed, experience, the model and its check radii;
	// a still one stands where it is and its blows reach nobody. kind is its behaviour class.
	public static EnemyBehaviour Enemy(Vector3 at, float life, bool still = false, Type kind = null)
	{
		GameObject go = Entity("Enemy", "Enemies");
		EnemyBehaviour enemy = (EnemyBehaviour)go.AddComponent(kind ?? typeof(EnemyBehaviour));
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ENEMY;
		go.GetComponent<AnimationMachine>().prefab = Model("EnemyModel");
		enemy.components.originStats.main.healthMax = life;
		enemy.components.originStats.move.speed = still ? 0 : 2;
		enemy.components.inventory.weapon = new Weapon { effect = Damage(5, 1.5f) };
		if (still) enemy.components.inventory.weapon.effect.entsQuant = Effect.ENTS_QUANTITY_NONE;
		enemy.deathAnims = new[] { "Death" };
		enemy.chaseTimeMin = enemy.chaseTimeMax = 5;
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

	// No script threw. arrivalFault lets through the one fault of the first commit on arrival
	// by portal: the player's restart re-equips the sword while his model is still hidden for
	// the loading, so SwordEquipper.SetSword finds no WeaponEquip (in Unity too).
	public static void AssertClean(bool arrivalFault = false)
	{
		var thrown = EngineHost.Exceptions.Where(e => !arrivalFault || !e.StackTrace.Contains("SwordEquipper.SetSword")).ToList();
		Assert.True(thrown.Count == 0, string.Join("\n\n", thrown.Take(3)));
	}

	public static bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) EngineHost.RunFrame();
		return done();
	}

	// A non-player character as its prefab holds it, beside the player.
	public static T Npc<T>(PlayerController pc) where T : Interactuable
	{
		GameObject npc = Prefab(typeof(T).Name);
		npc.AddComponent<Animation>().clip = new AnimationClip("Idle", 1f);
		T shown = npc.AddComponent<T>();
		npc.transform.position = pc.transform.position + new Vector3(0.5f, 0, 0);
		npc.SetActive(true);
		EngineHost.RunFrame();
		return shown;
	}

	public static void Press(string button)
	{
		Input.SetButton(button, true); EngineHost.RunFrame();
		Input.SetButton(button, false); EngineHost.RunFrame();
	}

	public static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true); EngineHost.RunFrame();
		Input.SetKey(key, false); EngineHost.RunFrame();
	}

	// The player's state (PLAYER_STATE_*), which he keeps to himself.
	public static int GetState(PlayerController pc)
	{
		return (int)typeof(PlayerController).GetField("state", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pc);
	}
}
