// The gameplay in MainScene, played through the host as a player would.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The steps the gameplay and rule tests share: reaching a level, recruiting a soldier, hitting a
/// unit, and running time until a condition holds.
/// </summary>
static class Gameplay
{
	// From the launch to a campaign level, the tutorials done; setup runs on the fresh prefs.
	public static void Level(Action setup = null)
	{
		Host.Start(null, 1);
		// Both tutorial flags are set on the new save, so the Play and Start presses below are
		// expected to lead straight into MainScene.
		PreferenceManager.setTutorialShown();
		PreferenceManager.setStoreTutorialShown();
		setup?.Invoke();
		Host.Run(1);
		Host.Press("Play");
		Host.Run(1.5f);
		// The press's answer is checked here, so a run that never reaches its Start button fails
		// at this point and not in a later step.
		Assert.Equal("pressed Start", Host.Press("Start"));
		Host.Run(0.1f);
		Assert.Equal("MainScene", EngineHost.CurrentScene);
	}

	/// <summary>
	/// The first unit in Host.Squad. After the leader dies, the chain test expects this to be the
	/// unit that took over.
	/// </summary>
	public static UnitScript Leader => Host.Squad()[0];
	public static ObjectHandler OH => GC.getObjectHandler();
	public static string Text(string name) => Host.Find(name).GetComponent<TextMesh>().text;
	public static Vector3 At(string name) => Host.Find(name).transform.position;

	public static bool RunUntil(Func<bool> done, float max)
	{
		// Time moves in 0.1-second steps, and done is checked before each step. WalkTo relies on
		// this, because its condition also steers the stick.
		for (float t = 0; t < max && !done(); t += 0.1f) Host.Run(0.1f);
		// done is asked once more after the loop, so a condition met during the last step still
		// counts.
		return done();
	}

	// The stick held towards the target until the leader gets there.
	public static bool WalkTo(GameObject target, float max = 8)
	{
		bool there = RunUntil(() =>
		{
			// The direction is worked out again on every check from where the target is now, so a
			// target that moves is still followed.
			Vector3 d = target.transform.position - Leader.transform.position;
			if (d.magnitude < 15) return true;
			Host.Stick(d.x, d.y);
			return false;
		}, max);
		// The stick is released whether or not the leader arrived, so the next steps start with no
		// input.
		Host.StickOff();
		return there;
	}

	// A soldier of Prefabs.Soldiers[id] joins the chain: the weighting made to pick it, then SpawnUnitFollowing.
	public static UnitScript Recruit(int id)
	{
		var before = Host.Squad();
		// prefabProbs is the spawner's own array and is changed in place. A weight of 1 at id and
		// 0 everywhere else forces the pick (id 1 gives 0, 1, 0, ...). The clone is copied back
		// right after, so later spawns use the normal weights.
		int[] probs = OH.unitSpawner.prefabProbs, kept = (int[])probs.Clone();
		for (int i = 0; i < probs.Length; i++) probs[i] = i == id ? 1 : 0;
		OH.unitSpawner.SpawnUnitFollowing();
		kept.CopyTo(probs, 0);
		Host.Run(0.2f);
		// The new soldier is the one unit that was not in the squad before. Single fails the test
		// if the spawn added no unit or more than one.
		return Host.Squad().Except(before).Single();
	}

	// An enemy shot lands on the unit (as an enemy bullet's trigger would).
	public static void Hit(UnitScript u, float damage = 1000)
	{
		PlayerBullet b = ObjectPool.Spawn(Prefabs.Bullet, u.transform.position);
		// A pooled player bullet is reused as an enemy shot. The default damage of 1000 equals the
		// health Tough gives, and the chain test expects that to kill.
		b.isPlayerBullet = false;
		b.DAMAGE = damage;
		b.setAngleAndShoot(0, 0);   // still
		Host.Run(0.1f);
	}

	public static void Near(Vector3 p, float x, float y, float within = 1)
	{
		// x and y are each checked against the same tolerance; z is ignored.
		Assert.True(Mathf.Abs(p.x - x) <= within && Mathf.Abs(p.y - y) <= within, "at " + p + ", not " + x + ", " + y);
	}

	/// <summary>
	/// Both the maximum and the current health are set, so the unit starts full. The waves test
	/// uses 200 so that damage shows as current health below 200.
	/// </summary>
	public static void Tough(UnitScript u, float health = 1000) { u.health = u.currentHealth = health; }
}

