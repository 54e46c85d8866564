// Launch, menu, store, tutorials, leaderboards, adrenaline, gifts and ads, played through the host.
using System;
using System.IO;
using System.Linq;
using drarifen.gameControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Test helpers shared by both test classes. Each one drives the game only through Host presses,
/// runs and stick input, then reads back scene objects and their texts.
/// </summary>
static class Flow
{
	// A started game at the menu; the two tutorials marked done unless asked otherwise.
	public static void Menu(bool tutorialsDone = true, string prefs = null, string server = null, string fbId = "10001", string fbName = "Local Player")
	{
		// prefs and server are passed through as given, null included. fbId and fbName set the
		// player whose first name later shows in leaderboard rows, such as "Local" for the
		// default.
		Host.Start(prefs, 1, fbId, fbName, server);
		if (tutorialsDone) { PreferenceManager.setTutorialShown(); PreferenceManager.setStoreTutorialShown(); }
		Host.Run(0.5f);
		// Half a second of running must be enough to get from the splash to the menu, so a slower
		// launch fails here and not inside the calling test.
		Assert.Equal("StartScene", EngineHost.CurrentScene);
	}

	// Presses each control in turn, letting the game react (camera moves take 1 s).
	public static void Go(params string[] names)
	{
		// Host.Press answers with a sentence: "pressed X" on success, or a reason such as "X can't
		// be pressed: not shown". Asserting it makes an ignored press fail at once. The 1.2 s run
		// covers the 1 s camera move with time to spare.
		foreach (string n in names) { Assert.Equal("pressed " + n, Host.Press(n)); Host.Run(1.2f); }
	}

