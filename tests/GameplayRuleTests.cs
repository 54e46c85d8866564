// The rules the gameplay rests on: the chain, recruit weighting, soldier upgrades, level-end branches.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rule tests built on the same Gameplay steps as the gameplay tests. Each one starts with
/// Gameplay.Level, and a test may call it again partway through to play a second case in a new
/// session.
/// </summary>
public class GameplayRuleTests
{
	[Fact]
	public void Chain_AFollowerLeavesTheLeaderHandsOverAndTheLastDeathEndsTheGame()
	{
		Gameplay.Level();
		UnitScript leader = Gameplay.Leader, a = Gameplay.Recruit(9), b = Gameplay.Recruit(0);   // a: a Patriot, not released
		// All three get 1000 health, so only the Hit calls below can kill them, not stray enemy
		// fire.
		foreach (UnitScript u in new[] { leader, a, b }) Gameplay.Tough(u);
		// One second of stick to the right lets the chain form in recruit order, with b behind a
		// and a behind the leader.
		Host.Stick(1, 0);
		Host.Run(1);
		Host.StickOff();
		Assert.True(b.node.Previous == a && a.node.Previous == leader);
		Gameplay.Hit(a);   // a follower: the one behind closes up to the one before
		Assert.Empty(Gameplay.OH.SuiList);
		Host.Run(1);
		Assert.Equal(new[] { leader, b }, Host.Squad());
		Assert.True(b.node.Previous == leader && leader.node.Next == b);
		Gameplay.Hit(leader);   // the leader: the next leads, takes the stick and the camera
		Host.Run(1);
		Assert.Equal(new[] { b }, Host.Squad());
		Assert.True(b.isLeader && b.node.Previous == null && !GC.isGameOver);
		// Control moves with the lead: the PlayerControlScript on _root now drives b's GameObject.
		Assert.Same(b.gameObject, Host.Find("_root").GetComponent<PlayerControlScript>().playerObject);
		float x = b.transform.position.x;
		Host.Stick(1, 0);
		Host.Run(1);
		Host.StickOff();
		// The extra half second without the stick lets the walk stop, so the 200 to 300 units
		// measure one second of stick. The movement test expects the same range for the first
		// leader.
		Host.Run(0.5f);
		Assert.InRange(b.transform.position.x - x, 200, 300);
		Gameplay.Near(Gameplay.At("Main Camera"), b.transform.position.x, b.transform.position.y, 5);
		Gameplay.Hit(b);   // the last: game over on the fail screen
		Host.Run(1.5f);
		Assert.True(GC.isGameOver);
		Assert.Equal("FAILED", Gameplay.Text("Heading"));
		Assert.Contains("Retry", Host.Pressable());
	}

