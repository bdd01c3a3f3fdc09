using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// The late-bound names, each reached on the path that uses it: quest script events, the ending
// shield, the acid projectile, the boss music and the form scrolls.
public class ScriptEventTests : EngineTest
{
	// The started level with its quest system running one script, as onScriptEvent finds it.
	static QuestSystem Quests()
	{
		QuestSystem qs = new GameObject("QuestSystem").AddComponent<QuestSystem>();
		EngineHost.RunFrame();
		qs.scripts.Add(new QuestScript(QuestScript.SCRIPTS.Length, 0));
		return qs;
	}

	// With the player's control taken (event 39), he is sent to a spot
	// (given, or where a tagged entity stands), walks there and turns to face it.
	[Theory]
	[InlineData(27)]
	[InlineData(28)]
	public void ScriptWalksThePlayerToASpotAndTurnsHimToIt(int evt)
	{
		PlayerController pc = Scene();
		QuestSystem qs = Quests();
		GameObject mark = new GameObject("Mark");
		mark.AddComponent<EntityMain>().entityTag = 7;
		mark.transform.position = new Vector3(-3, 0, 0);
		EngineHost.RunFrame();
		int[] args = evt == 27 ? new[] { 27, QuestSystem.EID_PLAYER, -30, 0, 0 } : new[] { 28, QuestSystem.EID_PLAYER, 7 };
		qs.onScriptEvent(new[] { 39 }, 0);
		qs.onScriptEvent(args, 0);
		Assert.True(RunUntil(() => (pc.transform.position - new Vector3(-3, pc.transform.position.y, 0)).magnitude < 0.1f, 200), pc.transform.position.ToString());
		Assert.Equal(270, pc.GetAngleLooking(), 0);
		AssertClean();
	}

	// The item database served by the game server, read by the drop system at start.
	static void Database(Stubs.GameServer server)
	{
		server.Start();
		DropSystemScript.databaseHost = server.ItemsPath("items.txt");
		GameObject item = Entity("Loot", "Default");
		item.AddComponent<ItemBehaviour>();
		item.AddComponent<EntityRenderArea>();
		item.AddComponent<EntityCollisionAreaCheck>();
		item.GetComponent<EntityMain>().entityType = EntityTypes.TYPE_ITEM;
		GameObject go = Prefab("DropSystem");
		DropSystemScript drops = go.AddComponent<DropSystemScript>();
		drops.itemPrefab = EngineHost.MakePrefab(item);
		drops.dropMeshes = Enumerable.Range(0, 22).Select(i => EngineHost.MakePrefab(Prefab("Mesh" + i))).ToArray();
		drops.goldMesh = EngineHost.MakePrefab(Prefab("GoldMesh"));
		drops.guiImages = Enumerable.Range(0, 13).Select(i => new Texture2D(8, 8)).ToArray();
		go.SetActive(true);
		for (int i = 0; i < 200 && drops.getItems(null, new[] { new DropGroupIdData(1, 100) }, eStats.STRENGTH).Length == 0; i++)
		{
			EngineHost.RunFrame();
			System.Threading.Thread.Sleep(10);
		}
	}