	/// <summary>
	/// Host.Find can return null, as Win checks. A missing object therefore ends in a
	/// NullReferenceException here, not in an empty string.
	/// </summary>
	public static string Text(string name) { return Host.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// activeInHierarchy is false when the object or any of its parents is inactive, so a panel
	/// hidden through its parent counts as not shown.
	/// </summary>
	public static bool Shown(string name) { return Host.Find(name).activeInHierarchy; }

	/// <summary>
	/// Polls ok every 0.1 s of game time for about max seconds, then asks once more, so a condition
	/// met during the last step still counts. With max 0 the loop is skipped and ok is checked
	/// once. Any side effect in ok, as in Hurry, runs on that extra call too.
	/// </summary>
	public static bool Until(Func<bool> ok, float max)
	{
		for (float t = 0; t < max && !ok(); t += 0.1f) Host.Run(0.1f);
		return ok();
	}

	/// <summary>
	/// Read anew on every use from the first squad member, so it follows whoever leads at that
	/// moment.
	/// </summary>
	public static UnitScript Leader { get { return Host.Squad()[0]; } }

	// Hurries the world: every enemy on the field is brought next to the squad until done (kills reach n).
	public static bool Hurry(Func<bool> done, float max = 60)
	{
		// Each 0.1 s poll moves every enemy to 90 units right of the leader. Enemies that spawn
		// later are pulled in on the next poll.
		return Until(() =>
		{
			foreach (GameObject e in Host.Tagged("enemy"))
				e.transform.position = Leader.transform.position + new Vector3(90, 0, 0);
			return done();
		}, max);
	}

	/// <summary>
	/// Enemy_Killed_Count is the game's total, not the kills since this call, so after Kill(1) a
	/// Kill(4) waits for three more.
	/// </summary>
	public static bool Kill(int n) { return Hurry(() => GC.Enemy_Killed_Count >= n); }

	// Walks the leader with the stick to the first active object of that tag until it is gone (picked up).
	public static bool Walk(string tag, float max = 20)
	{
		bool ok = Until(() =>
		{
			// Only the first object the tag search returns is steered toward. When none is left,
			// the walk counts as done.
			GameObject g = Host.Tagged(tag).FirstOrDefault();
			if (g == null) return true;
			Vector3 d = g.transform.position - Leader.transform.position;
			// The raw offset goes to the stick unscaled, with z ignored. It is recomputed every
			// 0.1 s as the leader moves.
			Host.Stick(d.x, d.y);
			return false;
		}, max);
		// The stick is released whether the walk succeeded or timed out, so later steps don't keep
		// moving the squad.
		Host.StickOff();
		return ok;
	}

	// The squad weakened until an enemy's fire ends the game; true once the level-end screen is up (its buttons grown in).
	public static bool Lose()
	{
		// Every squad member is set to 0.5, not only the leader. The wait is Ended's default of up
		// to 60 s.
		foreach (UnitScript u in Host.Squad()) u.currentHealth = 0.5f;
		return Ended();
	}

	// The leader made tough until the campaign level is won and its end screen is up.
	public static bool Win()
	{
		// Both the maximum and the current value are raised, so the leader starts at a full 1000.
		Leader.health = Leader.currentHealth = 1000;
		// Hurry has already waited up to 120 s for the screen, so Ended(0) just checks it once
		// more and adds its 1.5 s run.
		return Hurry(() => Host.Find("LevelEnd(Clone)") != null, 120) && Ended(0);
	}

	public static bool Ended(float max = 60)
	{
		bool ok = Until(() => Host.Find("LevelEnd(Clone)") != null, max);
		// The 1.5 s run happens even after a timeout; the result only says whether the screen
		// appeared.
		Host.Run(1.5f);
		return ok;
	}

	// A text of the level-end screen and a row of its leaderboard (name, score).
	public static string End(string name) { return Host.Find("LevelEnd(Clone)").transform.FindChild(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// Reads the object named "Record" + i and returns its name text and score text, in that order.
	/// </summary>
	public static string[] Row(int i)
	{
		Transform r = Host.Find("Record" + i).transform;
		// The row must hold an active sprite child with a loaded texture, so a row whose picture
		// never loaded fails here.
		Assert.Contains(r.Cast<Transform>(), c => c.gameObject.activeSelf && c.GetComponent<tk2dSprite>() != null && c.GetComponent<tk2dSprite>().texture != null);
		return new[] { "Name", "Score" }.Select(n => r.FindChild(n).GetComponent<tk2dTextMesh>().text).ToArray();
	}

	public static string Captured(Action act)
	{
		// Console output is swapped for a StringWriter. The finally block restores the old writer
		// even if act throws, so later output doesn't keep going into it.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { act(); } finally { Console.SetOut(old); }
		return w.ToString();
	}
}

public class MenuStoreTests
{
	[Fact]
	public void Launch_SplashLoadsBannerAndMenuAndKeepsItsObjectsOnce()
	{
		// Only the store tutorial is marked. After going to the Store and back, the start scene
		// has been entered twice before Start.
		Host.Start(null, 1);
		Assert.Equal("SplashScene", EngineHost.CurrentScene);
		PreferenceManager.setStoreTutorialShown();
		Host.Run(0.5f);
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("createBanner"));
		Assert.Contains("sendContentRequest game_launch", Upsight.Requests);
		Flow.Go("Store", "MainMenu", "Play", "Start");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		// A copy created on re-entering the start scene would make Single fail.
		foreach (string kept in new[] { "InAppHandler", "UpsightAdmanager", "AdrenalineManager", "App42Leaderboard", "GameFacebook" })
			Assert.Single(EngineHost.SceneObjects(), go => go.name == kept);
		Assert.Equal("SurvivalLeaderboard", Host.Find("App42Leaderboard").tag);
		// Upsight is initialised once even though the start scene loaded twice.
		Assert.Single(Upsight.Requests, r => r.StartsWith("init"));
		// LastError is the failure message, so a nonzero count shows its cause.
		Assert.True(EngineHost.ErrorCount == 0, EngineHost.LastError);
	}

	[Fact]
	public void MainMenu_SoundPlayModeSelectStoreAndSurvival()
	{
		Flow.Menu();
		Assert.Contains("sendContentRequest main_menu", Upsight.Requests);
		AudioSource music = Host.Find("StartScene").GetComponent<StartScene>().MenuMusic;
		Host.Run(1);
		Assert.True(music.isPlaying);
		Flow.Go("Sound");
		// Turning sound off must both stop the music and save the setting; if either stays on,
		// this fails.
		Assert.False(music.isPlaying || PreferenceManager.getSoundStatus());
		Assert.Equal("SoundOff", Host.Find("Sound").GetComponent<SpriteRenderer>().sprite.name);
		Flow.Go("Play");
		// Pressable lists the controls that can be pressed now, in order. Play leaves exactly
		// these three.
		Assert.Equal(new[] { "Start", "Survival", "Back" }, Host.Pressable());
		Flow.Go("Back");
		Assert.Contains("Play", Host.Pressable());
		Flow.Go("Store");
		Assert.Equal("StoreScene", EngineHost.CurrentScene);
		Flow.Go("Play");   // back from the store: mode select
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		Flow.Go("Survival");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Assert.True(GC.isSurvivalMod);
	}

	[Fact]
	public void TeamUpgrades_BuyEachForCoins()
	{
		Flow.Menu();
		Flow.Go("Store", "BuyAirstrike", "BuyMedikit", "BuyMagnet", "BuySquadSpeed");
		// Costs of 300, 200, 500 and 400 taken from the starting 4000 leave 2600, both saved and
		// on the coin label.
		Assert.Equal(4000 - 300 - 200 - 500 - 400, PreferenceManager.getCoins());
		Assert.Equal("2600", Flow.Text("Coins"));
		// From the starting 5 airstrikes and 6 medikits each rises by one, and magnet and squad
		// speed go from level 0 to 1.
		Assert.Equal(new[] { 6, 7, 1, 1 }, new[] { PreferenceManager.getAirstrikeCount(), PreferenceManager.getMedicSupport(),
			PreferenceManager.getMegnitValue(), PreferenceManager.getSquadSpeed() });
		// The next level costs 8% more: 500 × 1.08 = 540 and 400 × 1.08 = 432.
		Assert.Equal(new[] { "6", "7", "1", "1", "540", "432" }, new[] { "AirstrikesOwned", "MedikitsOwned", "MagnetLevel",
			"SquadSpeedLevel", "MagnetCost", "SquadSpeedCost" }.Select(Flow.Text));
	}

	[Fact]
	public void SoldierUpgrades_BrowseUpgradeAndUnlock()
	{
		Flow.Menu();
		Flow.Go("Store");
		Assert.Equal("pressed SoldierUpgrades", Host.Press("SoldierUpgrades"));
		Assert.Equal("Unlock can't be pressed: not shown", Host.Press("Unlock"));   // the panel's Start came first: the sniper is unlocked
		Host.Run(1.2f);
		Assert.Equal("SNIPER", Flow.Text("SoldierName"));
		Assert.Equal(new[] { "RANGE", "HEALTH", "ATTACK" }, new[] { "Upgrade1Name", "Upgrade2Name", "Upgrade3Name" }.Select(Flow.Text));
		// Upgrade2 is HEALTH. It costs 15, and the next level shows 16 because 15 × 1.08 = 16.2
		// drops its fraction.
		Flow.Go("Upgrade2");
		Assert.Equal(1, PreferenceManager.getUnitLevel(GC.Player.SNIPER, GC.PlayerUpgrade.HEALTH));
		Assert.Equal(4000 - 15, PreferenceManager.getCoins());
		Assert.Equal("16", Flow.Text("Upgrade2Cost"));
		Flow.Go("NextSoldier");
		Assert.Equal("SMG", Flow.Text("SoldierName"));
		Flow.Go("PrevSoldier");
		Assert.Equal("SNIPER", Flow.Text("SoldierName"));
		// Nine steps right from SNIPER reach PATRIOT, whose upgrade buttons are hidden.
		for (int i = 0; i < 9; i++) Flow.Go("NextSoldier");
		Assert.Equal("PATRIOT", Flow.Text("SoldierName"));
		Assert.False(Flow.Shown("UpgradeButtons"));
		Flow.Go("UpgradeMedic");   // from the soldier list: a locked one
		Assert.Equal("MEDICS", Flow.Text("SoldierName"));
		Assert.Equal("3000", Flow.Text("UnlockCost"));
		Flow.Go("NextSoldier");   // Next moves on from the soldier shown
		Assert.Equal("RPG", Flow.Text("SoldierName"));
		Flow.Go("PrevSoldier");
		// While MEDICS is locked, Upgrade1 is covered. Unlocking for 3000 leaves 4000 − 15 − 3000
		// = 985 and frees the button.
		Assert.Contains("covered", Host.Press("Upgrade1"));
		Flow.Go("Unlock");
		Assert.True(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS));
		Assert.Equal(4000 - 15 - 3000, PreferenceManager.getCoins());
		Assert.Contains("Upgrade1", Host.Pressable());
	}

	[Fact]
	public void StoreTabsUnpaidOffersAndPlay()
	{
		Flow.Menu();
		Flow.Go("Store", "InApp");
		// Each tab shows only its own panel and marks its button with an active Selected child.
		Assert.True(Flow.Shown("InAppPanel") && !Flow.Shown("TeamPanel") && !Flow.Shown("SoldierPanel"));
		Assert.True(Host.Find("InApp").transform.FindChild("Selected").gameObject.activeSelf);
		Flow.Go("Offer1", "RemoveAds");   // billing answers unpaid
		Assert.Equal("4000", Flow.Text("Coins"));
		Assert.False(PreferenceManager.getIsAdsRemoved());
		Flow.Go("SoldierUpgrades");
		Assert.True(Flow.Shown("SoldierPanel") && !Flow.Shown("InAppPanel"));
		Flow.Go("TeamUpgrades");
		Assert.True(Flow.Shown("TeamPanel") && !Flow.Shown("SoldierPanel"));
		// Before any game, the store's Play returns to the start scene. After a lost game, Retry
		// opens the store and its Play starts the game again.
		Flow.Go("Play");
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		Flow.Go("Start");   // after a level end the store's Play goes back to the game
		Assert.True(Flow.Lose());
		Flow.Go("Retry");
		Assert.Equal("StoreScene", EngineHost.CurrentScene);
		Flow.Go("Play");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
	}

	[Fact]
	public void StoreTutorial_OnlyThePointedAtButtonWorksAndItIsShownOnce()
	{
		// Both tutorials start unmarked. The gameplay one is marked next, so only the store
		// tutorial runs.
		Flow.Menu(false);
		PreferenceManager.setTutorialShown();
		Flow.Go("Store");
		// The tutorial opens one control at a time: Continue, BuyAirstrike, SoldierUpgrades,
		// NextSoldier, then Upgrade1.
		Assert.Equal(new[] { "Continue" }, Host.Pressable());
		Assert.StartsWith("BuyMagnet can't be pressed", Host.Press("BuyMagnet"));
		Flow.Go("Continue");
		Assert.Equal(new[] { "BuyAirstrike" }, Host.Pressable());
		Flow.Go("BuyAirstrike");
		Assert.Equal(new[] { "SoldierUpgrades" }, Host.Pressable());
		Flow.Go("SoldierUpgrades");
		Assert.StartsWith("Upgrade1 can't be pressed", Host.Press("Upgrade1"));
		Flow.Go("NextSoldier");
		foreach (string other in new[] { "Upgrade2", "PrevSoldier", "NextSoldier", "MainMenu", "Play", "InApp" })
			Assert.StartsWith(other + " can't be pressed", Host.Press(other));
		Flow.Go("Upgrade1", "BackToMenu");
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		// The tutorial's upgrade lands on RIFLE's RANGE, and the finished tutorial is saved, so
		// the next store visit has no overlay and BuyMagnet works again.
		Assert.Equal(1, PreferenceManager.getUnitLevel(GC.Player.RIFLE, GC.PlayerUpgrade.RANGE));
		Assert.True(PreferenceManager.getStoreTutorialShown());
		Flow.Go("Store");
		Assert.False(Flow.Shown("StoreTutorial"));
		Assert.Contains("BuyMagnet", Host.Pressable());
	}

	[Fact]
	public void GameplayTutorial_RunsItsStepsAndEndsInTheStoreOnce()
	{
		// A temporary preferences file lets the second start below read what the first run saved.
		string prefs = Path.GetTempFileName();
		Flow.Menu(false, prefs);
		Flow.Go("Play", "Start");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Assert.True(Flow.Shown("TutWelcome"));
		Assert.True(Flow.Until(() => Flow.Shown("TutMovement"), 6));
		Assert.True(Flow.Until(() => Flow.Shown("TutKillEnemy"), 11), Host.Show());
		// Kill targets are game totals: 1, then 4 (three more), then 5.
		Assert.True(Flow.Kill(1), Host.Show());
		Assert.True(Flow.Until(() => Flow.Shown("TutCollectCoin"), 2), Host.Show());
		Assert.True(Flow.Walk("coin"), Host.Show());
		Assert.True(Flow.Until(() => Flow.Shown("TutKillMore"), 3), Host.Show());
		Assert.True(Flow.Kill(4), Host.Show());
		Assert.True(Flow.Until(() => Flow.Shown("TutSpawnBar"), 3), Host.Show());
		Assert.True(Flow.Until(() => Flow.Shown("TutKillToSpawn"), 9), Host.Show());
		Assert.True(Flow.Kill(5), Host.Show());
		Assert.True(Flow.Until(() => Flow.Shown("TutGetToUnit"), 3), Host.Show());
		Assert.True(Flow.Walk("stray"), Host.Show());
		// Game time stops at the airstrike step, and pressing Airstrike sets timeScale back to 1.
		Assert.True(Flow.Until(() => Time.timeScale == 0, 8), Host.Show());
		Assert.True(Flow.Shown("TutAirstrike"));
		Flow.Go("Airstrike");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Flow.Until(() => Host.Pressable().Contains("Medic"), 5), Host.Show());
		Flow.Go("Medic");
		Assert.True(Flow.Shown("TutComplete"));
		// Finishing the tutorial leads into the store within 6 s and saves the tutorial as shown.
		Assert.True(Flow.Until(() => EngineHost.CurrentScene == "StoreScene", 6), Host.Show());
		Assert.True(PreferenceManager.getTutorialShown());
		Assert.True(EngineHost.ErrorCount == 0, EngineHost.LastError);

		Flow.Menu(false, prefs);   // a new run: the tutorial is not played again
		Flow.Go("Play", "Start");
		Assert.False(Flow.Shown("Tutorial"));
		Assert.Contains("Airstrike", Host.Pressable());
		File.Delete(prefs);
	}

