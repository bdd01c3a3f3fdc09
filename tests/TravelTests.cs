using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// Level travel, the quest giver's reward, water and trash, and the player's shot, with the player
// fully started, in the level GameScene builds with its level loader.
public class TravelTests : EngineTest
{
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

	// With the artifacts in hand, Fire1 at an open portal closes it round the player and
	// takes him to the next level: the loader builds that level of the world's scene, and the
	// player, shown again once the fade ends, starts in its first room.
	[Fact]
	public void OpenPortalWithTheArtifactsTakesThePlayerToTheNextLevel()
	{
		PlayerController pc = Scene(Travel);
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
		PlayerController pc = Scene(Travel);
		Portal(pc.transform.position + new Vector3(1, 0, 0), 1);
		WorldArtifact.artifactsOnThisLevel = 2;
		pc.components.inventory.GiveArtifact(1);
		Press("Fire1");
		Assert.Equal("Key-per:\nThere's still an artifact on this level. Do you still want to leave?", UPopChoice.Get().textLabel.text);
		PressKey(KeyCode.X);
		EngineHost.RunFrames(149);
		Assert.False(UPopChoice.Get().IsActive());
		Assert.True(pc.IsActionEnabled());
		Assert.True(pc.GetComponent<EntityMain>().AnimatorIsOn());
		Assert.Equal(1, QuestSystem.mapID);
		AssertClean();
	}

	// At the end of a fall off the edge the player goes back a level, where he drops from
	// the sky onto the spot kept for it; on the first level he drops onto that level again.
	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void FallingOffTheEdgeTakesThePlayerBackALevel(int level)
	{
		PlayerController pc = Scene(Travel);
		QuestSystem.mapID = level;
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

	// Once the snail is found the quest giver's quest is complete and pays out at once:
	// experience, the treasure at the player's feet and the title on the HUD.
	[Fact]
	public void QuestGiverRewardsTheFinishedQuest()
	{
		PlayerController pc = Scene(Travel);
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
		PressKey(KeyCode.Space);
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

	// A ninja star thrown by the player flies ahead of him and hurts the enemy it meets.
	[Fact]
	public void PlayersNinjaStarHitsAnEnemyAhead()
	{
		PlayerController pc = Scene(Travel);
		Vector3 ahead = NinjaStars(pc);
		EnemyBehaviour enemy = Enemy(pc.transform.position + ahead * 4, 100, still: true);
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
		PlayerController pc = Scene(Travel);
		Vector3 ahead = NinjaStars(pc);
		EnemyBehaviour enemy = Enemy(pc.transform.position + ahead * 5, 100, still: true);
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

	// In trash the player's body sinks slowly, and he jumps out at its edge; in water he
	// jumps in, his body goes under the surface with bubbles, and he drowns slowly.
	[Fact]
	public void TrashSinksThePlayerSlowlyAndWaterDrownsHim()
	{
		PlayerController pc = Scene(Travel);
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
