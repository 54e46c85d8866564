// T2: the rules behind the menu, store and meta jobs: saved figures, costs, adrenaline, billing, the App42 leaderboard.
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
	static void Ago(string key, double minutes) { PlayerPrefs.SetString(key, DateTime.Now.AddMinutes(-minutes).ToString()); }

	// The App42 board as the service holds it: one player's scores (id, value).
	class Board : App42CallBack
	{
		public IList<Game.Score> Got = new List<Game.Score>();
		public void OnSuccess(object o) { Got = ((Game)o).GetScoreList(); }
		public void OnException(Exception e) { Got = new List<Game.Score>(); }
		public static string[] Of(string user)
		{
			Board b = new Board();
			new ScoreBoardService().GetScoresByUser(GC.App42_gameName, user, b);
			return b.Got.Select(s => s.GetScoreId() + "=" + s.GetValue()).ToArray();
		}
	}

	// Leader's speed with the stick held right, in units a second.
	static float Speed()
	{
		Host.Stick(1, 0);
		Host.Run(0.5f);
		float x = T2.Leader.transform.position.x;
		Host.Run(1);
		Host.StickOff();
		return T2.Leader.transform.position.x - x;
	}

	[Fact]
	public void Prefs_DefaultsThenSavedFiguresCarryOverARestart()
	{
		string prefs = Path.GetTempFileName();
		T2.Menu(false, prefs);
		Assert.Equal(new[] { 4000, 5, 6, 1, 0, 0, 0, 0 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getAirstrikeCount(),
			PreferenceManager.getMedicSupport(), PreferenceManager.getGameLevel(), PreferenceManager.getBestScore(),
			PreferenceManager.getSurvivalBestScore(), PreferenceManager.getMegnitValue(), PreferenceManager.getSquadSpeed() });
		Assert.Equal(new[] { true, false, false, false }, new[] { PreferenceManager.getSoundStatus(), PreferenceManager.getTutorialShown(),
			PreferenceManager.getStoreTutorialShown(), PreferenceManager.getIsAdsRemoved() });
		Assert.Equal("none", PreferenceManager.getApp42UserScoreId());
		Assert.Equal(new[] { true, true, true, true, false, false }, new[] { GC.Player.WWII_SOLDIER, GC.Player.SNIPER, GC.Player.RIFLE,
			GC.Player.SHOTGUN, GC.Player.MEDICS, GC.Player.MG }.Select(PreferenceManager.getUnitUnlocked));

		PreferenceManager.setTutorialShown();
		PreferenceManager.setStoreTutorialShown();
		T2.Go("Sound", "Store", "BuyAirstrike", "SoldierUpgrades", "NextSoldier", "NextSoldier", "NextSoldier", "Unlock", "MainMenu", "Play", "Start");
		Host.Run(10);
		float adrenaline = AdrenalineManager.AdrenalineValue;
		Assert.True(adrenaline > 0.01f);
		Ago("gamestarttime", 119);   // the last gift 1 h 59 min ago
		Host.Quit();

		T2.Menu(false, prefs);
		Assert.Equal(new[] { 4000 - 300 - 3000, 6 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getAirstrikeCount() });
		Assert.True(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS) && PreferenceManager.getTutorialShown() && PreferenceManager.getStoreTutorialShown());
		Assert.Equal("SoundOff", Host.Find("Sound").GetComponent<SpriteRenderer>().sprite.name);
		Assert.InRange(AdrenalineManager.AdrenalineValue, adrenaline - 0.002f, adrenaline);
		Assert.False(DailyGiftManager.ShouldGiveGifts());
		Assert.InRange(DailyGiftManager.TimeTillNextGift(), 50, 61);
		File.Delete(prefs);
	}

	[Fact]
	public void Costs_GrowBy8PercentAcrossARestartAndTooFewCoinsOpensTheInAppTab()
	{
		string prefs = Path.GetTempFileName();
		T2.Menu(true, prefs);
		T2.Go("Store", "BuyMagnet", "BuyMagnet", "BuyMagnet", "SoldierUpgrades", "Upgrade3", "Upgrade3");
		Assert.Equal(4000 - 500 - 540 - 583 - 18 - 19, PreferenceManager.getCoins());
		Assert.Equal("20", T2.Text("Upgrade3Cost"));
		T2.Menu(false, prefs);   // a restart: costs go on from the saved levels
		T2.Go("Store");
		Assert.Equal(new[] { "629", "400" }, new[] { T2.Text("MagnetCost"), T2.Text("SquadSpeedCost") });
		T2.Go("SoldierUpgrades");
		Assert.Equal("20", T2.Text("Upgrade3Cost"));

		PreferenceManager.addCoins(10 - PreferenceManager.getCoins());
		T2.Go("Upgrade1");
		Assert.True(T2.Shown("InAppPanel") && !T2.Shown("SoldierPanel"));
		T2.Go("TeamUpgrades", "BuyMedikit");
		Assert.True(T2.Shown("InAppPanel") && !T2.Shown("TeamPanel"));
		T2.Go("SoldierUpgrades", "NextSoldier", "NextSoldier", "NextSoldier", "Unlock");
		Assert.True(T2.Shown("InAppPanel") && !T2.Shown("SoldierPanel"));
		Assert.Equal(new[] { 10, 0, 6 }, new[] { PreferenceManager.getCoins(), PreferenceManager.getUnitLevel(GC.Player.SNIPER, GC.PlayerUpgrade.RANGE),
			PreferenceManager.getMedicSupport() });
		Assert.False(PreferenceManager.getUnitUnlocked(GC.Player.MEDICS));
		File.Delete(prefs);
	}

	[Fact]
	public void Adrenaline_FullAtTenMinutesSpeedsTheSquadAndDrainsOverHalfAnHourClosed()
	{
		T2.Menu();
		Host.Background();
		PreferenceManager.setAdrenalineValue(0.99f);   // 594 s played
		Host.Foreground();
		T2.Go("Play", "Start");
		Host.Run(6);
		Assert.Equal(1f, AdrenalineManager.AdrenalineValue);
		float notFull = Speed();
		T2.Go("Pause", "Retry");   // a new game with the bar full
		Assert.Equal("MainScene", EngineHost.CurrentScene);
		Assert.Equal(250, notFull, 0);
		Assert.Equal(260, Speed(), 0);

		Host.Background();
		Ago("gameclosetime", 15);
		Host.Foreground();
		Assert.InRange(AdrenalineManager.AdrenalineValue, 0.49f, 0.51f);
		Host.Background();
		Ago("gameclosetime", 31);
		Host.Foreground();
		Assert.Equal(0f, AdrenalineManager.AdrenalineValue);
	}

	[Fact]
	public void Billing_UnpaidAnswersChangeNothingAndApprovedPurchasesDeliver()
	{
		T2.Menu();
		T2.Go("Store", "InApp", "Offer1", "Offer2", "Offer3", "Offer4", "Offer5", "Offer6", "Offer7", "RemoveAds");
		Assert.Equal(4000, PreferenceManager.getCoins());
		Assert.False(PreferenceManager.getIsAdsRemoved());
		Prime31.GoogleIAB.ApproveForTest("cm3.00003");
		T2.Go("Offer3");
		Assert.Equal(10000, PreferenceManager.getCoins());
		Assert.Equal("10000", T2.Text("Coins"));
		Prime31.GoogleIAB.ApproveForTest("cm3.noads");
		T2.Go("RemoveAds");
		Assert.True(PreferenceManager.getIsAdsRemoved());
		MoPubAndroid.Requests.Clear();
		T2.Go("MainMenu", "Play", "Start", "Pause", "Menu", "Store", "MainMenu");
		Assert.DoesNotContain(MoPubAndroid.Requests, r => r == "showBanner True" || r.StartsWith("create") || r.Contains("Interstitial") || r == "initTapjoy");
		PlayerPrefs.DeleteAll();   // a reinstall: billing still knows the purchase, Restore brings it back
		T2.Go("Restore");
		Assert.True(PreferenceManager.getIsAdsRemoved());
	}

	[Fact]
	public void App42_FirstScoreSavedAfterNotFoundABetterOneEditedOnALaterStart()
	{
		string prefs = Path.GetTempFileName(), server = Path.GetTempFileName();
		T2.Menu(prefs: prefs, server: server);
		T2.Go("Play", "Survival");
		Assert.True(T2.Kill(2) && T2.Lose());
		string first = T2.End("Score");
		T2.Go("Facebook");   // signs in: no score for the player yet, so it is saved
		string id = PreferenceManager.getApp42UserScoreId();
		Assert.Equal(new[] { id + "=" + first }, Board.Of("10001"));
		Assert.Equal(new[] { "Local", first }, T2.Row(0));

		T2.Menu(prefs: prefs, server: server);   // a later start edits the score id saved in the preferences
		T2.Go("Play", "Survival");
		Assert.True(T2.Kill(int.Parse(first) / 10 + 2) && T2.Lose());
		string better = T2.End("Score");
		T2.Go("Facebook");
		Assert.Equal(new[] { id + "=" + better }, Board.Of("10001"));   // edited, not added
		Assert.Equal(new[] { "Local", better }, T2.Row(0));
		Assert.Equal(int.Parse(better), PreferenceManager.getSurvivalBestScore());
	}
}