	[Fact]
	public void MinesAndFlame_AnEnemyOnAMineIsCountedAndTheBossKilledByAMineOrTheFlameCompletesTheLevel()
	{
		// The Engineer is unlocked before the level loads, so Recruit(5) can pick it.
		Gameplay.Level(setup: () => PreferenceManager.setUnitUnlocked(GC.Player.ENGINEER));
		Gameplay.Tough(Gameplay.Leader);
		UnitScript engineer = Gameplay.Recruit(5);
		Gameplay.Tough(engineer);
		// With both ranges at 0 neither gun can hit anything, so any kill has to come from a mine.
		Gameplay.Leader.unitCannon.range = engineer.unitCannon.range = 0;
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("Mine").Count > 0 && Host.Tagged("enemy").Count > 0, 10));
		EnemyUnitScript enemy = Host.Tagged("enemy")[0].GetComponent<EnemyUnitScript>();
		// Both counters are read just before the enemy is moved, so a rise of exactly one in each
		// is this mine's kill.
		int kills = GC.Enemy_Killed_Count, killed = GC.ENEMIES_KILLED + GC.VEHICLES_KILLED;
		enemy.transform.position = Host.Tagged("Mine")[0].transform.position;   // it walks onto the mine
		Host.Run(0.1f);
		Assert.Equal((kills + 1, killed + 1), (GC.Enemy_Killed_Count, GC.ENEMIES_KILLED + GC.VEHICLES_KILLED));
		Assert.False(enemy.collider.enabled);
		BossOneScript boss = Gameplay.OH.enemySpawner.bossOne;
		boss.activateBoss();
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("Mine").Count > 0, 10));
		// The boss is put on a mine the same way. The level has to complete within 3 seconds with
		// no gun in range.
		boss.transform.position = Host.Tagged("Mine")[0].transform.position;
		Assert.True(Gameplay.RunUntil(() => GC.LevelComplete, 3));

		// The second case starts from a fresh launch: only the leader, whose range is 0, and a
		// flame thrower.
		Gameplay.Level();
		Gameplay.Tough(Gameplay.Leader);
		Gameplay.Leader.unitCannon.range = 0;
		UnitScript flame = Gameplay.Recruit(7);
		Gameplay.Tough(flame);
		boss = Gameplay.OH.enemySpawner.bossOne;
		boss.activateBoss();
		// A value of 7 tells the boss's coins apart from the usual 10. The six coins of 7 counted
		// below are one payout; more would mean the flame's repeated hits paid the kill again.
		boss.coinsOnKill = 7;
		boss.transform.position = flame.transform.position + new Vector3(100, 0, 0);
		Assert.True(Gameplay.RunUntil(() => GC.LevelComplete, 5));
		Assert.Equal(6, Host.Tagged("coin").Count(c => c.GetComponent<CoinScript>().CoinsValue == 7));   // paid once
	}

	static GC.Player[] Spawn(int count)
	{
		// Each call goes through the spawner's own weighted pick, so the returned types show which
		// types the weighting can produce.
		return Enumerable.Range(0, count).Select(i => Gameplay.OH.unitSpawner.SpawnUnit().GetComponent<UnitBase>().type).ToArray();
	}

	[Fact]
	public void RecruitWeighting_OnlyUnlockedTypesComeAndAnUnlockedOneJoinsThem()
	{
		// Listed in enum order, because the sorted distinct types are compared to it element by
		// element; for the same reason MG must sort after SHOTGUN when it is appended below.
		var free = new[] { GC.Player.SNIPER, GC.Player.RIFLE, GC.Player.SHOTGUN };
		Gameplay.Level();
		GC.Player[] got = Spawn(40);
		Assert.Equal(free, got.Distinct().OrderBy(t => t));
		PreferenceManager.setUnitUnlocked(GC.Player.MG);
		Host.Press("Pause");
		Host.Press("Retry");   // the next level's spawner reads the unlocks
		Host.Run(1.5f);
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		got = Spawn(40);
		Assert.Equal(free.Append(GC.Player.MG), got.Distinct().OrderBy(t => t));
	}

	[Fact]
	public void UpgradeSteps_ARecruitGetsItsSavedLevelsTimesTheSteps()
	{
		int[] ids = { 0, 1, 4, 7, 8 };   // Sniper, Rifle, RPG, FlameThrower, MG
		Gameplay.Level(setup: () =>
		{
			Prefabs.Ensure();
			foreach (int id in ids)
			{
				UnitBase p = Prefabs.Soldiers[id];
				// Each soldier gets level 10 on its first upgrade attribute, 20 on its second and
				// 30 on its third.
				PreferenceManager.setUnitLevel(p.type, p.type1, 10);
				PreferenceManager.setUnitLevel(p.type, p.type2, 20);
				PreferenceManager.setUnitLevel(p.type, p.type3, 30);
				PreferenceManager.setUnitUnlocked(p.type);
			}
		});
		Gameplay.Tough(Gameplay.Leader);
		foreach (int id in ids)
		{
			var p = (UnitScript)Prefabs.Soldiers[id];
			UnitScript u = Gameplay.Recruit(id);
			Cannon c = p.unitCannon, uc = u.unitCannon;
			float[] want = { p.health, c.damage, c.range, c.rateOfFire, c.bulletSpeed };
			GC.PlayerUpgrade[] attrs = { p.type1, p.type2, p.type3 };
			for (int i = 0; i < 3; i++)
			{
				// The level matches what was saved: 10, 20 or 30. For example, a type1 of HEALTH
				// at level 10 adds STEP_HEALTH × 10 to the prefab's health.
				int level = 10 * (i + 1);
				switch (attrs[i])
				{
					case GC.PlayerUpgrade.HEALTH: want[0] += GC.PlayerUpgradeConst.STEP_HEALTH * level; break;
					case GC.PlayerUpgrade.ATTACK: want[1] += GC.PlayerUpgradeConst.STEP_ATTACK * level; break;
					case GC.PlayerUpgrade.RANGE: want[2] += GC.PlayerUpgradeConst.STEP_RANGE * level; break;
					case GC.PlayerUpgrade.RATE_OF_FIRE: want[3] += GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * level; break;
					case GC.PlayerUpgrade.PRECISION: want[4] += 1f * level; break;   // RPG: bullet speed, its own step
				}
			}
			float[] got = { u.health, uc.damage, uc.range, uc.rateOfFire, uc.bulletSpeed };
			// The values are compared within 1e-3 because they are float sums of steps.
			for (int i = 0; i < want.Length; i++) Assert.True(Mathf.Abs(want[i] - got[i]) < 1e-3f, p.name + " value " + i + ": " + got[i] + ", not " + want[i]);
			// A recruit starts at full health, at its upgraded maximum.
			Assert.Equal(u.health, u.currentHealth);
		}
	}

	[Fact]
	public void LevelEnd_CampaignWinGoesUpALevelLossStaysAndSurvivalKeepsItsOwnBest()
	{
		Gameplay.Level(setup: () => PreferenceManager.setBestScore(100));
		HUDScript hud = GC.getHUD();
		GC.Enemy_Killed_Count = 5;
		hud.onLevelComplete();   // won, 50 < best 100
		Host.Run(1.5f);
		// A win raises the saved level from 1 to 2, and a score of 50 leaves the best at 100.
		Assert.Equal((2, 100), (PreferenceManager.getGameLevel(), PreferenceManager.getBestScore()));
		Assert.Equal("100", Gameplay.Text("BestScore"));
		Host.Press("Next");
		Host.Run(0.1f);
		Host.Press("Play");
		Host.Run(0.5f);
		GC.Enemy_Killed_Count = 20;
		GC.getHUD().onLevelFail();   // lost, 200 > best
		Host.Run(1.5f);
		// A loss keeps the level at 2, but 20 kills × 10 = 200 beats the best of 100 and replaces
		// it.
		Assert.Equal((2, 200), (PreferenceManager.getGameLevel(), PreferenceManager.getBestScore()));
		Assert.Equal("FAILED LEVEL 2", Gameplay.Text("Heading") + " " + Gameplay.Text("Heading2"));
		Assert.Equal("pressed Back", Host.Press("Back"));
		Host.Run(0.1f);
		Host.Press("Play");
		Host.Run(1.5f);
		Host.Press("Survival");
		Host.Run(0.5f);
		Assert.True(GC.isSurvivalMod);
		GC.Enemy_Killed_Count = 3;
		GC.getHUD().onLevelFail();   // survival: 30 > survival best 0
		Host.Run(1.5f);
		// The survival score is saved only as the survival best. The campaign level and best keep
		// their 2 and 200.
		Assert.Equal((2, 200, 30), (PreferenceManager.getGameLevel(), PreferenceManager.getBestScore(), PreferenceManager.getSurvivalBestScore()));
		Assert.Equal("Score 30", Gameplay.Text("Heading") + " " + Gameplay.Text("Heading2"));
	}

	[Fact]
	public void Boss2_LeavingItsFightCompletesNothingKillingItCompletesTheLevel()
	{
		Gameplay.Level(setup: () => PreferenceManager.setGameLevel(2));
		Gameplay.OH.enemySpawner.bossTwo.activateBoss();
		Host.Run(1);
		Host.Press("Pause");
		Host.Run(0.1f);
		Assert.Equal("pressed Menu", Host.Press("Menu"));
		Host.Run(0.5f);
		// Leaving through Pause and Menu during the boss fight goes back to StartScene without
		// completing anything: the level stays 2.
		Assert.Equal(("StartScene", 2), (EngineHost.CurrentScene, PreferenceManager.getGameLevel()));
		Host.Press("Play");
		Host.Run(1.5f);
		Host.Press("Start");
		Host.Run(0.1f);
		Boss2Script boss = Gameplay.OH.enemySpawner.bossTwo;
		boss.activateBoss();
		// A pooled bullet placed on the boss, with 1000 damage, counted as a player bullet and
		// shot with no speed, kills it where it stands.
		PlayerBullet b = ObjectPool.Spawn(Prefabs.Bullet, boss.transform.position);
		b.DAMAGE = 1000;
		b.isPlayerBullet = true;
		b.setAngleAndShoot(0, 0);
		Assert.True(Gameplay.RunUntil(() => GC.LevelComplete, 5));
		Host.Run(1.5f);
		// Killing boss two moves the saved level from 2 to 3.
		Assert.Equal(3, PreferenceManager.getGameLevel());
	}
}
