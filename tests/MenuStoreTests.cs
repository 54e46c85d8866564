// T2: launch, menu, store, tutorials, leaderboards, adrenaline, gifts and ads, played through the host.
using System;
using System.IO;
using System.Linq;
using drarifen.gameControl;
using UnityEngine;
using Xunit;

static class T2
{
	// A started game at the menu; the two tutorials marked done unless asked otherwise.
	public static void Menu(bool tutorialsDone = true, string prefs = null, string server = null, string fbId = "10001", string fbName = "Local Player")
	{
		Host.Start(prefs, 1, fbId, fbName, server);
		if (tutorialsDone) { PreferenceManager.setTutorialShown(); PreferenceManager.setStoreTutorialShown(); }
		Host.Run(0.5f);
		Assert.Equal("StartScene", EngineHost.CurrentScene);
	}

	// Presses each control in turn, letting the game react (camera moves take 1 s).
	public static void Go(params string[] names)
	{
		foreach (string n in names) { Assert.Equal("pressed " + n, Host.Press(n)); Host.Run(1.2f); }
	}

	public static string Text(string name) { return Host.Find(name).GetComponent<TextMesh>().text; }

	public static bool Shown(string name) { return Host.Find(name).activeInHierarchy; }

	public static bool Until(Func<bool> ok, float max)
	{
		for (float t = 0; t < max && !ok(); t += 0.1f) Host.Run(0.1f);
		return ok();
	}

	public static UnitScript Leader { get { return Host.Squad()[0]; } }

	// Hurries the world: every enemy on the field is brought next to the squad until done (kills reach n).
	public static bool Hurry(Func<bool> done, float max = 60)
	{
		return Until(() =>
		{
			foreach (GameObject e in Host.Tagged("enemy"))
				e.transform.position = Leader.transform.position + new Vector3(90, 0, 0);
			return done();
		}, max);
	}

	public static bool Kill(int n) { return Hurry(() => GC.Enemy_Killed_Count >= n); }

	// Walks the leader with the stick to the first active object of that tag until it is gone (picked up).
	public static bool Walk(string tag, float max = 20)
	{
		bool ok = Until(() =>
		{
			GameObject g = Host.Tagged(tag).FirstOrDefault();
			if (g == null) return true;
			Vector3 d = g.transform.position - Leader.transform.position;
			Host.Stick(d.x, d.y);
			return false;
		}, max);
		Host.StickOff();
		return ok;
	}

	// The squad weakened until an enemy's fire ends the game; true once the level-end screen is up (its buttons grown in).
	public static bool Lose()
	{
		foreach (UnitScript u in Host.Squad()) u.currentHealth = 0.5f;
		return Ended();
	}

	// The leader made tough until the campaign level is won and its end screen is up.
	public static bool Win()
	{
		Leader.health = Leader.currentHealth = 1000;
		return Hurry(() => Host.Find("LevelEnd(Clone)") != null, 120) && Ended(0);
	}

	public static bool Ended(float max = 60)
	{
		bool ok = Until(() => Host.Find("LevelEnd(Clone)") != null, max);
		Host.Run(1.5f);
		return ok;
	}

	// A text of the level-end screen and a row of its leaderboard (name, score).
	public static string End(string name) { return Host.Find("LevelEnd(Clone)").transform.FindChild(name).GetComponent<TextMesh>().text; }

	public static string[] Row(int i)
	{
		Transform r = Host.Find("Record" + i).transform;
		Assert.Contains(r.Cast<Transform>(), c => c.gameObject.activeSelf && c.GetComponent<tk2dSprite>() != null && c.GetComponent<tk2dSprite>().texture != null);
		return new[] { "Name", "Score" }.Select(n => r.FindChild(n).GetComponent<tk2dTextMesh>().text).ToArray();
	}