	static string DataFolder([System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		return Path.Combine(Path.GetDirectoryName(here), "..", "game", "data");
	}

	// A quest gives a tagged barrel (33) or the entity it spawned last
	// (34) a gold group; broken by the player, the barrel drops that much gold.
	[Theory]
	[InlineData(33)]
	[InlineData(34)]
	public void QuestGoldGroupGivesTheBarrelItsGold(int evt)
	{
		PlayerController pc = Scene();
		var server = new Stubs.GameServer(DataFolder());
		try
		{
			Database(server);
			QuestSystem qs = Quests();
			GameObject barrel = Entity("Barrel", "Default");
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
			main.entityTag = 9;
			barrel.transform.position = pc.transform.position + new Vector3(0, 0, 0.5f);
			barrel.SetActive(true);
			EngineHost.RunFrames(3);
			if (evt == 34) ((QuestScript)qs.scripts[0]).lastSpawnEntity = barrel;
			qs.onScriptEvent(evt == 33 ? new[] { 33, 9, 2 } : new[] { 34, 2 }, 0);
			Press("Fire1");
			EngineHost.RunFrames(120);

			Assert.Equal(ContainerBehaviour.CONTAINER_OPEN, box.state);
			Item loot = UnityEngine.Object.FindObjectsOfType(typeof(ItemBehaviour)).Cast<ItemBehaviour>().Single().item;
			Assert.Equal(UssableTypes.GOLD, loot.getType());
			Assert.Equal(2, loot.quantity);
			AssertClean();
		}
		finally { server.Stop(); }
	}

	// With the player's control taken, the ending raises his
	// shield and holds it, then lowers it and gives back his damage reduction.
	[Fact]
	public void EndingRaisesThePlayersShieldThenLowersIt()
	{
		PlayerController pc = Scene();
		QuestSystem qs = Quests();
		pc.damageReduction = 0.1f;
		qs.onScriptEvent(new[] { 39 }, 0);
		qs.onScriptEvent(new[] { 88 }, 0);
		EngineHost.RunFrames(30);
		Assert.True(pc.IsShielding());
		Assert.True(HandEquipper.Get().IsShieldActive());
		qs.onScriptEvent(new[] { 89 }, 0);
		EngineHost.RunFrame();
		Assert.False(pc.IsShielding());
		Assert.False(HandEquipper.Get().IsShieldActive());
		Assert.Equal(0.1f, pc.damageReduction);
		AssertClean();
	}

	// An enemy whose shot carries acid damage fires the acid projectile, which hurts the player.
	[Fact]
	public void AcidShotFliesAsTheAcidProjectile()
	{
		PlayerController pc = Scene();
		EntityManager.getManager().GetComponent<EntityManager>().collidingObjectsManager.GetComponent<CollidingObjectsManager>().collidingObjectsTypes[(int)CollidingType.ACID_02] = Shot("AcidShot");
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 4), 100);
		enemy.components.originStats.move.speed = 0;
		enemy.GetComponent<EntityAttackAreaCheck>().radius = 5;
		enemy.farIdleChances = enemy.closeIdleChances = 0;
		Effect shot = enemy.components.inventory.weapon.effect;
		shot.style = EffectStyle.COLLIDER;
		shot.collidedType = CollidingType.SHOOT_BASIC;
		shot.collidedSpeed = 8;
		shot.collidedDuration = 2;
		shot.areaRange = 1;
		shot.modifiers[0].modifierType = ModifierType.DAMAGE_ACID;
		shot.modifiers[0].points = 20;
		Assert.True(RunUntil(() => GameObject.Find("AcidShot(Clone)") != null, 600));
		Assert.Equal(CollidingType.ACID_02, shot.collidedType);
		Assert.True(RunUntil(() => pc.components.GetLife() < 100, 60));
		AssertClean();
	}

	static byte[] Wav(float seconds, int rate = 8000)
	{
		int data = (int)(seconds * rate) * 2;
		var m = new MemoryStream();
		var w = new BinaryWriter(m);
		w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
		w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
		return m.ToArray();
	}

	// A boss comes into play when the player enters its trigger area; its intro music starts.
	[Fact]
	public void BossComingIntoPlayStartsTheBossMusic()
	{
		PlayerController pc = Scene();
		string dir = Directory.CreateTempSubdirectory("assets").FullName;
		Directory.CreateDirectory(Path.Combine(dir, "music"));
		File.WriteAllBytes(Path.Combine(dir, "music/boss_intro.wav"), Wav(0.3f));
		File.WriteAllBytes(Path.Combine(dir, "music/boss_loop.wav"), Wav(0.5f));
		var server = new Stubs.GameServer(null, dir);
		server.Start();
		try
		{
			GameObject host = Prefab("GameController");
			host.AddComponent<GameController>().webAssetManager = new WebAssetsManager { hostUrl = server.AssetsPath };
			host.SetActive(true);
			AudioManager am = AudioManager.Get();
			am.musicList = Enumerable.Range(0, (int)MusicLibrary.Boss1_Loop + 1).Select(i => new WebAudio()).ToArray();
			am.musicList[(int)MusicLibrary.Boss1_Intro].url = "music/boss_intro.wav";
			am.musicList[(int)MusicLibrary.Boss1_Loop].url = "music/boss_loop.wav";
			am.PrepareMusic(MusicLibrary.Boss1_Intro);
			am.PrepareMusic(MusicLibrary.Boss1_Loop);
			for (int i = 0; i < 300 && WebAssetsManager.Get().GetAssetsDownLoadProgress() < 1f; i++) { EngineHost.RunFrame(); System.Threading.Thread.Sleep(10); }

			EnemyBehaviour boss = Enemy(pc.transform.position + new Vector3(0, 0, 9), 100);
			boss.isBoss = true;
			EngineHost.RunFrames(5);
			Assert.Equal(MusicLibrary.None, am.GetCurrentMusicPlaying());
			// the player steps into the boss's trigger area (radius 6)
			pc.transform.position = new Vector3(0, 0, 5);
			Assert.True(RunUntil(() => am.GetCurrentMusicPlaying() == MusicLibrary.Boss1_Intro, 10));
			Assert.True(am.musicSource.isPlaying);
			AssertClean();
		}
		finally { server.Stop(); }
	}

	// The Jake's Armor, Lady Rainicorn and Stills scrolls put the player in another body
	// whose animations play; when the scroll runs out his own body and animations come back.
	[Theory]
	[InlineData(ItemEnum.JakesArmor)]
	[InlineData(ItemEnum.LadyRainicorn)]
	[InlineData(ItemEnum.Stills)]
	public void FormScrollSwapsTheBodyAndItsAnimationsPlay(ItemEnum id)
	{
		PlayerController pc = Scene();
		// The form's model, whose idle and run loop as a character's do.
		GameObject form = Prefab("FormModel");
		Animation moves = form.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "run" })
			moves.AddClip(new AnimationClip(clip, 0.5f, WrapMode.Loop), clip);
		moves.AddClip(new AnimationClip("Spawn", 0.5f), "Spawn");
		moves.clip = moves.GetClip("idle");
		EngineHost.MakePrefab(form);
		GameObject holder = Child(pc.gameObject, "Spells/Scrolls");
		ScrollBase scroll;
		if (id == ItemEnum.JakesArmor) { var s = holder.AddComponent<JakesArmorScroll>(); s.animator = form.transform; scroll = s; }
		else if (id == ItemEnum.LadyRainicorn) { var s = holder.AddComponent<LadyRainicornScroll>(); s.animator = form.transform; scroll = s; }
		else { var s = holder.AddComponent<StillsScroll>(); s.animator = form.transform; scroll = s; }
		scroll.activeTime = 3;
		AnimationMachine body = pc.GetComponent<AnimationMachine>();
		Animation own = body.GetAnimations();

		Assert.True(new ItemBase { itemID = id, isConsumable = true }.use());
		EngineHost.RunFrames(40);
		Input.SetAxis("Horizontal", -1);
		EngineHost.RunFrames(10);
		Assert.Equal("FormModel(Clone)", body.animator.name);
		Assert.Same(body.animator.GetComponent<Animation>(), body.GetAnimations());
		Assert.True(body.GetAnimations().IsPlaying(pc.GetComponent<EntityMain>().GetCurrentAnim()));
		Assert.False(own.gameObject.activeInHierarchy);
		Input.SetAxis("Horizontal", 0);

		EngineHost.RunFrames(120);
		Assert.Null(pc.activeScroll);
		Assert.Same(own, body.GetAnimations());
		Assert.True(own.gameObject.activeInHierarchy);
		Assert.NotNull(own.GetClip(pc.GetComponent<EntityMain>().GetCurrentAnim()));
		AssertClean();
	}
}
