using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// Pickups, scroll and food use, chests and loot, shop, loot equipment, artifact gates, wish orbs
// and levers.
public class ItemTests : EngineTest
{
	static T Gui<T>(Component parent, string name) where T : Component
	{
		return Child(parent.gameObject, name).AddComponent<T>();
	}

	// Gives each empty GUI field of a screen script a child object named after the field.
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
		foreach (string clip in new[] { "idle", "Idle", "run", "Run", "death", "attack", "Attack_01", "Attack_02", "Attack_03", "Hit_A", "Fall_Loop", "Fly_Glide" })
			anim.AddClip(new AnimationClip(clip, 0.5f), clip);
		string arm = "b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/";
		foreach (string bone in new[] { "Mask_1", "LifeGuard", "Ninja_star", "Jake_Biped_Hand", arm + "Ninja_star" })
			Child(go, bone);
		Child(go, arm + "Sword").AddComponent<WeaponEquip>().weapon = SwordOf10();
		CharacterEquiper equiper = Child(go, "Body").AddComponent<CharacterEquiper>();
		foreach (string part in new[] { "face0", "torso0", "torso1", "legs0" })
			Child(equiper.gameObject, part);
		equiper.weaponsContainer = Child(go, "Weapons");
		Child(equiper.weaponsContainer, "02-swords/1");
		return go;
	}

	static Weapon SwordOf10()
	{
		Effect hit = new Effect { targetOponent = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = 1.5f };
		hit.modifiers = new[] { new Modifier { modifierType = ModifierType.DAMAGE_BASE, points = 10, chances = 100 } };
		return new Weapon { effect = hit };
	}

	static GameObject Entity(string name)
	{
		GameObject go = Prefab(name);
		CharacterController body = go.AddComponent<CharacterController>();
		body.radius = 0.3f;
		body.center = new Vector3(0, 1, 0);
		Child(go, "EntityCommonAtts/Character/MoveParticles").AddComponent<ParticleEmitter>();
		foreach (string ps in new[] { "TeleportDesapparition", "TeleportApparition", "DeadDisapparation" })
			Child(go, "SpecificParticleSystems/" + ps);
		return go;
	}

	// The level as it holds the player: the managers, the GUI with the chest panel, shop, inventory
	// sheet and HUD (its own frames stay off), the scroll looks, and the player with
	// a sword of 10 damage in the first of three weapon slots and an empty bag of four.
	static PlayerController Scene()
	{
		Time.timeScale = 1;
		GameObject floor = new GameObject("floor");
		floor.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider ground = floor.AddComponent<BoxCollider>();
		ground.size = new Vector3(200, 1, 200);
		ground.isTrigger = true;
		floor.transform.position = new Vector3(0, -0.5f, 0);
		GameObject sound = Prefab("AudioManager");
		sound.AddComponent<AudioManager>().soundList = new AudioClip[Enum.GetValues(typeof(SoundLibrary)).Cast<int>().Max() + 1];
		sound.SetActive(true);
		new GameObject("PrefabSndSet").AddComponent<PrefabSndSet>();
		new GameObject("LocalAssets").AddComponent<LocalAssets>();
		new GameObject("Achievements").AddComponent<AchievementController>();
		new GameObject("ProjectManager").AddComponent<ProjectManager>();
		new GameObject("Persistance").AddComponent<Persistance>().ResetProgress();
		QuestSystem.eraseStatics();
		QuestSystem.mapID = 0;
		QuestSystem.MUST_SPAWN_COMPANION = false;
		WorldArtifact.ResetArtifactCount();
		new GameObject("Tutorial").AddComponent<Tutorial>();
		new GameObject("ItemFactory").AddComponent<ItemFactory>().items = Enumerable.Range(0, 31).Select(i => WorldScroll("Scroll" + i, (ItemEnum)i, 0)).ToArray();
		ScrollIconFactory icons = new GameObject("ScrollIconFactory").AddComponent<ScrollIconFactory>();
		int looks = ItemEnum.Shadowcery - ItemEnum.TURN_INVISIBLE + 1;
		icons.scrollIcons = Enumerable.Range(0, looks).Select(i => new Texture2D(8, 8)).ToArray();
		icons.scrollModels = Enumerable.Range(0, looks).Select(i => Prefab("ScrollModel" + i)).ToArray();
		icons.finnWeapons = icons.jakeWeapons = new[] { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
		GameObject area = new GameObject("EntityArea"), mouseArea = Child(area, "MouseCollisionArea");
		mouseArea.AddComponent<MeshFilter>();
		mouseArea.AddComponent<MeshRenderer>();
		GameObject manager = Prefab("EntityManager");
		manager.AddComponent<EntityManager>().entityAreaPrefab = area;
		manager.GetComponent<EntityManager>().auraManager = new GameObject("Auras");
		manager.GetComponent<EntityManager>().auraManager.AddComponent<AuraManager>();
		manager.SetActive(true);
		GameObject effects = Prefab("GlobalEffectManager");
		effects.AddComponent<GlobalEffectManager>().commonEffectsPrefabs = Enum.GetNames(typeof(CommonEffectsEnum)).Select(n => Prefab(n)).ToArray();
		effects.SetActive(true);
		manager.GetComponent<EntityManager>().globalEffectManager = effects;

		GameObject player = Entity("Player");
		Child(player, "Camera").AddComponent<Camera>();
		Child(player, "Camera").AddComponent<CameraScript>();
		PlayerController pc = player.AddComponent<PlayerController>();
		player.GetComponent<AnimationMachine>().prefab = Model("FinnModel");
		pc.dumbCameraPrefab = Prefab("DumbCamera");
		pc.animComboDurationFinn = pc.animComboDurationJake = pc.animComboDurationArmor = new[] { 0.5f, 0.5f, 0.5f };
		pc.finnHitDelay = pc.jakeHitDelay = pc.armorHitDelay = new[] { 0.2f, 0.2f, 0.2f };
		Equippers();
		pc.components.originStats.main.healthMax = 100;
		pc.xpNeededPerLevel = new[] { 0, 100, 300, 600, 1000 };
		player.transform.position = new Vector3(10, 0, 7);
		pc.components.inventory.weapon = new[] { SwordOf10(), null, null };
		pc.components.inventory.bagSlots = new Item[4];
		pc.components.inventory.spells = new[] { new Spell() };
		GameObject jake = Entity("Jake");
		jake.AddComponent<Symeria>();
		jake.GetComponent<AnimationMachine>().prefab = Model("JakeModel");
		pc.directCompanion = jake.GetComponent<Symeria>();
		player.SetActive(true);
		jake.SetActive(true);

		GameObject gui = Prefab("GUI");
		gui.AddComponent<UGUI>();
		UPopChoice choice = Gui<UPopChoice>(gui.transform, "PopChoice");
		Wire(choice);
		choice.enabled = false;
		GUIRefresh hud = Gui<GUIRefresh>(gui.transform, "HUD");
		Wire(hud);
		hud.enabled = false;
		Wire(Gui<guiRefresher>(gui.transform, "Texts"));
		UChest chest = Gui<UChest>(gui.transform, "Chest");
		chest.questLog = Gui<USprite>(chest, "QuestLog");
		chest.indexer = Gui<UTabIndexer>(chest, "Indexer");
		chest.indexer.thumbail = Gui<USprite>(chest.indexer, "Thumb");
		GameObject slot = Prefab("ScrollSlot");
		slot.AddComponent<UScroll>();
		chest.indexer.itemPrefab = slot;
		UCommerce shop = Gui<UCommerce>(gui.transform, "Shop");
		Wire(shop);
		GameObject shopSlot = Prefab("ShopSlot");
		shopSlot.AddComponent<UScroll>();
		shop.itemSlotPrefab = shopSlot;
		UInventory sheet = Gui<UInventory>(gui.transform, "Inventory");
		Wire(sheet);
		foreach (var c in new[] { sheet.weapon, sheet.armor, sheet.helmet, sheet.boots, sheet.ring1, sheet.ring2, sheet.amulet })
			c.background.texture = new Texture2D(40, 40);
		sheet.bag.columns = 2; sheet.bag.rows = 2; sheet.bag.slotTexture = new Texture2D(40, 40);
		Gui<UNoticeInventoryFull>(gui.transform, "InventoryFull").enabled = false;
		gui.SetActive(true);
		EngineHost.RunFrames(3);
		hud.Start();
		EngineHost.RunFrames(40);
		return pc;
	}

	static T Pickup<T>(Vector3 at) where T : WorldPickupable
	{
		GameObject go = Prefab(typeof(T).Name);
		go.transform.position = at;
		T p = go.AddComponent<T>();
		return p;
	}

	// Walking onto a key, an artifact and a scroll picks each up; the scroll goes into the
	// chest panel's list.
	[Fact]
	public void WalkingOntoKeyArtifactAndScrollPicksThemUp()
	{
		PlayerController pc = Scene();
		Vector3 at = pc.transform.position + new Vector3(3, 0, 0);
		WorldKey key = Pickup<WorldKey>(at);
		key.dropModel = Prefab("KeyModel"); key.keyCount = 2;
		WorldArtifact artifact = Pickup<WorldArtifact>(at + new Vector3(0, 0, 3));
		artifact.dropModel = Prefab("ArtifactModel");
		WorldItem scroll = Pickup<WorldItem>(at + new Vector3(0, 0, -3));
		scroll.name = "WingsScroll";
		scroll.item = new ItemBase { itemID = ItemEnum.Wings, title = "Wings" };
		foreach (var p in new WorldPickupable[] { key, artifact, scroll }) p.gameObject.SetActive(true);
		EngineHost.RunFrames(2);
		Assert.Equal(1, WorldArtifact.artifactsOnThisLevel);

		foreach (var p in new WorldPickupable[] { key, artifact, scroll })
		{
			pc.transform.position = p.transform.position;
			EngineHost.RunFrames(2);
			Assert.True(p == null);
		}

		PlayerInventory inv = PlayerInventory.getInventory();
		Assert.Equal(2, inv.keysCount);
		Assert.Equal(1, inv.artifactsTOTAL);
		Assert.Equal(1, WorldArtifact.pickedArtifacts);
		Assert.Equal(ItemEnum.Wings, ((ItemBase)inv.items[0]).itemID);
		Assert.Equal(1, UChest.GetChest().indexer.objectCount);
		AssertClean();
	}

	// A key already taken on an earlier visit is not given again when the level is loaded
	// with the player standing where it lay.
	[Fact]
	public void KeyTakenBeforeIsNotGivenAgainWhereThePlayerStands()
	{
		PlayerController pc = Scene();
		Persistance.Get().FlagEntity(pc.transform.position);
		WorldKey key = Pickup<WorldKey>(pc.transform.position);
		key.dropModel = Prefab("KeyModel");
		key.gameObject.SetActive(true);
		EngineHost.RunFrames(2);
		Assert.True(key == null);
		Assert.Equal(0, PlayerInventory.getInventory().keysCount);
		AssertClean();
	}

	// The scroll scripts under the player's Spells/Scrolls, as the player prefab holds them.
	static GameObject Scrolls(PlayerController pc)
	{
		GameObject holder = Child(pc.gameObject, "Spells/Scrolls");
		GameObject wings = Prefab("Wings");
		Animation flap = wings.AddComponent<Animation>();
		flap.AddClip(new AnimationClip("Idle", 1f), "Idle");
		flap.AddClip(flap.clip = new AnimationClip("Fly_Glide", 1f), "Fly_Glide");
		WingsScroll w = holder.AddComponent<WingsScroll>();
		w.finnWings = w.jakeWings = wings;
		// The engine makes prefabs live when spawned; prefabs that must act once spawned are live
		// objects here, far from the player.
		GameObject coin = new GameObject("GoldCoin");
		coin.transform.position = new Vector3(500, 0, 500);
		coin.AddComponent<GoldCoin>().value = 1;
		Child(coin, "Mesh").AddComponent<MeshRenderer>();
		GoldScroll g = holder.AddComponent<GoldScroll>();
		g.goldCoinPrefab = coin; g.minGold = g.maxGold = 3;
		holder.AddComponent<MaskScroll>();
		holder.AddComponent<RubberRingScroll>();
		holder.AddComponent<LevelUpScroll>();
		holder.AddComponent<RandomizerScroll>();
		GameObject summon = new GameObject("Summon");
		summon.transform.position = new Vector3(500, 0, -500);
		holder.AddComponent<NEPTRScroll>().neptrPrefab = summon;
		ShadowceryScroll decoy = holder.AddComponent<ShadowceryScroll>();
		decoy.finnPrefab = decoy.jakePrefab = summon;
		TreasureScroll treasure = holder.AddComponent<TreasureScroll>();
		treasure.treasurePrefab = new[] { summon };
		treasure.treasure = new[] { new TreasureDrop { ammountMin = 2, ammountMax = 3 } };
		holder.AddComponent<FoodScroll>().foodPrefabs = new[] { summon };
		holder.AddComponent<SpitBubblesScroll>().bubble = summon;
		foreach (ScrollBase sb in holder.GetComponents<ScrollBase>()) sb.activeTime = 1;
		return holder;
	}

	// A scroll chosen in the chest panel (X opens it, Fire1 uses the selected one) starts
	// its effect, closes the panel and leaves the list; the effect ends after its time.
	[Fact]
	public void ScrollUsedFromChestPanelStartsItsEffectAndIsRemoved()
	{
		PlayerController pc = Scene();
		WingsScroll wings = Scrolls(pc).GetComponent<WingsScroll>();
		ItemBase scroll = new ItemBase { itemID = ItemEnum.Wings, title = "Wings" };
		PlayerInventory.getInventory().GiveItem(scroll);
		EngineHost.RunFrames(2);

		PressKey(KeyCode.X);
		Assert.False(UChest.GetChest().closed);
		Press("Fire1");

		Assert.Same(wings, pc.activeScroll);
		Assert.True(wings.IsActive());
		Assert.True(pc.GetComponent<EntityMain>().IsFlying());
		Assert.Equal(0, PlayerInventory.getInventory().items.length);
		Assert.Equal(0, UChest.GetChest().indexer.objectCount);
		Assert.True(UChest.GetChest().closed);
		Assert.True(ScrollIconFactory.Instance.IsScrollLearned(ItemEnum.Wings));
		EngineHost.RunFrames(60);
		Assert.Null(pc.activeScroll);
		Assert.False(pc.GetComponent<EntityMain>().IsFlying());
		AssertClean();
	}

	// Scrolls that change the player for their time: on while active, off after it.
	[Theory]
	[InlineData(ItemEnum.Mask)]
	[InlineData(ItemEnum.RubberRing)]
	public void TimedScrollChangesThePlayerUntilItsTimeRunsOut(ItemEnum id)
	{
		PlayerController pc = Scene();
		Scrolls(pc);
		Func<bool> on = () => id == ItemEnum.Mask ? pc.HasMaskOn() && pc.invisible : pc.HasRubberRing();
		Assert.True(new ItemBase { itemID = id }.use());
		EngineHost.RunFrames(10);
		Assert.True(on());
		EngineHost.RunFrames(50);
		Assert.False(on());
		AssertClean();
	}

	// Scrolls that act at once and end: gold coins fall around the player and are
	// collected; the level-up scroll raises the level.
	[Fact]
	public void InstantScrollsDropGoldAndRaiseTheLevel()
	{
		PlayerController pc = Scene();
		Scrolls(pc);
		int gold = pc.components.gold;
		Assert.True(new ItemBase { itemID = ItemEnum.Gold }.use());
		Assert.Null(pc.activeScroll);
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(GoldCoin)).Length);
		EngineHost.RunFrames(100);
		foreach (GoldCoin c in UnityEngine.Object.FindObjectsOfType(typeof(GoldCoin)).Cast<GoldCoin>().Where(c => c.transform.position.x < 100).ToArray())
		{
			pc.transform.position = c.transform.position;
			EngineHost.RunFrames(5);
		}
		Assert.Equal(gold + 3, pc.components.gold);

		int level = pc.components.level;
		new ItemBase { itemID = ItemEnum.LevelUp }.use();
		EngineHost.RunFrames(2);
		Assert.Equal(level + 1, pc.components.level);
		AssertClean();
	}

	static int SummonsNear(PlayerController pc)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Count(t => t.name == "Summon(Clone)" && (t.position - pc.transform.position).magnitude < 5);
	}

	// Scrolls that bring something beside the player: a helper or a decoy for the scroll's
	// time, bubbles while it lasts, treasure and food that stay.
	[Theory]
	[InlineData(ItemEnum.NEPTR, 1, false)]
	[InlineData(ItemEnum.Shadowcery, 1, false)]
	[InlineData(ItemEnum.SpitBubbles, 1, false)]
	[InlineData(ItemEnum.Treasure, 2, true)]
	[InlineData(ItemEnum.Food, 1, true)]
	public void SummoningScrollBringsThingsBesideThePlayer(ItemEnum id, int count, bool stays)
	{
		PlayerController pc = Scene();
		Scrolls(pc);
		Assert.True(new ItemBase { itemID = id }.use());
		EngineHost.RunFrames(30);
		Assert.Equal(count, SummonsNear(pc));
		if (id == ItemEnum.Shadowcery) Assert.True(pc.IsDecoyActive());

		EngineHost.RunFrames(200);
		Assert.Null(pc.activeScroll);
		Assert.Equal(stays ? count : 0, SummonsNear(pc));
		Assert.False(pc.IsDecoyActive());
		AssertClean();
	}

	// A decoy whose scroll was cut short by another scroll before it showed does not take
	// the next decoy with it.
	[Fact]
	public void ShadowceryCutShortByAnotherScrollStillWorksNextTime()
	{
		PlayerController pc = Scene();
		Scrolls(pc);
		Assert.True(new ItemBase { itemID = ItemEnum.Shadowcery }.use());
		EngineHost.RunFrame();
		Assert.True(new ItemBase { itemID = ItemEnum.Mask }.use());
		EngineHost.RunFrames(100);
		Assert.Equal(0, SummonsNear(pc));

		Assert.True(new ItemBase { itemID = ItemEnum.Shadowcery }.use());
		EngineHost.RunFrames(30);
		Assert.Equal(1, SummonsNear(pc));
		Assert.True(pc.IsDecoyActive());
		AssertClean();
	}

	// The randomizer deals the scroll looks out again.
	[Fact]
	public void RandomizerScrollShufflesTheScrollLooks()
	{
		PlayerController pc = Scene();
		Scrolls(pc);
		ItemEnum[] ids = Enumerable.Range((int)ItemEnum.TURN_INVISIBLE, ItemEnum.Shadowcery - ItemEnum.TURN_INVISIBLE + 1).Select(i => (ItemEnum)i).ToArray();
		Texture2D[] before = ids.Select(i => ScrollIconFactory.Instance.GetGuiIcon(i)).ToArray();
		Assert.True(new ItemBase { itemID = ItemEnum.Randomizer }.use());
		Assert.NotEqual(before, ids.Select(i => ScrollIconFactory.Instance.GetGuiIcon(i)));
		Assert.Equal(before.OrderBy(t => t.GetInstanceID()), ids.Select(i => ScrollIconFactory.Instance.GetGuiIcon(i)).OrderBy(t => t.GetInstanceID()));
		AssertClean();
	}

	// Food: the crystal apple hurts by a quarter; the royal tart heals, but is refused
	// (and kept) at full health.
	[Fact]
	public void FoodHealsOrHurtsAndTheTartIsKeptAtFullHealth()
	{
		PlayerController pc = Scene();
		PlayerInventory inv = PlayerInventory.getInventory();
		ItemBase tart = new ItemBase { itemID = ItemEnum.RoyalTart, title = "Royal Tart" };
		inv.GiveItem(tart);
		Assert.False(tart.use());
		Assert.Equal(1, inv.items.length);

		Assert.True(new ItemBase { itemID = ItemEnum.CrystalApple }.use());
		Assert.Equal(75, pc.components.GetLife());
		Assert.True(tart.use());
		Assert.Equal(0, inv.items.length);
		Assert.True(pc.components.HealthIsFull());
		AssertClean();
	}

	static GameObject WorldScroll(string name, ItemEnum id, int cost)
	{
		GameObject go = Prefab(name);
		go.AddComponent<WorldItem>().item = new ItemBase { itemID = id, title = name, itemCost = cost };
		return go;
	}

	// A chest by the player, holding one scroll; its prefab world item waits far away.
	static Chest ChestBy(PlayerController pc, int requiredKeys)
	{
		GameObject go = Prefab("Chest");
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		Animation anim = Child(go, "Model").AddComponent<Animation>();
		anim.AddClip(new AnimationClip("Open", 1f), "Open");
		Chest chest = go.AddComponent<Chest>();
		chest.requiredKeys = requiredKeys;
		chest.signs = new GameObject[0];
		chest.itemsToDrop = new[] { WorldScroll("WingsScroll", ItemEnum.Wings, 0) };
		chest.worldItemPrefab = new GameObject("WorldItemPrefab");
		chest.worldItemPrefab.transform.position = new Vector3(500, 0, -500);
		WorldItem proto = chest.worldItemPrefab.AddComponent<WorldItem>();
		proto.item = new ItemBase { itemID = ItemEnum.Wings };
		proto.pickUpDisabled = true;
		go.SetActive(true);
		EngineHost.RunFrames(2);
		return chest;
	}

	// A chest opened with a key takes it, is remembered as opened, and spills its scroll.
	[Fact]
	public void ChestOpenedWithAKeySpillsItsScroll()
	{
		PlayerController pc = Scene();
		PlayerInventory.getInventory().GiveKeys(2);
		Chest chest = ChestBy(pc, 1);

		Press("Fire1");
		EngineHost.RunFrames(60);

		Assert.Equal(1, PlayerInventory.getInventory().keysCount);
		Assert.False(chest.interactionEnabled);
		Assert.True(Persistance.Get().ReportEntity(chest.transform.position));
		WorldItem spilled = (WorldItem)UnityEngine.Object.FindObjectsOfType(typeof(WorldItem)).First(o => o.name == "WingsScroll");
		Assert.Equal(ItemEnum.Wings, spilled.item.itemID);
		Assert.False(spilled.pickUpDisabled);
		AssertClean();
	}

	// Without enough keys the chest stays shut, keeps the keys and says so.
	[Fact]
	public void ChestWithoutEnoughKeysStaysShut()
	{
		PlayerController pc = Scene();
		PlayerInventory.getInventory().GiveKeys(1);
		Chest chest = ChestBy(pc, 2);

		Press("Fire1");
		EngineHost.RunFrames(30);

		Assert.Equal(1, PlayerInventory.getInventory().keysCount);
		Assert.True(chest.interactionEnabled);
		Assert.Equal(chest.notEnoughKeysMessage, GUIRefresh.Get().titleScrollLabel.text);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType(typeof(WorldItem)), o => o.name == "WingsScroll");
		AssertClean();
	}

	// A loot item lying in the world, as DropSystemScript makes it from its item prefab.
	static GameObject ItemEntity(Item item, Vector3 at)
	{
		GameObject go = Entity("Loot");
		go.AddComponent<ItemBehaviour>().item = item;
		go.AddComponent<EntityRenderArea>();
		go.AddComponent<EntityCollisionAreaCheck>();
		go.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ITEM;
		go.transform.position = at;
		return go;
	}

	// The data file shipped with the game code, beside this folder.
	static string DataFolder([System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "game", "data");
	}

	// The item database served by the game server, read by the drop system at start.
	static DropSystemScript Database(Stubs.GameServer server)
	{
		server.Start();
		DropSystemScript.databaseHost = server.ItemsPath("items.txt");
		GameObject item = ItemEntity(null, Vector3.zero);
		GameObject go = Prefab("DropSystem");
		DropSystemScript drops = go.AddComponent<DropSystemScript>();
		drops.itemPrefab = item;
		drops.dropMeshes = Enumerable.Range(0, 22).Select(i => Prefab("Mesh" + i)).ToArray();
		drops.goldMesh = Prefab("GoldMesh");
		drops.guiImages = Enumerable.Range(0, 13).Select(i => new Texture2D(8, 8)).ToArray();
		go.SetActive(true);
		for (int i = 0; i < 200 && drops.getItems(null, new[] { new DropGroupIdData(1, 100) }, eStats.STRENGTH).Length == 0; i++)
		{
			EngineHost.RunFrame();
			System.Threading.Thread.Sleep(10);
		}
		return drops;
	}

	static Item[] Loot(GameObject[] drops)
	{
		return drops.Select(d => d.GetComponent<ItemBehaviour>().item).ToArray();
	}

	// A barrel broken by the player's sword drops a weapon built from the served rows
	// (group 3 of items.txt: a sword or a pistol) and 25 gold, which the player walks over to take.
	[Fact]
	public void BarrelOpenedDropsLootFromTheServedItemDatabase()
	{
		PlayerController pc = Scene();
		var server = new Stubs.GameServer(DataFolder());
		try
		{
			Database(server);
			GameObject barrel = Entity("Barrel");
			GameObject model = Model("BarrelModel");
			foreach (string clip in new[] { "close", "opening", "open" })
				model.GetComponent<Animation>().AddClip(new AnimationClip(clip, 2f), clip);
			Child(barrel, "OpenParticleSystems");
			ContainerBehaviour box = barrel.AddComponent<ContainerBehaviour>();
			barrel.GetComponent<CharacterAnimator>().prefab = model;
			box.openPSPrefabs = new GameObject[0];
			box.deathSounds = new SoundPlayer();
			box.effectToDropWhenOpen = new ContainerEffect();
			EntityMain main = barrel.GetComponent<EntityMain>();
			main.entityType = EntityTypes.TYPE_CONTAINER;
			main.entitySubType = EntityTypes.CONTAINER_SUBTYPE_BARREL;
			main.dropGroups = new[] { new DropGroupIdData(3, 100) };
			main.goldGroups = new[] { new DropGroupIdData(25, 100) };
			barrel.transform.position = pc.transform.position + new Vector3(0, 0, 0.5f);
			barrel.SetActive(true);
			EngineHost.RunFrames(3);
			Assert.True(box.IsOpenable());
			// The player takes no orders for his first two seconds in a level.
			EngineHost.RunFrames(100);
			Press("Fire1");
			EngineHost.RunFrames(120);

			Assert.Equal(ContainerBehaviour.CONTAINER_OPEN, box.state);
			ItemBehaviour[] dropped = UnityEngine.Object.FindObjectsOfType(typeof(ItemBehaviour)).Cast<ItemBehaviour>().ToArray();
			Assert.Equal(2, dropped.Length);
			Weapon weapon = (Weapon)dropped.Select(d => d.item).Single(i => i is Weapon);
			Assert.Contains(weapon.itemID, new[] { 110, 111 });
			Assert.Matches("(Sword|Pistol)$", weapon.title);
			Assert.NotNull(weapon.effect);
			ItemBehaviour gold = dropped.Single(d => d.item.getType() == UssableTypes.GOLD);
			Assert.Equal(25, gold.item.quantity);
			int before = pc.components.gold;
			pc.transform.position = gold.transform.position;
			EngineHost.RunFrames(3);
			Assert.Equal(before + 25, pc.components.gold);
			Assert.True(gold == null);
			AssertClean();
		}
		finally { server.Stop(); }
	}

	// The database rules: a potion group gives a potion with its value; an unknown group
	// id gives nothing (only the gold); a missing database gives no loot at all.
	[Fact]
	public void DatabaseGroupsPotionsUnknownIdsAndAMissingFile()
	{
		Scene();
		var server = new Stubs.GameServer(DataFolder());
		try
		{
			DropSystemScript drops = Database(server);
			Item potion = Loot(drops.getItems(new[] { new DropGroupIdData(2, 100) }, null, eStats.MAGIC)).Single();
			Assert.IsType<Consumable>(potion);
			Assert.Contains(potion.itemID, new[] { 100, 101 });
			Assert.True(potion.value > 0);
			Assert.True(potion.stackable);

			Item[] unknown = Loot(drops.getItems(new[] { new DropGroupIdData(99, 100) }, new[] { new DropGroupIdData(7, 100) }, eStats.STRENGTH));
			Assert.Equal(UssableTypes.GOLD, unknown.Single().getType());

			DropSystemScript.databaseHost = server.ItemsPath("missing.txt");
			DropSystemScript none = new GameObject("DropSystem2").AddComponent<DropSystemScript>();
			for (int i = 0; i < 30; i++) { EngineHost.RunFrame(); System.Threading.Thread.Sleep(10); }
			Assert.Empty(none.getItems(new[] { new DropGroupIdData(3, 100) }, new[] { new DropGroupIdData(7, 100) }, eStats.STRENGTH));
			AssertClean();
		}
		finally { server.Stop(); }
	}

	static Commerce Shop(PlayerController pc)
	{
		GameObject go = Prefab("Shop");
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		go.AddComponent<Animation>().AddClip(new AnimationClip("Interact", 1f), "Interact");
		Commerce shop = go.AddComponent<Commerce>();
		shop.itemStock = new[] { WorldScroll("Mask", ItemEnum.Mask, 30), WorldScroll("Gold", ItemEnum.Gold, 10), WorldScroll("Wings", ItemEnum.Wings, 20), WorldScroll("Ring", ItemEnum.RubberRing, 20) };
		go.SetActive(true);
		EngineHost.RunFrames(2);
		return shop;
	}

	// Talking to the shopkeeper opens the shop; Space buys the selected scroll for its
	// gold; the sold slot stays sold when the level's progress is restored.
	[Fact]
	public void ShopSellsAScrollForGoldAndRemembersTheSoldSlot()
	{
		PlayerController pc = Scene();
		pc.components.gold = 50;
		Commerce shop = Shop(pc);

		Press("Fire1");
		PressKey(KeyCode.Space);
		EngineHost.RunFrames(2);
		Assert.False(UCommerce.Get().closed);
		PressKey(KeyCode.Space);

		Assert.Equal(20, pc.components.gold);
		Assert.Equal(ItemEnum.Mask, ((ItemBase)PlayerInventory.getInventory().items[0]).itemID);
		Assert.Equal(3, shop.itemStock.Length);
		Assert.Equal(new[] { false, true, true, true }, shop.GetAvailables());

		Persistance.Get().GrabProgress();
		UnityEngine.Object.Destroy(shop.gameObject);
		EngineHost.RunFrame();
		Commerce again = Shop(pc);
		Persistance.Get().SetProgress(false);
		Assert.Equal(new[] { "Gold", "Wings", "Ring" }, again.itemStock.Select(g => g.name));
		AssertClean();
	}

	// With too little gold nothing is sold and the shopkeeper says so.
	[Fact]
	public void ShopRefusesWithoutEnoughGold()
	{
		PlayerController pc = Scene();
		pc.components.gold = 29;
		Commerce shop = Shop(pc);
		Press("Fire1");
		PressKey(KeyCode.Space);
		EngineHost.RunFrames(2);
		PressKey(KeyCode.Space);
		EngineHost.RunFrames(2);

		Assert.Equal(29, pc.components.gold);
		Assert.Equal(0, PlayerInventory.getInventory().items.length);
		Assert.Equal(4, shop.itemStock.Length);
		Assert.Equal(shop.insufficientGoldMessage, UPopChoice.Get().textLabel.text);
		AssertClean();
	}

	static Weapon Sword(string title)
	{
		return new Weapon { title = title, meshID = 201, guiImage = new Texture2D(40, 40), effect = new Effect() };
	}

	// Loot picked up fills the empty equipment slot, then the bag; with the bag full the
	// player is told and the item stays where it lies. The sheet shows the sword the player wields,
	// so the weapons go to the bag; without a sword the weapon slot is empty, and a weapon put there
	// is refused by Equip (slot 0 holds the special weapon) and kept in the bag.
	[Fact]
	public void LootFillsTheEmptySlotThenTheBagThenShowsInventoryFull()
	{
		PlayerController pc = Scene();
		PlayerInventory inv = PlayerInventory.getInventory();
		Weapon worn = inv.weapon[0];
		worn.title = "Sword";
		Vector3 at = pc.transform.position + new Vector3(3, 0, 3);
		Weapon[] swords = Enumerable.Range(0, 6).Select(i => Sword("Sword " + i)).ToArray();
		GameObject[] loot = swords.Select(w => ItemEntity(w, at)).ToArray();
		foreach (GameObject go in loot) go.SetActive(true);
		EngineHost.RunFrames(2);

		// The player's pick-up call (the walk-over pick-up in PlayerController takes only gold).
		foreach (GameObject go in loot.Take(5))
		{
			pc.GetComponent<EntityMain>().PickupItem(go);
			EngineHost.RunFrame();
		}

		Assert.Same(worn, UInventory.getInstance().weapon.getContent());
		Assert.Equal(swords.Take(4), inv.bagSlots);
		Assert.True(loot.Take(4).All(go => go == null));
		Assert.True(loot[4] != null);
		Assert.True(((UNoticeInventoryFull)UnityEngine.Object.FindObjectOfType(typeof(UNoticeInventoryFull))).enabled);

		inv.removeItem(worn, RemoveItemFrom.EVERYWHERE);
		inv.removeItem(swords[0], RemoveItemFrom.EVERYWHERE);
		pc.GetComponent<EntityMain>().PickupItem(loot[5]);
		EngineHost.RunFrame();
		Assert.Null(UInventory.getInstance().weapon.getContent());
		Assert.Same(swords[5], inv.bagSlots[0]);
		Assert.True(loot[5] == null);
		AssertClean();
	}

	// Worn armour shows its mesh on the body and adds its modifiers to the stats.
	[Fact]
	public void ArmorPickedUpIsWornWithItsMeshAndStats()
	{
		PlayerController pc = Scene();
		int strength = pc.components.GetFinalStats().attributes.strength;
		Armor armor = new Armor { title = "Armor", meshID = 1, guiImage = new Texture2D(40, 40), modifiers = new[] { new Modifier { modifierType = ModifierType.ATT_STRENGTH, points = 3 } } };
		GameObject loot = ItemEntity(armor, pc.transform.position + new Vector3(3, 0, 3));
		loot.SetActive(true);
		EngineHost.RunFrames(2);

		pc.GetComponent<EntityMain>().PickupItem(loot);
		EngineHost.RunFrames(2);

		Assert.Same(armor, PlayerInventory.getInventory().armor);
		Transform body = pc.GetComponent<AnimationMachine>().animator.Find("Body");
		Assert.True(body.Find("torso1").gameObject.active);
		Assert.False(body.Find("torso0").gameObject.active);
		Assert.Equal(strength + 3, pc.components.GetFinalStats().attributes.strength);
		AssertClean();
	}

	// The artifact gate refuses while artifacts are missing and opens once they are found.
	[Fact]
	public void ArtifactGateOpensOnceEnoughArtifactsAreFound()
	{
		PlayerController pc = Scene();
		GameObject go = Prefab("KeyPer");
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		KeyPerArtifact gate = go.AddComponent<KeyPerArtifact>();
		gate.neededArtifacts = 2;
		PlayerInventory.getInventory().GiveArtifact(1);
		go.SetActive(true);
		EngineHost.RunFrames(2);

		Press("Fire1");
		Assert.True(UPopChoice.Get().enabled);
		Assert.StartsWith("Key-per:", UPopChoice.Get().textLabel.text);
		Assert.True(gate != null);
		PressKey(KeyCode.Space);

		PlayerInventory.getInventory().GiveArtifact(1);
		EngineHost.RunFrames(2);
		Assert.True(gate == null);
		AssertClean();
	}

	// A wish orb hides the heroes, moves them to its place and gives control back.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WishOrbTeleportsTheHeroes(bool randomPlace)
	{
		PlayerController pc = Scene();
		GameObject go = Prefab("WishOrb");
		go.transform.position = pc.transform.position + new Vector3(1, 0, 0);
		GameObject place = new GameObject("Place");
		place.transform.position = new Vector3(30, 0, 40);
		if (randomPlace)
		{
			place.tag = "TELEPORTING";
			go.AddComponent<WishOrbInteractuable>();
		}
		else
			go.AddComponent<WishOrbOnePointInteractuable>().teleportPlace = place.transform;
		go.SetActive(true);
		EngineHost.RunFrames(2);

		Press("Fire1");
		Assert.True(pc.invisible);
		Assert.False(pc.GetComponent<AnimationMachine>().animator.gameObject.activeSelf);
		EngineHost.RunFrames(80);

		Assert.Equal(new Vector3(30, 0, 40), pc.transform.position);
		Assert.Equal(new Vector3(30.3f, 0, 40.3f), pc.directCompanion.transform.position);
		Assert.False(pc.invisible);
		Assert.True(pc.GetComponent<AnimationMachine>().animator.gameObject.activeSelf);
		Assert.True(pc.IsActionEnabled());
		AssertClean();
	}

	// A lever waits closed until it is turned on, then opens through its clip.
	[Fact]
	public void LeverOpensOnlyAfterItIsTurnedOn()
	{
		Scene();
		GameObject go = Entity("Lever");
		NeutralBehaviour lever = go.AddComponent<NeutralBehaviour>();
		GameObject model = Model("LeverModel");
		foreach (string clip in new[] { "close", "opening", "open" })
			model.GetComponent<Animation>().AddClip(new AnimationClip(clip, 0.5f), clip);
		go.GetComponent<CharacterAnimator>().prefab = model;
		EntityMain main = go.GetComponent<EntityMain>();
		main.entityType = EntityTypes.TYPE_NEUTRAL;
		main.entitySubType = EntityTypes.NEUTRAL_SUBTYPE_LEVER;
		go.SetActive(true);
		EngineHost.RunFrames(3);
		Assert.Equal(NeutralBehaviour.NEUTRAL_STATE_CLOSE_OFF, lever.GetState());
		Assert.False(lever.IsMouseCheckable());

		main.TurnOnLaver();
		Assert.True(lever.IsMouseCheckable());
		main.OpenLever();
		Assert.Equal(NeutralBehaviour.NEUTRAL_STATE_OPENING, lever.GetState());
		EngineHost.RunFrames(40);
		Assert.True(lever.LeverIsOpen());
		Assert.False(lever.IsMouseCheckable());
		AssertClean();
	}
}