	public static string Captured(Action act)
	{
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
	public void Job01_Launch_SplashLoadsBannerAndMenuAndKeepsItsObjectsOnce()
	{
		Host.Start(null, 1);
		Assert.Equal("SplashScene", EngineHost.CurrentScene);
		PreferenceManager.setStoreTutorialShown();
		Host.Run(0.5f);
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("createBanner"));
		Assert.Contains("sendContentRequest game_launch", Upsight.Requests);
		T2.Go("Store", "MainMenu", "Play", "Start");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		foreach (string kept in new[] { "InAppHandler", "UpsightAdmanager", "AdrenalineManager", "App42Leaderboard", "GameFacebook" })
			Assert.Single(EngineHost.SceneObjects(), go => go.name == kept);
		Assert.Equal("SurvivalLeaderboard", Host.Find("App42Leaderboard").tag);
		Assert.Single(Upsight.Requests, r => r.StartsWith("init"));
		Assert.True(EngineHost.ErrorCount == 0, EngineHost.LastError);
	}

	[Fact]
	public void Job02_MainMenu_SoundPlayModeSelectStoreAndSurvival()
	{
		T2.Menu();
		Assert.Contains("sendContentRequest main_menu", Upsight.Requests);
		AudioSource music = Host.Find("StartScene").GetComponent<StartScene>().MenuMusic;
		Host.Run(1);
		Assert.True(music.isPlaying);
		T2.Go("Sound");
		Assert.False(music.isPlaying || PreferenceManager.getSoundStatus());
		Assert.Equal("SoundOff", Host.Find("Sound").GetComponent<SpriteRenderer>().sprite.name);
		T2.Go("Play");
		Assert.Equal(new[] { "Start", "Survival", "Back" }, Host.Pressable());
		T2.Go("Back");
		Assert.Contains("Play", Host.Pressable());
		T2.Go("Store");
		Assert.Equal("StoreScene", EngineHost.CurrentScene);
		T2.Go("Play");   // back from the store: mode select
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		T2.Go("Survival");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Assert.True(GC.isSurvivalMod);
	}

	[Fact]
	public void Job14_TeamUpgrades_BuyEachForCoins()
	{
		T2.Menu();
		T2.Go("Store", "BuyAirstrike", "BuyMedikit", "BuyMagnet", "BuySquadSpeed");
		Assert.Equal(4000 - 300 - 200 - 500 - 400, PreferenceManager.getCoins());
		Assert.Equal("2600", T2.Text("Coins"));
		Assert.Equal(new[] { 6, 7, 1, 1 }, new[] { PreferenceManager.getAirstrikeCount(), PreferenceManager.getMedicSupport(),
			PreferenceManager.getMegnitValue(), PreferenceManager.getSquadSpeed() });
		Assert.Equal(new[] { "6", "7", "1", "1", "540", "432" }, new[] { "AirstrikesOwned", "MedikitsOwned", "MagnetLevel",
			"SquadSpeedLevel", "MagnetCost", "SquadSpeedCost" }.Select(T2.Text));
	}