public class GameplayTests
{
	[Fact]
	public void SquadMovement_StickMovesLeaderInBoundsWithFollowerAndCamera()
	{
		Gameplay.Level(setup: () => Screen.width = 1440);   // a 15:8 screen: 1.125 × the 5:3 art
		// (15/8) / (5/3) = 45/40 = 1.125.
		Assert.Equal(1.125f, Host.Find("Background").transform.localScale.x, 3);
		UnitScript leader = Gameplay.Leader, rifle = Gameplay.Recruit(1);
		Gameplay.Tough(leader); Gameplay.Tough(rifle);
		Host.Stick(1, 0);
		Host.Run(1);
		// One second of full stick to the right moves the leader 200 to 300 units. The leader's
		// positive x scale means it faces right.
		Assert.InRange(leader.transform.position.x, 200, 300);
		Assert.True(leader.transform.localScale.x > 0);
		// The rifle trails the leader by 20 to 120 units.
		Assert.InRange(leader.transform.position.x - rifle.transform.position.x, 20, 120);
		// The camera may lag the leader by up to 40 units but must not get ahead of it.
		Assert.InRange(Gameplay.At("Main Camera").x, leader.transform.position.x - 40, leader.transform.position.x + 1);
		Host.Stick(-1, 0);
		Host.Run(0.2f);
		Assert.True(leader.transform.localScale.x < 0);
		Host.Stick(1, 1);
		// Twelve seconds of stick up and to the right is enough to reach the map's corner. Near's
		// default tolerance of 1 then checks that the position is clamped there.
		Host.Run(12);
		Gameplay.Near(leader.transform.position, 1580, 780);   // the map's edge
		Gameplay.Near(Gameplay.At("Main Camera"), 1350, 720);       // the camera's bounds, 1200 × 1.125 wide
		Host.StickOff();
		Host.Run(1);
		// A second after the stick is released, the follower has closed to within 60 units of the
		// leader.
		Assert.True(Vector3.Distance(leader.transform.position, rifle.transform.position) < 60);
	}

