using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The level as the combat tests build it, shared by the tests that need a started player: the
// managers, the GUI panels, Finn (with Jake beside him) on a floor, and enemies as their prefab holds them.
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
		foreach (string clip in new[] { "idle", "run", "Idle", "Run", "Death", "attack", "Attack_01", "Attack_02", "Attack_03", "Roll", "Hit_A", "Hit_B", "Fall_Loop", "Fall_End", "Fly", "LevelUp", "Stunned", "Shield" })
			anim.AddClip(new AnimationClip(clip, clip == "Roll" ? 1f : clip == "Death" ? 2f : 0.5f), clip);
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
		CharacterController body = go.AddComponent<CharacterController>();
		body.radius = 0.3f;
		body.center = new Vector3(0, 1, 0);
		Child(go, "EntityCommonAtts/Character/MoveParticles").AddComponent<ParticleEmitter>();
		foreach (string ps in new[] { "TeleportDesapparition", "TeleportApparition", "DeadDisapparation" })
			Child(go, "SpecificParticleSystems/" + ps);
		return go;
	}

	public static Effect Damage(int points, float range)
	{
		Effect e = new Effect { targetOponent = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = range };
		e.modifiers = new[] { new Modifier { modifierType = ModifierType.DAMAGE_BASE, points = points } };
		return e;
	}

	// The level as it holds the player: managers, the GUI panels the player checks each frame, the
	// player (Finn, sword of 10 damage, on the Player layer, moving in steps as small as his
	// prefab's EntityGoto allows) on a floor, and Jake beside him; run past the 2 s start lock.
	public static PlayerController Scene()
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
		new GameObject("Tutorial").AddComponent<Tutorial>();
		GameObject floor = new GameObject("Floor");
		floor.layer = LayerMask.NameToLayer("Terrain");
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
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
		look.deathExplosionEffects = Enum.GetNames(typeof(DeathEffects)).Select(n => Prefab(n)).ToArray();
		GameObject hurt = Prefab("Hurt");
		hurt.AddComponent<ParticleEmitter>();
		look.damageBadVisualPSPrefabs = look.damageGoodVisualPSPrefabs = new[] { hurt };
		effects.SetActive(true);
		em.globalEffectManager = effects;
		em.treasurePrefabs = new[] { new GameObject("Coins") };
		GameObject shot = Prefab("Shot");
		shot.AddComponent<CollidingObject>();
		Child(shot, "Areas/CollisionAreaRadial").transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		Child(shot, "Resources/AliveParticleSystems");
		Child(shot, "Resources/ExplodingParticleSystems");
		em.collidingObjectsManager = new GameObject("CollidingObjects");
		em.collidingObjectsManager.AddComponent<CollidingObjectsManager>().collidingObjectsTypes = Enumerable.Repeat(shot, 64).ToArray();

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
		EngineHost.RunFrames(3);
		hud.Start();
		EngineHost.RunFrames(110);
		AssertClean();
		return pc;
	}

	// An enemy as its prefab holds it: life, speed, experience, the model and its check radii.
	public static EnemyBehaviour Enemy(Vector3 at, float life)
	{
		GameObject go = Entity("Enemy", "Enemies");
		EnemyBehaviour enemy = go.AddComponent<EnemyBehaviour>();
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ENEMY;
		go.GetComponent<AnimationMachine>().prefab = Model("EnemyModel");
		enemy.components.originStats.main.healthMax = life;
		enemy.components.originStats.move.speed = 2;
		enemy.components.inventory.weapon = new Weapon { effect = Damage(5, 1.5f) };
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

	public static void AssertClean()
	{
		Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n\n", EngineHost.Exceptions.Take(3)));
	}

	public static bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) EngineHost.RunFrame();
		return done();
	}
}