	[Fact]
	public void Survival_NeverCompletesAndItsScoreReachesTheFacebookLeaderboard()
	{
		string server = Path.GetTempFileName();   // the App42 and Facebook servers, shared by two players
		Flow.Menu(server: server, fbId: "20002", fbName: "Ann Smith");   // a friend plays a short game first
		Flow.Go("Play", "Survival");
		// One kill and a loss give the friend a small score, which Facebook posts to the shared
		// board.
		Assert.True(Flow.Kill(1) && Flow.Lose());
		string friend = Flow.End("Score");
		Flow.Go("Facebook");
		Flow.Menu(server: server);
		Flow.Go("Play", "Survival");
		EnemySpawnerScript spawner = GC.getObjectHandler().enemySpawner;
		// Two kills past totalEnemyInLevel still leave the level incomplete, and the spawner's
		// counter has passed the level total.
		Assert.True(Flow.Kill(spawner.totalEnemyInLevel + 2));
		Assert.False(GC.LevelComplete);
		Assert.True(spawner.counter > spawner.totalEnemyInLevel);
		Assert.True(Flow.Lose());
		string score = Flow.End("Score");
		// In a first survival game both headings and the best score match: "Score", then this
		// score twice.
		Assert.Equal(new[] { "Score", score, score }, new[] { Flow.End("Heading"), Flow.End("Heading2"), Flow.End("BestScore") });
		Assert.Equal(int.Parse(score), PreferenceManager.getSurvivalBestScore());
		Flow.Go("Facebook");
		// After Facebook sign-in the App42 user id equals the Facebook id, and the button hides.
		Assert.Equal("10001", GC.App42_userId);
		Assert.False(Flow.Shown("Facebook"));
		// Rows show only the first word of each name: "Local Player" becomes "Local" and "Ann
		// Smith" becomes "Ann".
		Assert.Equal(new[] { "Local", score }, Flow.Row(0));
		Assert.Equal(new[] { "Ann", friend }, Flow.Row(1));
		// InviteFriend writes its apprequests dialog to the console, so the output is captured and
		// searched.
		Assert.Contains("Facebook dialog apprequests", Flow.Captured(() => Flow.Go("InviteFriend")));
	}

