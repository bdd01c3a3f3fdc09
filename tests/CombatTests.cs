using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// The combat model.
public class CombatTests : EngineTest
{
	// An effect from the enemies' side aimed at the player, as an enemy's attack sends it.
	static Effect AtPlayer(PlayerController pc, ModifierType type, int points, float range)
	{
		Effect e = new Effect { targetOponent = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = range };
		e.modifiers = new[] { new Modifier { modifierType = type, points = points } };
		e.SetTargetsOnlyFromCharacter(new Enemy());
		e.SetCurrentPos(pc.transform.position + new Vector3(0, 0, 1));
		return e;
	}

	// Fire1 next to an enemy swings the sword; the hit goes through EntityManager.ReceiveEffect.
	// Facing east, the blow heads east.
	[Fact]
	public void Fire1NextToEnemyLowersItsLife()
	{
		PlayerController pc = Scene();
		Input.SetAxis("Horizontal", 1);
		EngineHost.RunFrames(10);
		Input.SetAxis("Horizontal", 0);
		EngineHost.RunFrames(10);
		Assert.Equal(90, pc.GetAngleLooking(), 0);
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(1, 0, 0), 100, still: true);
		Press("Fire1");
		Assert.True(RunUntil(() => enemy.components.GetLife() < 100, 60));
		Assert.Equal(90, enemy.components.GetLife());
		Effect blow = pc.components.inventory.GetCurrentWeapon().effect;
		Assert.True(Vector3.Distance(Vector3.right, blow.GetCurrentDirection()) < 0.01f, blow.GetCurrentDirection().ToString());
		AssertClean();
	}

	// The two axes together move the player diagonally and turn him that way; the view
	// camera follows. The HUD is live from the first frame, as the level holds it, with the quest
	// system, quest lines and weapon icons it reads: the player spawns alive.
	[Fact]
	public void BothAxesMoveThePlayerDiagonallyAndTheCameraFollows()
	{
		PlayerController pc = Scene(gui =>
		{
			new GameObject("QuestSystem").AddComponent<QuestSystem>().mapNames = new[] { "Garden", "Fire", "Dead" };
			ScrollIconFactory.Instance.finnWeapons = new Texture2D[3];
			GUIRefresh hud = gui.transform.Find("HUD").GetComponent<GUIRefresh>();
			hud.questLines = new[] { "Q0", "Q1", "Q2" }.Select(n => Child(hud.gameObject, n).AddComponent<ULabel>()).ToArray();
			hud.enabled = true;
		});
		Assert.Equal(100, pc.components.GetLife());
		GameObject view = GameObject.Find("DumbCamera(Clone)");
		Vector3 from = view.transform.position;
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -1);
		EngineHost.RunFrames(30);
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Vertical", 0);
		Vector3 p = pc.transform.position;
		Assert.True(p.x > 0.5f && Mathf.Abs(p.x + p.z) < 0.05f, p.ToString());
		Assert.Equal(135, pc.GetAngleLooking(), 0);
		Assert.Equal(from.z + p.z, view.transform.position.z, 3);
		Assert.True(view.transform.position.x > from.x + 0.2f);
		AssertClean();
	}

	// A quick double tap on one direction rolls that way; the walking speed comes back after:
	// walking back east for 90 frames (1.8 s at 3 a second) he slides past Jake, who stands beside
	// his start, and is not held there.
	[Fact]
	public void DoubleTapRolls()
	{
		PlayerController pc = Scene();
		Input.SetAxis("Horizontal", -1); EngineHost.RunFrame();
		Input.SetAxis("Horizontal", 0); EngineHost.RunFrame();
		Input.SetAxis("Horizontal", -1); EngineHost.RunFrame();
		Input.SetAxis("Horizontal", 0);
		Assert.True(pc.IsRolling());
		Assert.Equal("Roll", pc.GetComponent<EntityMain>().GetCurrentAnim());
		Assert.True(RunUntil(() => !pc.IsRolling(), 60));
		Assert.True(pc.transform.position.x < -1.5f, pc.transform.position.ToString());
		Assert.Equal(3, pc.components.GetOriginMoveSpeed());
		float from = pc.transform.position.x;
		Input.SetAxis("Horizontal", 1);
		EngineHost.RunFrames(90);
		Input.SetAxis("Horizontal", 0);
		Assert.InRange(pc.transform.position.x - from, 5f, 5.4f);
		AssertClean();
	}

	// Z starts the fist bump; when it ends Jake leads and Finn follows.
	[Fact]
	public void FistBumpSwapsTheHeroes()
	{
		PlayerController pc = Scene();
		Assert.True(pc.IsFinn());
		PressKey(KeyCode.Z);
		Assert.True(RunUntil(() => pc.IsJake(), 200));
		AssertClean();
	}

	// Jake holds his shield with LeftShift; a blow from the front then hurts a quarter.
	[Fact]
	public void JakesShieldCutsAFrontBlowToAQuarter()
	{
		PlayerController pc = Scene();
		PressKey(KeyCode.Z);
		Assert.True(RunUntil(() => pc.IsJake() && pc.IsActionEnabled() && GetState(pc) == PlayerController.PLAYER_STATE_IDLE, 300));
		Input.SetKey(KeyCode.LeftShift, true);
		EngineHost.RunFrames(2);
		Assert.True(pc.IsShielding());
		Effect blow = AtPlayer(pc, ModifierType.DAMAGE_BASE, 20, 2);
		blow.SetOwner(pc.gameObject);
		blow.SetCurrentAngle(pc.GetAngleLooking() - 180);
		EntityManager.getManager().ReceiveEffect(blow);
		Input.SetKey(KeyCode.LeftShift, false);
		Assert.Equal(95, pc.components.GetLife());
		AssertClean();
	}

	// With the wings scroll on, Fire1 flaps: the player rises toward 0.8 higher.
	[Fact]
	public void WingFlapLiftsThePlayer()
	{
		PlayerController pc = Scene();
		GameObject wings = Prefab("Wings");
		Animation flap = wings.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle", "Fly_Glide", "Fly" })
			flap.AddClip(new AnimationClip(clip, 1f), clip);
		flap.clip = flap.GetClip("Idle");
		WingsScroll scroll = Child(pc.gameObject, "Spells/Scrolls").AddComponent<WingsScroll>();
		scroll.finnWings = scroll.jakeWings = EngineHost.MakePrefab(wings);
		scroll.activeTime = 10;
		Assert.True(new ItemBase { itemID = ItemEnum.Wings, isConsumable = true }.use());
		EngineHost.RunFrames(20);
		float y = pc.transform.position.y;
		Press("Fire1");
		EngineHost.RunFrames(10);
		Assert.True(pc.transform.position.y > y + 0.3f);
		AssertClean();
	}

	// Experience past two thresholds raises two levels, the life maximum and the
	// weapon on offer; Billy hands it over.
	[Fact]
	public void ExperienceRaisesLevelsAndBillyUpgradesTheWeapon()
	{
		PlayerController pc = Scene();
		pc.hpPerLevelIncrement = 25;
		pc.components.SetLife(40);
		pc.GetComponent<EntityMain>().AddExperience(320);
		EngineHost.RunFrames(2);
		Assert.Equal(3, pc.components.level);
		Assert.Equal(150, pc.components.GetMaxHealth());
		Assert.True(pc.components.HealthIsFull());
		Assert.True(pc.CanUpgradeWeapons());
		EngineHost.RunFrames(60);

		Npc<BillyNPC>(pc);
		Press("Fire1");
		Assert.Equal(SwordNames.GOLDEN_SWORD_NEW, pc.GetActiveWeapon());
		Assert.False(pc.CanUpgradeWeapons());
		AssertClean();
	}

	// Out of life the player dies; accepting the pop-up respawns him with full life.
	[Fact]
	public void PlayerOutOfLifeDiesAndRespawnsFromThePopUp()
	{
		PlayerController pc = Scene();
		Generator level = new GameObject("Generator").AddComponent<Generator>();
		EngineHost.RunFrame();
		pc.transform.position = Vector3.zero;
		pc.components.SetLife(0);
		EngineHost.RunFrame();
		Assert.True(pc.AmIDead());
		Assert.True(RunUntil(() => UPopChoice.Get().popUpActive, 100));
		Assert.Equal(pc.deathMessage, UPopChoice.Get().textLabel.text);
		PressKey(KeyCode.Space);
		Assert.True(pc.IsInvulnerable());
		Assert.True(pc.components.HealthIsFull());
		Assert.Equal(level.getFirstRoom().center(), pc.transform.position);
		AssertClean();
	}

	// With no floor under him the player drops into the fall, sinking (falling back a
	// level at its end is the level travel).
	[Fact]
	public void PlayerBeyondTheFloorEdgeFalls()
	{
		PlayerController pc = Scene();
		pc.transform.position = new Vector3(30, 0, 0);
		Assert.True(RunUntil(() => GetState(pc) == PlayerController.PLAYER_STATE_FALL, 100));
		Assert.Equal("Fall_Loop", pc.GetComponent<EntityMain>().GetCurrentAnim());
		float y = pc.transform.position.y;
		EngineHost.RunFrames(50);
		Assert.Equal(y - pc.fallingVelocity, pc.transform.position.y, 2);
		AssertClean();
	}

	// Standing in lava burns life each frame while the player stays in it.
	[Fact]
	public void LavaBurnsThePlayer()
	{
		PlayerController pc = Scene();
		GameObject lava = new GameObject("Lava");
		lava.tag = "LAVA";
		BoxCollider box = lava.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 2, 4);
		lava.transform.position = new Vector3(-3, 0, 0);
		pc.finnOnFireSound = SoundLibrary.v_Finn_Dying;
		Input.SetAxis("Horizontal", -1);
		EngineHost.RunFrames(60);
		Input.SetAxis("Horizontal", 0);
		EngineHost.RunFrames(50);
		Assert.InRange(pc.components.GetLife(), 90, 99.5f);
		AssertClean();
	}

	// The cheat sequence switches cheats on; G then gives gold and K a level.
	[Fact]
	public void CheatSequenceThenKeysGiveGoldAndALevel()
	{
		PlayerController pc = Scene();
		try
		{
			foreach (KeyCode k in new[] { KeyCode.I, KeyCode.D, KeyCode.D, KeyCode.Q, KeyCode.D })
				PressKey(k);
			Assert.True(Persistance.CHEATS_ENABLED);
			int gold = pc.components.gold;
			PressKey(KeyCode.G);
			Assert.Equal(gold + 1000, pc.components.gold);
			PressKey(KeyCode.K);
			EngineHost.RunFrame();
			Assert.Equal(2, pc.components.level);
			AssertClean();
		}
		finally { Persistance.CHEATS_ENABLED = false; }
	}

	// An enemy wakes when the player comes near, chases him and hits him; back in its
	// attack after a rest it hits him again.
	[Theory]
	[InlineData(typeof(EnemyBehaviour))]
	[InlineData(typeof(GiantOgreEnemyBehaviour))]
	public void EnemyWakesChasesAndHitsThePlayer(Type kind)
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 5), 30, kind: kind);
		enemy.farIdleChances = 0;
		enemy.farWanderChancesIfNotIdle = enemy.closeWanderChancesIfNotIdle = 0;
		// Near the player it swings once, rests, and attacks again.
		enemy.attackRepeatTimesMin = enemy.attackRepeatTimesMax = 1;
		enemy.closeIdleChances = 100;
		// The ogre's swing sets the stun chance of the blow's second modifier.
		Effect blow = enemy.components.inventory.weapon.effect;
		blow.modifiers = new[] { blow.modifiers[0], new Modifier { modifierType = ModifierType.SHOCK_STUN, chances = 0 } };
		Assert.True(RunUntil(() => pc.components.GetLife() < 100, 600));
		Assert.True(enemy.transform.position.z < 2.5f);
		// Whenever it is in its attack, it plays its swing.
		EntityMain body = enemy.GetComponent<EntityMain>();
		float life = pc.components.GetLife();
		RunUntil(() => pc.components.GetLife() < life || enemy.GetState() == EnemyBehaviour.ENEMY_STATE_ATTACKING && body.GetCurrentAnim() != "attack", 600);
		Assert.True(pc.components.GetLife() < life);
		AssertClean();
	}

	// An enemy that repeats its attack three times hits the player with each swing.
	[Theory]
	[InlineData(typeof(EnemyBehaviour))]
	[InlineData(typeof(GiantOgreEnemyBehaviour))]
	public void EnemyRepeatingItsAttackHitsWithEachSwing(Type kind)
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 5), 30, kind: kind);
		enemy.farIdleChances = 0;
		enemy.farWanderChancesIfNotIdle = enemy.closeWanderChancesIfNotIdle = 0;
		enemy.attackRepeatTimesMin = enemy.attackRepeatTimesMax = 3;
		enemy.closeIdleChances = 100;
		Effect blow = enemy.components.inventory.weapon.effect;
		blow.modifiers = new[] { blow.modifiers[0], new Modifier { modifierType = ModifierType.SHOCK_STUN, chances = 0 } };
		int hits = 0;
		float life = pc.components.GetLife();
		RunUntil(() =>
		{
			if (pc.components.GetLife() < life) { hits++; life = pc.components.GetLife(); }
			return hits == 3 || hits > 0 && enemy.GetState() != EnemyBehaviour.ENEMY_STATE_ATTACKING;
		}, 900);
		Assert.Equal(3, hits);
		AssertClean();
	}

	// A player who steps out of reach during a swing, beyond the enemy's wake-up radius
	// but within its chase radius, is chased again once the swing ends.
	[Fact]
	public void EnemyChasesAPlayerWhoStepsAwayDuringItsSwing()
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 5), 30);
		enemy.farIdleChances = 0;
		enemy.farWanderChancesIfNotIdle = enemy.closeWanderChancesIfNotIdle = 0;
		Assert.True(RunUntil(() => pc.components.GetLife() < 100, 600));
		pc.transform.position = enemy.transform.position + new Vector3(0, 0, -8);
		Assert.True(RunUntil(() => Vector3.Distance(enemy.transform.position, pc.transform.position) < 2.5f, 600));
		AssertClean();
	}

	// A killed enemy gives experience (its life maximum), drops its treasure and is
	// remembered as killed.
	[Fact]
	public void KilledEnemyGivesExperienceDropsTreasureAndIsRemembered()
	{
		PlayerController pc = Scene();
		Vector3 at = pc.transform.position + new Vector3(0, 0, 1);
		EnemyBehaviour enemy = Enemy(at, 30);
		enemy.GetComponent<EntityMain>().treasureOnDeath = new[] { new TreasureDrop { ammountMin = 2, ammountMax = 2 } };
		Effect hit = Damage(40, 2);
		hit.SetTargetsOnlyFromCharacter(pc.components);
		hit.SetOwner(pc.gameObject);
		hit.SetCurrentPos(pc.transform.position);
		EntityManager.getManager().ReceiveEffect(hit);
		Assert.True(enemy.components.IsDead());
		Assert.True(RunUntil(() => !enemy.gameObject.activeSelf, 200));
		Assert.Equal(30, pc.components.GetExperience());
		Assert.Equal(2, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Coins(Clone)"));
		Assert.True(Persistance.Get().ReportEntity(at));
		AssertClean();
	}

	// An enemy whose death animation ends before its drop time still gives experience
	// and drops its treasure before it is removed.
	[Fact]
	public void EnemyWithAShortDeathAnimationStillGivesExperienceAndTreasure()
	{
		PlayerController pc = Scene();
		Vector3 at = pc.transform.position + new Vector3(0, 0, 1);
		EnemyBehaviour enemy = Enemy(at, 30);
		enemy.dropDeathEffectTime = 3;
		enemy.GetComponent<EntityMain>().treasureOnDeath = new[] { new TreasureDrop { ammountMin = 2, ammountMax = 2 } };
		enemy.DoDamage(40);
		Assert.True(RunUntil(() => !enemy.gameObject.activeSelf, 300));
		Assert.Equal(30, pc.components.GetExperience());
		Assert.Equal(2, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Coins(Clone)"));
		AssertClean();
	}

	// The bear trap bites once and holds the player; it does not bite again at once.
	[Fact]
	public void BearTrapBitesOnceAndHoldsThePlayer()
	{
		PlayerController pc = Scene();
		GameObject go = Prefab("BearTrap");
		Animation anim = go.AddComponent<Animation>();
		anim.AddClip(new AnimationClip("idle", 1f), "idle");
		anim.AddClip(new AnimationClip("Attack", 1f), "Attack");
		anim.clip = anim.GetClip("idle");
		go.AddComponent<BearTrap>();
		go.transform.position = pc.transform.position;
		go.SetActive(true);
		EngineHost.RunFrames(2);
		Assert.Equal(85, pc.components.GetLife());
		Assert.Equal(PlayerController.PLAYER_STATE_TRAP, GetState(pc));
		EngineHost.RunFrames(100);
		Assert.Equal(85, pc.components.GetLife());
		AssertClean();
	}

	// A projectile shot by an enemy flies to the player; its impact hurts him (Finn takes half).
	[Fact]
	public void ProjectileFliesToThePlayerAndHurtsHim()
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 4), 100, still: true);
		Effect shot = Damage(25, 1);
		shot.style = EffectStyle.COLLIDER;
		shot.collidedSpeed = 8;
		shot.collidedDuration = 2;
		shot.SetTargetsOnlyFromCharacter(enemy.components);
		shot.SetOwner(enemy.gameObject);
		shot.SetCurrentDirection(new Vector3(0, 0, -1));
		enemy.GetComponent<EntityMain>().SendEffect(shot, null, false);
		EngineHost.RunFrame();
		Assert.Equal(100, pc.components.GetLife());
		Assert.True(RunUntil(() => pc.components.GetLife() < 100, 60));
		Assert.Equal(87.5f, pc.components.GetLife());
		AssertClean();
	}

	// A localised effect dropped on the player strikes once its time comes, then goes.
	[Fact]
	public void LocalisedEffectStrikesAfterItsDelay()
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 4), 100, still: true);
		GameObject blast = Prefab("Blast");
		blast.AddComponent<LocalicedEffect>().timeToApplyEffect = 0.3f;
		GameObject effects = new GameObject("LocalicedEffects");
		effects.AddComponent<LocalicedEffectManager>().localicedEffectsPrefabs = Enumerable.Repeat(EngineHost.MakePrefab(blast), 16).ToArray();
		EntityManager.getManager().GetComponent<EntityManager>().localicedEffectsManager = effects;
		Effect fire = AtPlayer(pc, ModifierType.DAMAGE_BASE, 20, 1.5f);
		fire.style = EffectStyle.LOCALICED;
		fire.localicedDuration = 0.5f;
		fire.SetOwner(enemy.gameObject);
		fire.SetCurrentPos(pc.transform.position);
		enemy.GetComponent<EntityMain>().SendEffect(fire, null, false);
		LocalicedEffect made = effects.GetComponentsInChildren<LocalicedEffect>().Single();
		EngineHost.RunFrames(10);
		Assert.Equal(100, pc.components.GetLife());
		EngineHost.RunFrames(6);
		Assert.Equal(90, pc.components.GetLife());
		EngineHost.RunFrames(20);
		Assert.True(made == null);
		Assert.Equal(90, pc.components.GetLife());
		AssertClean();
	}

	// The rule of temporary stats: a timed resistance shows its aura while it lasts,
	// then both go.
	[Fact]
	public void TimedResistanceShowsItsAuraAndExpires()
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 1), 100);
		Effect buff = new Effect { targetSelf = true, entsQuant = Effect.ENTS_QUANTITY_ALL, areaRange = 3 };
		buff.modifiers = new[] { new Modifier { modifierType = ModifierType.DEFENSE_FIRE, points = 20, duration = 0.5f, auraType = (AuraType)1 } };
		buff.SetTargetsOnlyFromCharacter(enemy.components);
		buff.SetCurrentPos(enemy.transform.position);
		EntityManager.getManager().ReceiveEffect(buff);
		Assert.Equal(20, enemy.components.GetFinalStats().resistances.fire);
		Assert.Single(enemy.GetComponentsInChildren<Transform>(true), t => t.name == "Aura1(Clone)");
		EngineHost.RunFrames(30);
		Assert.Equal(0, enemy.components.GetFinalStats().resistances.fire);
		EngineHost.RunFrame();
		Assert.DoesNotContain(enemy.GetComponentsInChildren<Transform>(true), t => t.name == "Aura1(Clone)");
		AssertClean();
	}

	// A critical hit shakes the player's camera, which then settles.
	[Fact]
	public void CriticalHitShakesTheCamera()
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 1), 100);
		Transform cam = pc.transform.Find("Camera");
		Vector3 rest = cam.localPosition;
		Effect hit = Damage(10, 2);
		hit.SetTargetsOnlyFromCharacter(pc.components);
		hit.SetOwner(pc.gameObject);
		hit.SetCriticalChances(100);
		hit.SetCurrentPos(pc.transform.position);
		EntityManager.getManager().ReceiveEffect(hit);
		EngineHost.RunFrames(2);
		Assert.NotEqual(rest, cam.localPosition);
		EngineHost.RunFrames(30);
		Assert.Equal(rest, cam.localPosition);
		AssertClean();
	}

	// Rule: elemental damage is rolled from half to all of its points, less the rolled resistance,
	// never below zero.
	[Theory]
	[InlineData(0, 20, 40)]
	[InlineData(100, 0, 0)]
	public void ResistanceLowersElementalDamage(int resistance, int least, int most)
	{
		PlayerController pc = Scene();
		EnemyBehaviour enemy = Enemy(pc.transform.position + new Vector3(0, 0, 1), 100);
		enemy.components.originStats.resistances.fire = resistance;
		Effect fire = Damage(0, 2);
		fire.modifiers[0].modifierType = ModifierType.DAMAGE_FIRE;
		fire.modifiers[0].points = 40;
		fire.SetTargetsOnlyFromCharacter(pc.components);
		fire.SetOwner(pc.gameObject);
		fire.SetCurrentPos(pc.transform.position);
		EntityManager.getManager().ReceiveEffect(fire);
		Assert.InRange(100 - enemy.components.GetLife(), least, most);
		AssertClean();
	}

	// Rule: healing never lifts life past its maximum.
	[Fact]
	public void HealingStopsAtTheLifeMaximum()
	{
		PlayerController pc = Scene();
		pc.components.SetLife(80);
		EntityManager.getManager().ReceiveEffect(AtPlayer(pc, ModifierType.HEALTH_INCREASE, 50, 2));
		Assert.Equal(100, pc.components.GetLife());
		AssertClean();
	}

	// Error paths: an effect for no entities, or one that falls short, changes nothing.
	[Theory]
	[InlineData(Effect.ENTS_QUANTITY_NONE, 2f)]
	[InlineData(Effect.ENTS_QUANTITY_ALL, 0.2f)]
	public void EffectThatReachesNobodyChangesNothing(int quantity, float range)
	{
		PlayerController pc = Scene();
		Effect hit = AtPlayer(pc, ModifierType.DAMAGE_BASE, 30, range);
		hit.entsQuant = quantity;
		hit.SetCurrentPos(pc.transform.position + new Vector3(0, 0, 1));
		EntityManager.getManager().ReceiveEffect(hit);
		Assert.Equal(100, pc.components.GetLife());
		AssertClean();
	}

	// Error path: an invulnerable player takes no harm, but healing still reaches him.
	[Fact]
	public void InvulnerablePlayerIsHealedButNotHurt()
	{
		PlayerController pc = Scene();
		pc.components.SetLife(50);
		pc.godMode = true;
		EntityManager.getManager().ReceiveEffect(AtPlayer(pc, ModifierType.DAMAGE_BASE, 30, 2));
		Assert.Equal(50, pc.components.GetLife());
		EntityManager.getManager().ReceiveEffect(AtPlayer(pc, ModifierType.HEALTH_INCREASE, 20, 2));
		Assert.Equal(70, pc.components.GetLife());
		AssertClean();
	}
}
