// The rules behind the menu and the store: saved figures, costs, adrenaline, billing, the App42 leaderboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using drarifen.gameControl;
using UnityEngine;
using Xunit;

public class MetaRuleTests
{
	/// <summary>
	/// Stores a time that many minutes in the past under key, written with DateTime's default
	/// ToString.
	/// </summary>
	static void Ago(string key, double minutes) { PlayerPrefs.SetString(key, DateTime.Now.AddMinutes(-minutes).ToString()); }

	// The App42 board as the service holds it: one player's scores (id, value).
	class Board : App42CallBack
	{
		public IList<Game.Score> Got = new List<Game.Score>();
		/// <summary>
		/// On success Got becomes the returned game's score list. On an exception it is emptied, so
		/// Of returns no entries.
		/// </summary>
		public void OnSuccess(object o) { Got = ((Game)o).GetScoreList(); }
		public void OnException(Exception e) { Got = new List<Game.Score>(); }
		public static string[] Of(string user)
		{
			Board b = new Board();
			new ScoreBoardService().GetScoresByUser(GC.App42_gameName, user, b);
			// Each score comes back as "id=value", to compare with the id saved in the
			// preferences.
			return b.Got.Select(s => s.GetScoreId() + "=" + s.GetValue()).ToArray();
		}
	}

	// Leader's speed with the stick held right, in units a second.
	static float Speed()
	{
		Host.Stick(1, 0);
		Host.Run(0.5f);
		// After half a second of holding the stick, the x distance covered in the next second is
		// the speed in units a second.
		float x = Flow.Leader.transform.position.x;
		Host.Run(1);
		Host.StickOff();
		return Flow.Leader.transform.position.x - x;
	}