	[Fact]
	public void CampaignFacebook_LoginLoadsBestSavesTheWonLevelAndShowsFriends()
	{
		string server = Path.GetTempFileName();
		Flow.Menu(server: server, fbId: "20002", fbName: "Ann Smith");   // a friend wins level 1 and posts it first
		Flow.Go("Play", "Start");
		Assert.True(Flow.Win());
		Flow.Go("Facebook");
		Flow.Menu(server: server);
		Prime31.Facebook.instance.graphRequest("me/scores", Prime31.HTTPVerb.POST,
			new System.Collections.Generic.Dictionary<string, object> { { "score", 5000 } }, null);   // the player's best on Facebook
		Flow.Go("Play", "Start");
		Assert.True(Flow.Win(), Host.Show());
		Assert.Equal("COMPLETED", Flow.End("Heading"));
		Flow.Go("Facebook");
		// The 5000 posted to Facebook before the game becomes both the shown best and the saved
		// best.
		Assert.Equal("5000", Flow.End("BestScore"));
		Assert.Equal(5000, PreferenceManager.getBestScore());
		// Campaign rows show the level reached, "LVL 1", in place of a score.
		Assert.Equal(new[] { "Ann", "LVL 1" }, Flow.Row(0));
		Assert.Equal(new[] { "Local", "LVL 1" }, Flow.Row(1));
		// Winning level 1 moves the saved game level from 1 to 2.
		Assert.Equal(2, PreferenceManager.getGameLevel());
		Assert.Contains("Facebook dialog apprequests", Flow.Captured(() => Flow.Go("InviteFriend")));
	}