	[Fact]
	public void Job15_SoldierUpgrades_BrowseUpgradeAndUnlock()
	{
		T2.Menu();
		T2.Go("Store");
		Assert.Equal("pressed SoldierUpgrades", Host.Press("SoldierUpgrades"));
		Assert.Equal("Unlock can't be pressed: not shown", Host.Press("Unlock"));   // the panel's Start came first: the sniper is unlocked
		Host.Run(1.2f);
		Assert.Equal("SNIPER", T2.Text("SoldierName"));
		Assert.Equal(new[] { "RANGE", "HEALTH", "ATTACK" }, new[] { "Upgrade1Name", "Upgrade2Name", "Upgrade3Name" }.Select(T2.Text));
		T2.Go("Upgrade2");
		Assert.Equal(1, PreferenceManager.getUnitLevel(GC.Player.SNIPER, GC.PlayerUpgrade.HEALTH));
		Assert.Equal(4000 - 15, PreferenceManager.getCoins());
		Assert.Equal("16", T2.Text("Upgrade2Cost"));
		T2.Go("NextSoldier");
		Assert.Equal("SMG", T2.Text("SoldierName"));
		T2.Go("PrevSoldier");
		Assert.Equal("SNIPER", T2.Text("SoldierName"));
		for (int i = 0; i < 9; i++) T2.Go("NextSoldier");
		Assert.Equal("PATRIOT", T2.Text("SoldierName"));
		Assert.False(T2.Shown("UpgradeButtons"));
		T2.Go("UpgradeMedic");   // from the soldier list: a locked one
		Assert.Equal("MEDICS", T2.Text("SoldierName"));
		Assert.Equal("3000", T2.Text("UnlockCost"));
		T2.Go("NextSoldier");   // Next moves on from the soldier shown
		Assert.Equal("RPG", T2.Text("SoldierName"));
		T2.Go("PrevSoldier");
		Assert.Contains("covered", Host.Press("Upgrade1"));
		T2.Go("Unlock");
		Assert.True(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS));
		Assert.Equal(4000 - 15 - 3000, PreferenceManager.getCoins());
		Assert.Contains("Upgrade1", Host.Pressable());
	}

	[Fact]
	public void Job16_StoreTabsUnpaidOffersAndPlay()
	{
		T2.Menu();
		T2.Go("Store", "InApp");
		Assert.True(T2.Shown("InAppPanel") && !T2.Shown("TeamPanel") && !T2.Shown("SoldierPanel"));
		Assert.True(Host.Find("InApp").transform.FindChild("Selected").gameObject.activeSelf);
		T2.Go("Offer1", "RemoveAds");   // billing answers unpaid
		Assert.Equal("4000", T2.Text("Coins"));
		Assert.False(PreferenceManager.getIsAdsRemoved());
		T2.Go("SoldierUpgrades");
		Assert.True(T2.Shown("SoldierPanel") && !T2.Shown("InAppPanel"));
		T2.Go("TeamUpgrades");
		Assert.True(T2.Shown("TeamPanel") && !T2.Shown("SoldierPanel"));
		T2.Go("Play");
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		T2.Go("Start");   // after a level end the store's Play goes back to the game
		Assert.True(T2.Lose());
		T2.Go("Retry");
		Assert.Equal("StoreScene", EngineHost.CurrentScene);
		T2.Go("Play");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
	}

	[Fact]
	public void Job17_StoreTutorial_OnlyThePointedAtButtonWorksAndItIsShownOnce()
	{
		T2.Menu(false);
		PreferenceManager.setTutorialShown();
		T2.Go("Store");
		Assert.Equal(new[] { "Continue" }, Host.Pressable());
		Assert.StartsWith("BuyMagnet can't be pressed", Host.Press("BuyMagnet"));
		T2.Go("Continue");
		Assert.Equal(new[] { "BuyAirstrike" }, Host.Pressable());
		T2.Go("BuyAirstrike");
		Assert.Equal(new[] { "SoldierUpgrades" }, Host.Pressable());
		T2.Go("SoldierUpgrades");
		Assert.StartsWith("Upgrade1 can't be pressed", Host.Press("Upgrade1"));
		T2.Go("NextSoldier");
		foreach (string other in new[] { "Upgrade2", "PrevSoldier", "NextSoldier", "MainMenu", "Play", "InApp" })
			Assert.StartsWith(other + " can't be pressed", Host.Press(other));
		T2.Go("Upgrade1", "BackToMenu");
		Assert.Equal("StartScene", EngineHost.CurrentScene);
		Assert.Equal(1, PreferenceManager.getUnitLevel(GC.Player.RIFLE, GC.PlayerUpgrade.RANGE));
		Assert.True(PreferenceManager.getStoreTutorialShown());
		T2.Go("Store");
		Assert.False(T2.Shown("StoreTutorial"));
		Assert.Contains("BuyMagnet", Host.Pressable());
	}

	[Fact]
	public void Job18_GameplayTutorial_RunsItsStepsAndEndsInTheStoreOnce()
	{
		string prefs = Path.GetTempFileName();
		T2.Menu(false, prefs);
		T2.Go("Play", "Start");
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Assert.True(T2.Shown("TutWelcome"));
		Assert.True(T2.Until(() => T2.Shown("TutMovement"), 6));
		Assert.True(T2.Until(() => T2.Shown("TutKillEnemy"), 11), Host.Show());
		Assert.True(T2.Kill(1), Host.Show());
		Assert.True(T2.Until(() => T2.Shown("TutCollectCoin"), 2), Host.Show());
		Assert.True(T2.Walk("coin"), Host.Show());
		Assert.True(T2.Until(() => T2.Shown("TutKillMore"), 3), Host.Show());
		Assert.True(T2.Kill(4), Host.Show());
		Assert.True(T2.Until(() => T2.Shown("TutSpawnBar"), 3), Host.Show());
		Assert.True(T2.Until(() => T2.Shown("TutKillToSpawn"), 9), Host.Show());
		Assert.True(T2.Kill(5), Host.Show());
		Assert.True(T2.Until(() => T2.Shown("TutGetToUnit"), 3), Host.Show());
		Assert.True(T2.Walk("stray"), Host.Show());
		Assert.True(T2.Until(() => Time.timeScale == 0, 8), Host.Show());
		Assert.True(T2.Shown("TutAirstrike"));
		T2.Go("Airstrike");
		Assert.Equal(1, Time.timeScale);
		Assert.True(T2.Until(() => Host.Pressable().Contains("Medic"), 5), Host.Show());
		T2.Go("Medic");
		Assert.True(T2.Shown("TutComplete"));
		Assert.True(T2.Until(() => EngineHost.CurrentScene == "StoreScene", 6), Host.Show());
		Assert.True(PreferenceManager.getTutorialShown());
		Assert.True(EngineHost.ErrorCount == 0, EngineHost.LastError);

		T2.Menu(false, prefs);   // a new run: the tutorial is not played again
		T2.Go("Play", "Start");
		Assert.False(T2.Shown("Tutorial"));
		Assert.Contains("Airstrike", Host.Pressable());
		File.Delete(prefs);
	}

	[Fact]
	public void Job19_Survival_NeverCompletesAndItsScoreReachesTheFacebookLeaderboard()
	{
		string server = Path.GetTempFileName();   // the App42 and Facebook servers, shared by two players
		T2.Menu(server: server, fbId: "20002", fbName: "Ann Smith");   // a friend plays a short game first
		T2.Go("Play", "Survival");
		Assert.True(T2.Kill(1) && T2.Lose());
		string friend = T2.End("Score");
		T2.Go("Facebook");
		T2.Menu(server: server);
		T2.Go("Play", "Survival");
		EnemySpawnerScript spawner = GC.getObjectHandler().enemySpawner;
		Assert.True(T2.Kill(spawner.totalEnemyInLevel + 2));
		Assert.False(GC.LevelComplete);
		Assert.True(spawner.counter > spawner.totalEnemyInLevel);
		Assert.True(T2.Lose());
		string score = T2.End("Score");
		Assert.Equal(new[] { "Score", score, score }, new[] { T2.End("Heading"), T2.End("Heading2"), T2.End("BestScore") });
		Assert.Equal(int.Parse(score), PreferenceManager.getSurvivalBestScore());
		T2.Go("Facebook");
		Assert.Equal("10001", GC.App42_userId);
		Assert.False(T2.Shown("Facebook"));
		Assert.Equal(new[] { "Local", score }, T2.Row(0));
		Assert.Equal(new[] { "Ann", friend }, T2.Row(1));
		Assert.Contains("Facebook dialog apprequests", T2.Captured(() => T2.Go("InviteFriend")));
	}

	[Fact]
	public void Job20_CampaignFacebook_LoginLoadsBestSavesTheWonLevelAndShowsFriends()
	{
		string server = Path.GetTempFileName();
		T2.Menu(server: server, fbId: "20002", fbName: "Ann Smith");   // a friend wins level 1 and posts it first
		T2.Go("Play", "Start");
		Assert.True(T2.Win());
		T2.Go("Facebook");
		T2.Menu(server: server);
		Prime31.Facebook.instance.graphRequest("me/scores", Prime31.HTTPVerb.POST,
			new System.Collections.Generic.Dictionary<string, object> { { "score", 5000 } }, null);   // the player's best on Facebook
		T2.Go("Play", "Start");
		Assert.True(T2.Win(), Host.Show());
		Assert.Equal("COMPLETED", T2.End("Heading"));
		T2.Go("Facebook");
		Assert.Equal("5000", T2.End("BestScore"));
		Assert.Equal(5000, PreferenceManager.getBestScore());
		Assert.Equal(new[] { "Ann", "LVL 1" }, T2.Row(0));
		Assert.Equal(new[] { "Local", "LVL 1" }, T2.Row(1));
		Assert.Equal(2, PreferenceManager.getGameLevel());
		Assert.Contains("Facebook dialog apprequests", T2.Captured(() => T2.Go("InviteFriend")));
	}

	[Fact]
	public void Job21_Adrenaline_PlayTimeFillsItAndTheLevelEndShowsIt()
	{
		T2.Menu();
		T2.Go("Play", "Start");
		float before = AdrenalineManager.AdrenalineValue;
		Host.Run(12);
		Assert.InRange(AdrenalineManager.AdrenalineValue - before, 11.5f / 600, 12.5f / 600);
		Assert.True(T2.Lose());
		float shown = AdrenalineManager.AdrenalineValue;
		Host.Run(4);
		Assert.Contains("AdrenalineBar " + (shown * 10.5f).ToString("0.##"), Host.Show());
	}

	[Fact]
	public void Job22_DailyGift_DueTwoHoursAfterTheLastAndGivingRestartsTheWait()
	{
		T2.Menu();
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 7190, 7200);
		PlayerPrefs.SetString("gamestarttime", DateTime.Now.AddMinutes(-121).ToString());
		Host.Background();
		Host.Foreground();
		Assert.True(DailyGiftManager.ShouldGiveGifts());
		Assert.Equal(0, DailyGiftManager.TimeTillNextGift());
		DailyGiftManager.GiftsGiven();
		Assert.Contains("sendContentRequest daily_gift", Upsight.Requests);
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 7190, 7200);
	}

	[Fact]
	public void Job23_Ads_PlacementsBannersAndInterstitials()
	{
		T2.Menu();
		T2.Go("Store", "MainMenu", "Play", "Start");
		int opens = Upsight.Requests.Count(r => r == "requestAppOpen");
		Host.Background();
		Host.Foreground();
		Assert.Equal(opens + 1, Upsight.Requests.Count(r => r == "requestAppOpen"));
		T2.Go("Resume");   // coming back paused the game
		Assert.True(T2.Lose());
		foreach (string p in new[] { "game_launch", "main_menu", "store_open", "game_resume", "level_complete" })
			Assert.Contains("sendContentRequest " + p, Upsight.Requests);
		foreach (string r in new[] { "showBanner True", "initTapjoy", "reportApplicationOpen", "showBanner False" })
			Assert.Contains(r, MoPubAndroid.Requests);
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("requestInterstitialAd"));
		Assert.Contains(MoPubAndroid.Requests, r => r.StartsWith("showInterstitialAd"));

		Host.Start(null, 1);   // a launch once ads were removed: no banner at all
		PreferenceManager.SaveIsAdsRemoved();
		Host.Run(0.5f);
		T2.Go("Play", "Start");
		Assert.DoesNotContain(MoPubAndroid.Requests, r => r.StartsWith("create") || r == "showBanner True");
	}
}