	[Fact]
	public void EnemyWaves_LevelsEnemiesChaseFireAndDieUnderTheSquadsFire()
	{
		Gameplay.Level(setup: () => PreferenceManager.setGameLevel(3));
		UnitScript leader = Gameplay.Leader;
		Gameplay.Tough(leader, 200);
		EnemySpawnerScript spawner = Gameplay.OH.enemySpawner;
		Host.Run(14);
		Assert.Equal(8, spawner.totalEnemyInLevel);   // 4 + 2 a level after the first
		// The counter reaching the total of 8 means the whole wave has spawned, and the spawn bar
		// then has its full width of 36.
		Assert.Equal(8, spawner.counter);
		Assert.Equal(36, Host.Find("SpawnBar").transform.localScale.x, 1);
		Assert.True(GC.VEHICLES_KILLED >= 1 && GC.Enemy_Killed_Count >= 4, "kills " + GC.Enemy_Killed_Count);
		Assert.True(leader.currentHealth < 200 && leader.greenBar.transform.localScale.x < 1);
		// The number of live enemies is given up to a second to settle at spawned minus killed.
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("enemy").Count == spawner.counter - GC.Enemy_Killed_Count, 1));
		Assert.Contains(Host.Tagged("enemy"), e => Vector3.Distance(e.transform.position, leader.transform.position) < 300);
		// The kill bar grows by 36 / Unit_Spawn_Counter for each kill and starts again after every
		// Unit_Spawn_Counter kills. For example, with a counter of 10 and 13 kills it is 3.6 × 3 =
		// 10.8.
		Assert.Equal(36f / GC.Unit_Spawn_Counter * (GC.Enemy_Killed_Count % GC.Unit_Spawn_Counter), Host.Find("KillBar").transform.localScale.x, 1);
	}

	[Fact]
	public void Recruiting_TheTenthKillSpawnsAStrayThatJoinsTheChain()
	{
		Gameplay.Level();
		UnitScript leader = Gameplay.Leader;
		Gameplay.Tough(leader);
		// One kill short of the count, so the next kill should spawn the stray. The check below
		// expects the stray to appear at exactly Unit_Spawn_Counter kills.
		GC.Enemy_Killed_Count = GC.Unit_Spawn_Counter - 1;
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("stray").Count == 1, 10));
		Assert.Equal(GC.Unit_Spawn_Counter, GC.Enemy_Killed_Count);
		GameObject stray = Host.Tagged("stray")[0];
		Assert.Equal(1, Mathf.Abs(stray.GetComponent<UnitScript>().gunSprite.transform.localScale.y));   // its gun is drawn
		Assert.Contains(stray.GetComponent<UnitBase>().type, new[] { GC.Player.SNIPER, GC.Player.RIFLE, GC.Player.SHOTGUN });
		// Exactly one indicator clone is present while the stray waits.
		Assert.Single(Host.Tagged("Untagged"), go => go.name == "Indicator(Clone)");
		Assert.True(Gameplay.WalkTo(stray));
		Host.Run(0.5f);
		UnitScript recruit = stray.GetComponent<UnitScript>();
		Assert.Equal(new[] { leader, recruit }, Host.Squad());
		Assert.True(recruit.isFollowing && recruit.unitCannon.isTriggerOn && recruit.node.Previous == leader && leader.node.Next == recruit);
		// The indicator is hidden once the stray has joined the chain.
		Assert.False(Host.Find("Indicator(Clone)").activeInHierarchy);
		UnitScript flame = Gameplay.Recruit(7);   // a flame thrower standing still, the only gun left, burns an enemy that comes to it
		Gameplay.Tough(flame);
		leader.unitCannon.range = recruit.unitCannon.range = 0;
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("enemy").Count > 0, 10));
		EnemyUnitScript enemy = Host.Tagged("enemy")[0].GetComponent<EnemyUnitScript>();
		// A value of 7 tells this enemy's coins apart from the usual 10.
		enemy.coinsOnKill = 7;
		Assert.True(Gameplay.RunUntil(() => !enemy.gameObject.activeInHierarchy, 15));
		Assert.Equal(3, Host.Tagged("coin").Count(c => c.GetComponent<CoinScript>().CoinsValue == 7));   // paid once
	}

	[Fact]
	public void Coins_AKillDropsCoinsThatAreKeptWhenTouchedAndExpireOtherwise()
	{
		Gameplay.Level();
		Gameplay.Tough(Gameplay.Leader);
		// The first kill drops three coins.
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("coin").Count == 3, 10));
		GameObject[] drop = Host.Tagged("coin").ToArray();
		Assert.All(drop, c => Assert.Equal(10, c.GetComponent<CoinScript>().CoinsValue));
		Host.Run(0.6f);   // they pop
		Assert.True(Gameplay.WalkTo(drop[0]));
		Host.Run(0.2f);
		// The bound allows for more coins than the one walked to being picked up on the way. The
		// HUD shows the saved total with a dollar sign.
		Assert.True(PreferenceManager.getCoins() >= 4010 && GC.CoinsCollected >= 1);
		Assert.Equal("$" + PreferenceManager.getCoins(), Gameplay.Text("CoinsCount"));
		// Ten more seconds let the coins that were not touched expire.
		Host.Run(10);
		Assert.All(drop, c => Assert.False(c.activeInHierarchy));
	}

	[Fact]
	public void Airstrike_SpendsOneStrikesEveryEnemyAndCoolsDown()
	{
		Gameplay.Level();
		Gameplay.Tough(Gameplay.Leader);
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("enemy").Count >= 2, 10));
		// Kills and enemies are both counted just before the strike, so kills + enemies or more
		// means every enemy on screen died to it.
		int kills = GC.Enemy_Killed_Count, enemies = Host.Tagged("enemy").Count;
		Assert.Equal("pressed Airstrike", Host.Press("Airstrike"));
		Host.Run(0.8f);
		Assert.Empty(Host.Tagged("enemy"));
		Assert.True(GC.Enemy_Killed_Count >= kills + enemies);
		Assert.Equal(4, PreferenceManager.getAirstrikeCount());
		Assert.Equal("4", Gameplay.Text("AirstrikeCount"));
		// The strike starts a cooldown that disables the button. The next check expects it to be
		// pressable again after ten seconds.
		Assert.Equal("Airstrike can't be pressed: disabled", Host.Press("Airstrike"));
		Host.Run(10);
		Assert.Contains("Airstrike", Host.Pressable());
		// This leaves no strikes, so the press below removes no enemies and the count stays at 0.
		PreferenceManager.addAirstrike(-4);
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("enemy").Count >= 1, 10));
		Host.Press("Airstrike");
		Host.Run(0.5f);
		Assert.NotEmpty(Host.Tagged("enemy"));
		Assert.Equal(0, PreferenceManager.getAirstrikeCount());
	}

	[Fact]
	public void Medic_AMedikitOrAStrayMedicHealsTheChain()
	{
		Gameplay.Level(setup: () => PreferenceManager.setUnitUnlocked(GC.Player.MEDICS));
		UnitScript leader = Gameplay.Leader, rifle = Gameplay.Recruit(1);
		Gameplay.Tough(leader);
		// The leader's maximum is 1000 after Tough, so above 990 means it was healed almost fully.
		// The rifle must be back at its own maximum.
		leader.currentHealth = rifle.currentHealth = 10;
		Assert.Equal("pressed Medic", Host.Press("Medic"));
		Host.Run(1.5f);
		Assert.True(leader.currentHealth > 990 && rifle.currentHealth == rifle.health);
		Assert.Equal(5, PreferenceManager.getMedicSupport());
		Assert.Equal("5", Gameplay.Text("MedicsCount"));
		// Four more uses bring the count from 5 down to 1, so the press below uses the last one
		// and the Medic button is gone.
		for (int i = 0; i < 4; i++) PreferenceManager.subMedicSupport();
		Host.Press("Medic");
		Assert.Equal(0, PreferenceManager.getMedicSupport());
		Assert.DoesNotContain("Medic", Host.Pressable());
		Host.Run(1.5f);
		leader.currentHealth = rifle.currentHealth = 10;
		Gameplay.OH.unitSpawner.SpawnUnit(3);   // a stray Medic runs to the leader
		Host.Run(4);
		Assert.True(leader.currentHealth > 990 && rifle.currentHealth == rifle.health);
	}

	[Fact]
	public void Suicider_ARecruitedPatriotIsReleasedAndBlowsUpAnEnemy()
	{
		Gameplay.Level(setup: () => PreferenceManager.setUnitUnlocked(GC.Player.SUICIDERS));
		Gameplay.Tough(Gameplay.Leader);
		// The Suicider button is offered only while a Patriot is in the chain.
		Assert.DoesNotContain("Suicider", Host.Pressable());
		var patriot = (SuiciderUnitScript)Gameplay.Recruit(9);
		Assert.Contains("Suicider", Host.Pressable());
		Assert.True(Gameplay.RunUntil(() => Host.Tagged("enemy").Count >= 1, 10));
		Assert.Equal("pressed Suicider", Host.Press("Suicider"));
		Assert.DoesNotContain("Suicider", Host.Pressable());
		Assert.True(Gameplay.RunUntil(() => patriot.exploded, 5));
		Assert.True(patriot.exp.activeSelf);
		Host.Run(1.2f);
		// After the blast only the leader is left: the released Patriot is out of the squad.
		Assert.Equal(new[] { Gameplay.Leader }, Host.Squad());
	}

	[Fact]
	public void LosingUnits_TheLastUnitShotDeadEndsTheGameOnTheFailScreen()
	{
		Gameplay.Level();
		// The leader keeps 1 health and gets no Tough, so enemy fire is expected to end the game
		// within 15 seconds.
		Gameplay.Leader.currentHealth = 1;
		Assert.True(Gameplay.RunUntil(() => GC.isGameOver, 15));
		Host.Run(1.5f);
		Assert.Empty(Host.Squad());
		Assert.Equal("FAILED", Gameplay.Text("Heading"));
		Assert.Contains("Retry", Host.Pressable());
		// The fail screen offers Retry but not Next, and the stick's Controller is hidden.
		Assert.DoesNotContain("Next", Host.Pressable());
		Assert.False(Host.Find("Controller").activeSelf);
	}

	[Fact]
	public void BossAndLevelComplete_KillingTheBossShowsTheScoresAndGoesUpALevel()
	{
		Gameplay.Level();
		Gameplay.Tough(Gameplay.Leader);
		BossOneScript boss = Gameplay.OH.enemySpawner.bossOne;
		Assert.True(Gameplay.RunUntil(() => boss.gameObject.activeSelf, 25));
		// The airstrike helps kill the boss within the 15 seconds allowed.
		Assert.Equal("pressed Airstrike", Host.Press("Airstrike"));
		Assert.True(Gameplay.RunUntil(() => GC.LevelComplete, 15));
		Host.Run(4);   // the screen and its adrenaline bar tween in
		Assert.Equal(2, PreferenceManager.getGameLevel());
		Assert.Equal("COMPLETED LEVEL 1", Gameplay.Text("Heading") + " " + Gameplay.Text("Heading2"));
		// The score is kills × 10. With the 5 kills checked below, Score and BestScore both read
		// 50 on a new save, and level 1 kills no vehicles.
		string score = (GC.Enemy_Killed_Count * 10).ToString();
		Assert.Equal(new[] { score, score, GC.ENEMIES_KILLED.ToString(), "0", GC.CoinsCollected.ToString() },
			new[] { "Score", "BestScore", "SoldiersKilled", "VehiclesKilled", "CoinsEarned" }.Select(Gameplay.Text));
		Assert.Equal(5, GC.Enemy_Killed_Count);
		// The adrenaline bar's value is AdrenalineValue × 10.5, written with at most two decimals;
		// for example, 2 shows as 21.
		Assert.Contains("AdrenalineBar " + (AdrenalineManager.AdrenalineValue * 10.5f).ToString("0.##"), Host.Show());
		Assert.Equal("pressed Next", Host.Press("Next"));
		Host.Run(0.5f);
		Assert.Equal("StoreScene", EngineHost.CurrentScene);
		Host.Press("Play");
		Host.Run(0.5f);
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		// Level 2 spawns 4 + 2 = 6 enemies.
		Assert.Equal(6, Gameplay.OH.enemySpawner.totalEnemyInLevel);
	}

	[Fact]
	public void Pause_StopsTimeShowsHintsAndResumesRetriesOrQuits()
	{
		Gameplay.Level();
		Host.Run(3);
		Assert.Equal("pressed Pause", Host.Press("Pause"));
		Vector3[] before = Host.Tagged("enemy").Select(e => e.transform.position).ToArray();
		Host.Run(1);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Host.Find("Controller").activeSelf);
		// The enemies have not moved during a second of paused time.
		Assert.Equal(before, Host.Tagged("enemy").Select(e => e.transform.position));
		string[] hints = Enumerable.Range(1, 3).Select(i => Host.Find("Hint" + i).transform.FindChild("Text").GetComponent<TextMesh>().text).ToArray();
		// Each of the three hints must be longer than ten characters, and all three must differ.
		Assert.Equal(3, hints.Where(h => h.Length > 10).Distinct().Count());
		Assert.Equal(0, EngineHost.ErrorCount);
		// While paused, only Menu, Resume and Retry can be pressed.
		Assert.Equal(new[] { "Menu", "Resume", "Retry" }, Host.Pressable().OrderBy(n => n));
		Host.Press("Resume");
		Host.Run(0.5f);
		Assert.True(Time.timeScale == 1 && Host.Find("Controller").activeSelf);
		Assert.NotEqual(before, Host.Tagged("enemy").Select(e => e.transform.position));
		Assert.Contains("Pause", Host.Pressable());
		// Escape opens the pause screen, as the check after the second Escape below shows, so
		// Retry can then be pressed.
		Host.Key(KeyCode.Escape);
		Host.Run(0.1f);
		Host.Press("Retry");
		Host.Run(0.1f);
		// Retry goes through WaitScene, which gives way to MainScene within 1.2 seconds.
		Assert.Equal("WaitScene", EngineHost.CurrentScene);
		Host.Run(1.2f);
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Host.Key(KeyCode.Escape);
		Host.Run(0.1f);
		Assert.Equal(0, Time.timeScale);
		Host.Press("Menu");
		Host.Run(0.1f);
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		// Leaving for the menu resets the time scale from 0 back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void OldLevelScreens_MenuRetryAndNextLeaveTheLevel()
	{
		Gameplay.Level();
		// Each row switches a level screen on, presses one of its buttons and checks the scene it
		// leads to. It then takes that scene's route back into MainScene, so the next row starts
		// from a level again.
		foreach (var (screen, button, scene) in new[] {
			("LevelFailScreen", "FailRetry", "WaitScene"), ("LevelCompleteScreen", "CompleteNext", "StoreScene"),
			("LevelCompleteScreen", "CompleteRetry", "WaitScene"), ("LevelFailScreen", "FailMenu", "StartScene"),
			("LevelCompleteScreen", "CompleteMenu", "StartScene") })
		{
			Host.Find(screen).SetActive(true);
			Assert.Equal("pressed " + button, Host.Press(button));
			Host.Run(0.1f);
			Assert.Equal(scene, EngineHost.CurrentScene);
			if (scene == "WaitScene") Host.Run(1.2f);
			if (scene == "StoreScene") Host.Press("Play");
			if (scene == "StartScene") { Host.Press("Play"); Host.Run(1.5f); Host.Press("Start"); }
			Host.Run(0.2f);
			Assert.Equal("MainScene", EngineHost.CurrentScene);
		}
	}
}