	[Fact]
	public void Adrenaline_PlayTimeFillsItAndTheLevelEndShowsIt()
	{
		Flow.Menu();
		Flow.Go("Play", "Start");
		float before = AdrenalineManager.AdrenalineValue;
		Host.Run(12);
		// The bar gains 1/600 per second of play, full after ten minutes. So 12 s adds 0.02, give
		// or take half a second's worth.
		Assert.InRange(AdrenalineManager.AdrenalineValue - before, 11.5f / 600, 12.5f / 600);
		Assert.True(Flow.Lose());
		float shown = AdrenalineManager.AdrenalineValue;
		Host.Run(4);
		// The level-end bar shows the value times 10.5 with at most two decimals; for example,
		// 0.04 shows as "0.42".
		Assert.Contains("AdrenalineBar " + (shown * 10.5f).ToString("0.##"), Host.Show());
	}

	[Fact]
	public void DailyGift_DueTwoHoursAfterTheLastAndGivingRestartsTheWait()
	{
		Flow.Menu();
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		// A fresh start begins a two-hour wait: 7200 s, less up to 10 s already run.
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 7190, 7200);
		// The start is backdated 121 minutes, then the app goes to the background and back so the
		// time is read again. The gift is then due with no time left.
		PlayerPrefs.SetString("gamestarttime", DateTime.Now.AddMinutes(-121).ToString());
		Host.Background();
		Host.Foreground();
		Assert.True(DailyGiftManager.ShouldGiveGifts());
		Assert.Equal(0, DailyGiftManager.TimeTillNextGift());
		// GiftsGiven reports daily_gift to Upsight and starts a new two-hour wait.
		DailyGiftManager.GiftsGiven();
		Assert.Contains("sendContentRequest daily_gift", Upsight.Requests);
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 7190, 7200);
	}

	[Fact]
	public void Ads_PlacementsBannersAndInterstitials()
	{
		Flow.Menu();
		Flow.Go("Store", "MainMenu", "Play", "Start");
		// App opens are counted first, so the background and foreground pair must add exactly one.
		int opens = Upsight.Requests.Count(r => r == "requestAppOpen");
		Host.Background();
		Host.Foreground();
		Assert.Equal(opens + 1, Upsight.Requests.Count(r => r == "requestAppOpen"));
		Flow.Go("Resume");   // coming back paused the game
		Assert.True(Flow.Lose());
		foreach (string p in new[] { "game_launch", "main_menu", "store_open", "game_resume", "level_complete" })
			Assert.Contains("sendContentRequest " + p, Upsight.Requests);
		foreach (string r in new[] { "showBanner True", "initTapjoy", "reportApplicationOpen", "showBanner False" })
			Assert.Contains(r, MoPubAndroid.Requests);
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("requestInterstitialAd"));
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("showInterstitialAd"));

		Host.Start(null, 1);   // a launch once ads were removed: no banner at all
		// The flag is saved between Start and the first Run, before the menu comes up.
		PreferenceManager.SaveIsAdsRemoved();
		Host.Run(0.5f);
		Flow.Go("Play", "Start");
		Assert.DoesNotContain(MoPubAndroid.Requests, r => r.StartsWith("create") || r == "showBanner True");
	}
}