	[Fact]
	public void Prefs_DefaultsThenSavedFiguresCarryOverARestart()
	{
		string prefs = Path.GetTempFileName();
		Flow.Menu(false, prefs);
		// Defaults on a fresh preferences file: 4000 coins, 5 airstrikes, 6 medikits, game level
		// 1, and every other figure 0.
		Assert.Equal(new[] { 4000, 5, 6, 1, 0, 0, 0, 0 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getAirstrikeCount(),
			PreferenceManager.getMedicSupport(), PreferenceManager.getGameLevel(), PreferenceManager.getBestScore(),
			PreferenceManager.getSurvivalBestScore(), PreferenceManager.getMegnitValue(), PreferenceManager.getSquadSpeed() });
		Assert.Equal(new[] { true, false, false, false }, new[] { PreferenceManager.getSoundStatus(), PreferenceManager.getTutorialShown(),
			PreferenceManager.getStoreTutorialShown(), PreferenceManager.getIsAdsRemoved() });
		Assert.Equal("none", PreferenceManager.getApp42UserScoreId());
		// Four of these six soldiers start unlocked; MEDICS and MG do not.
		Assert.Equal(new[] { true, true, true, true, false, false }, new[] { GC.Player.WWII_SOLDIER, GC.Player.SNIPER, GC.Player.RIFLE,
			GC.Player.SHOTGUN, GC.Player.MEDICS, GC.Player.MG }.Select(PreferenceManager.getUnitUnlocked));

		PreferenceManager.setTutorialShown();
		PreferenceManager.setStoreTutorialShown();
		Flow.Go("Sound", "Store", "BuyAirstrike", "SoldierUpgrades", "NextSoldier", "NextSoldier", "NextSoldier", "Unlock", "MainMenu", "Play", "Start");
		Host.Run(10);
		float adrenaline = AdrenalineManager.AdrenalineValue;
		Assert.True(adrenaline > 0.01f);
		Ago("gamestarttime", 119);   // the last gift 1 h 59 min ago
		Host.Quit();

		Flow.Menu(false, prefs);
		// The airstrike (300) and the third soldier's unlock (3000) leave 700 coins and 6
		// airstrikes after the restart.
		Assert.Equal(new[] { 4000 - 300 - 3000, 6 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getAirstrikeCount() });
		Assert.True(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS) && PreferenceManager.getTutorialShown() && PreferenceManager.getStoreTutorialShown());
		Assert.Equal("SoundOff", Host.Find("Sound").GetComponent<SpriteRenderer>().sprite.name);
		// Across the quit and restart the bar may lose at most 0.002. That is about 3.6 s of
		// closed time at the rate that empties it in 30 minutes.
		Assert.InRange(AdrenalineManager.AdrenalineValue, adrenaline - 0.002f, adrenaline);
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		// A gift 119 minutes ago leaves about one minute, 50 to 61 s.
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 50, 61);
		File.Delete(prefs);
	}

	[Fact]
	public void Costs_GrowBy8PercentAcrossARestartAndTooFewCoinsOpensTheInAppTab()
	{
		string prefs = Path.GetTempFileName();
		Flow.Menu(true, prefs);
		Flow.Go("Store", "BuyMagnet", "BuyMagnet", "BuyMagnet", "SoldierUpgrades", "Upgrade3", "Upgrade3");
		// Magnet costs 500, 540 and 583, and sniper ATTACK 18 and 19. Each 8% step drops its
		// fraction: 540 × 1.08 = 583.2 gives 583, and 19 × 1.08 = 20.52 gives 20.
		Assert.Equal(4000 - 500 - 540 - 583 - 18 - 19, PreferenceManager.getCoins());
		Assert.Equal("20", Flow.Text("Upgrade3Cost"));
		Flow.Menu(false, prefs);   // a restart: costs go on from the saved levels
		Flow.Go("Store");
		// After the restart magnet's next cost is 629 (583 × 1.08 = 629.64). Squad speed was never
		// bought, so it stays at 400.
		Assert.Equal(new[] { "629", "400" }, new[] { Flow.Text("MagnetCost"), Flow.Text("SquadSpeedCost") });
		Flow.Go("SoldierUpgrades");
		Assert.Equal("20", Flow.Text("Upgrade3Cost"));

		// Sets coins to exactly 10 by adding the difference, which is negative here.
		PreferenceManager.addCoins(10 - PreferenceManager.getCoins());
		Flow.Go("Upgrade1");
		Assert.True(Flow.Shown("InAppPanel") && !Flow.Shown("SoldierPanel"));
		Flow.Go("TeamUpgrades", "BuyMedikit");
		Assert.True(Flow.Shown("InAppPanel") && !Flow.Shown("TeamPanel"));
		Flow.Go("SoldierUpgrades", "NextSoldier", "NextSoldier", "NextSoldier", "Unlock");
		Assert.True(Flow.Shown("InAppPanel") && !Flow.Shown("SoldierPanel"));
		// None of the three refused purchases spent coins or changed a level, count or unlock.
		Assert.Equal(new[] { 10, 0, 6 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getUnitLevel(GC.Player.SNIPER, GC.PlayerUpgrade.RANGE),
			PreferenceManager.getMedicSupport() });
		Assert.False(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS));
		File.Delete(prefs);
	}

	[Fact]
	public void Adrenaline_FullAtTenMinutesSpeedsTheSquadAndDrainsOverHalfAnHourClosed()
	{
		Flow.Menu();
		Host.Background();
		// Set while in the background so the return to the foreground loads it.
		PreferenceManager.setAdrenalineValue(0.99f);   // 594 s played
		Host.Foreground();
		Flow.Go("Play", "Start");
		Host.Run(6);
		// 594 s plus these 6 s make ten minutes, a full bar of exactly 1.
		Assert.Equal(1f, AdrenalineManager.AdrenalineValue);
		float notFull = Speed();
		Flow.Go("Pause", "Retry");   // a new game with the bar full
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		// The game already running stays at 250, while the one started with a full bar reaches
		// 260.
		Assert.Equal(250, notFull, 0);
		Assert.Equal(260, Speed(), 0);

		Host.Background();
		Ago("gameclosetime", 15);
		Host.Foreground();
		// Closed time drains the bar by 1 per 30 minutes: 15 minutes takes it from 1 to about 0.5,
		// and 31 minutes empties it without going below 0.
		Assert.InRange(AdrenalineManager.AdrenalineValue, 0.49f, 0.51f);
		Host.Background();
		Ago("gameclosetime", 31);
		Host.Foreground();
		Assert.Equal(0f, AdrenalineManager.AdrenalineValue);
	}

	[Fact]
	public void Billing_UnpaidAnswersChangeNothingAndApprovedPurchasesDeliver()
	{
		Flow.Menu();
		Flow.Go("Store", "InApp", "Offer1", "Offer2", "Offer3", "Offer4", "Offer5", "Offer6", "Offer7", "RemoveAds");
		Assert.Equal(4000, PreferenceManager.getCoins());
		Assert.False(PreferenceManager.getIsAdsRemoved());
		Prime31.GoogleIAB.ApproveForTest("cm3.00003");
		Flow.Go("Offer3");
		// With "cm3.00003" approved, Offer3 adds 6000 to the 4000 coins.
		Assert.Equal(10000, PreferenceManager.getCoins());
		Assert.Equal("10000", Flow.Text("Coins"));
		Prime31.GoogleIAB.ApproveForTest(InAppHandler.InAppID_AdRemoval);
		Flow.Go("RemoveAds");
		Assert.True(PreferenceManager.getIsAdsRemoved());
		MoPubAndroid.Requests.Clear();
		Flow.Go("MainMenu", "Play", "Start", "Pause", "Menu", "Store", "MainMenu");
		// After ad removal, a full round of menu, game, pause and store makes no banner,
		// interstitial or Tapjoy request.
		Assert.DoesNotContain(MoPubAndroid.Requests, r => r == "showBanner True" || r.StartsWith("create") || r.Contains("Interstitial") || r == "initTapjoy");
		PlayerPrefs.DeleteAll();   // a reinstall: billing still knows the purchase, Restore brings it back
		Flow.Go("Restore");
		Assert.True(PreferenceManager.getIsAdsRemoved());
	}

	[Fact]
	public void App42_FirstScoreSavedAfterNotFoundABetterOneEditedOnALaterStart()
	{
		string prefs = Path.GetTempFileName(), server = Path.GetTempFileName();
		Flow.Menu(prefs: prefs, server: server);
		Flow.Go("Play", "Survival");
		Assert.True(Flow.Kill(2) && Flow.Lose());
		string first = Flow.End("Score");
		Flow.Go("Facebook");   // signs in: no score for the player yet, so it is saved
		string id = PreferenceManager.getApp42UserScoreId();
		// The board holds exactly one score for the player, under the id just saved in the
		// preferences.
		Assert.Equal(new[] { id + "=" + first }, Board.Of("10001"));
		Assert.Equal(new[] { "Local", first }, Flow.Row(0));

		Flow.Menu(prefs: prefs, server: server);   // a later start edits the score id saved in the preferences
		Flow.Go("Play", "Survival");
		// The kill target comes from the first score: first / 10 + 2, so a first score of 30 gives
		// 5 kills.
		Assert.True(Flow.Kill(int.Parse(first) / 10 + 2) && Flow.Lose());
		string better = Flow.End("Score");
		Flow.Go("Facebook");
		Assert.Equal(new[] { id + "=" + better }, Board.Of("10001"));   // edited, not added
		Assert.Equal(new[] { "Local", better }, Flow.Row(0));
		// The better score is also saved as the survival best.
		Assert.Equal(int.Parse(better), PreferenceManager.getSurvivalBestScore());
	}
}
