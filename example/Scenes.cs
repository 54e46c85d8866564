// Scene builders registered with EngineHost for every scene the code loads by name: SplashScene (first), StartScene,
// StoreScene and WaitScene here, MainScene in ScenesMain.cs. Each makes the scene's objects with the game's own scripts,
// their inspector fields wired as the scene would have them; the art is blank placeholders.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Host.Start calls this on every start before it loads SplashScene; each name here is the one
	/// a LoadScene call must use.
	/// </summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("SplashScene", Splash);
		EngineHost.RegisterScene("StartScene", StartMenu);
		EngineHost.RegisterScene("MainScene", MainScene);
		EngineHost.RegisterScene("StoreScene", Store);
		EngineHost.RegisterScene("WaitScene", Wait);
	}

	/// <summary>
	/// At z -300 the camera is in front of every object the builders make; orthographicSize 240
	/// gives a 480-unit view height, and the MainCamera tag is how Host.Blocked finds it.
	/// </summary>
	static GameObject MainCamera(float x = 0, float y = 0)
	{
		GameObject cam = Make.Root("Main Camera", x, y, -300);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = Host.ViewHalfHeight;
		return cam;
	}

	// The objects kept across scenes, made at the splash, each only if it is not already there.
	public static void EnsureKept()
	{
		// Every builder calls this, so whichever scene loads first makes these objects and later
		// loads find them by name and add nothing.
		if (!Exists("InAppHandler")) Make.Root("InAppHandler").AddComponent<InAppHandler>();
		if (!Exists("UpsightAdmanager"))
		{
			UpsightAdmanager ads = Make.Root("UpsightAdmanager").AddComponent<UpsightAdmanager>();
			ads.androidAppToken = ads.iosAppToken = "upsight-app-token";
			ads.androidAppSecret = ads.iosAppSecret = "upsight-app-secret";
		}
		if (!Exists("AdrenalineManager")) Make.Root("AdrenalineManager").AddComponent<AdrenalineManager>();
		if (!Exists("App42Leaderboard"))
		{
			GameObject board = Make.Root("App42Leaderboard");
			// The tag is set while the root is still inactive, so it is in place before the
			// leaderboard's Awake and OnEnable run at Activate.
			board.tag = "SurvivalLeaderboard";
			board.AddComponent<App42Leaderboard>();
		}
		if (!Exists("GameFacebook")) Make.Root("GameFacebook").AddComponent<GameFacebook>();
	}

	static bool Exists(string name)
	{
		return EngineHost.SceneObjects().Any(go => go != null && go.name == name);
	}

	static void Splash()
	{
		EnsureKept();
		MainCamera();
		GameObject splash = Make.Root("SplashScreen");
		splash.AddComponent<SplashScreenHandler>();
		Make.Pic(splash, "Logo").AddComponent<LogoGlare>();
		// Turns on every root made since the last Activate, in the order made: on the first load
		// the kept objects, then the camera, then the splash.
		Make.Activate();
	}

	static void StartMenu()
	{
		EnsureKept();
		GameObject cam = MainCamera();
		GameObject menu = Make.Root("StartScene");
		StartScene s = menu.AddComponent<StartScene>();
		GameObject main = Make.Root("MainMenu");
		// At x 1000 the mode buttons fail Host.Blocked's view test (|1000 - 0| > 400 × 1 + 1 with
		// xScale 1) and read as off screen until the camera is within about 400 of them.
		GameObject modes = Make.Root("ModeSelect", 1000, 0);
		s.camera = cam;
		s.mainPostion = main.transform;
		s.modeSelectPosition = modes.transform;
		// A button with a target sends its method name to the StartScene object when clicked;
		// Store has none and is reached only through s.storeBtn.
		Make.Button(main, "Play", 0, -40, menu, "onPlayButtonClicked", 160, 60);
		s.storeBtn = Make.Button(main, "Store", -250, -180);
		s.reStoreBtn = Make.Button(main, "Restore", 250, -180, menu, "onRestoreBtnClicked");
		s.soundButton = Make.Button(main, "Sound", 340, 190, menu, "onSoundPressed").GetComponent<SpriteRenderer>();
		s.soundSprites = new Sprite[] { Make.Art("SoundOn"), Make.Art("SoundOff") };
		Make.Button(modes, "Start", -150, -40, menu, "onStartBtnClicked", 160, 60);
		Make.Button(modes, "Survival", 150, -40, menu, "onSurvivalBtnClicked", 160, 60);
		Make.Button(modes, "Back", -340, 190, menu, "onBackToMainButtonClicked");
		s.Gun = Make.Anim(Make.Pic(main, "Gun", 0, 100));
		// The flash and shells start inactive under the active MainMenu root, so they show only
		// once a script sets them active.
		s.Fire = Make.Pic(main, "Fire", 80, 100, -1, false);
		s.bullet1 = Make.Pic(main, "Shell1", 20, 80, -1, false);
		s.bullet2 = Make.Pic(main, "Shell2", 30, 70, -1, false);
		s.bullet3 = Make.Pic(main, "Shell3", 40, 60, -1, false);
		s.bullet4 = Make.Pic(main, "Shell4", 50, 50, -1, false);
		s.shellSound = Make.Sound(menu);
		s.fireSound = Make.Sound(menu);
		s.MenuMusic = Make.Sound(menu);
		Make.Root("DailyGiftManager").AddComponent<DailyGiftManager>();
		Make.Activate();
	}

	static void Wait()
	{
		EnsureKept();
		MainCamera();
		GameObject wait = Make.Root("WaitScene");
		wait.AddComponent<WaitScene>();
		Make.Text(wait, "Loading", 0, 0, "Loading...");
		Make.Activate();
	}

	/// <summary>
	/// A tab is a button with no message; its Selected child is active only on the chosen tab, and
	/// its child named text shows in Host.Show under the parent's name, as TeamUpgrades/text=TEAM.
	/// </summary>
	static tk2dUIItem Tab(GameObject parent, string name, string label, float x, bool selected)
	{
		tk2dUIItem tab = Make.Button(parent, name, x, 200, null, null, 200, 40);
		Make.Pic(tab.gameObject, "Selected", 0, 0, -1, selected);
		Make.Text(tab.gameObject, "text", 0, 0, label);
		return tab;
	}

	/// <summary>
	/// The panel starts inactive; its text child is named after it, such as TutWelcomeText, and
	/// sits at the panel's origin.
	/// </summary>
	static GameObject Note(GameObject parent, string name, string text, float y = 120)
	{
		GameObject panel = Make.Child(parent, name, 0, y, 0, false);
		Make.Text(panel, name + "Text", 0, 0, text);
		return panel;
	}

	static void Store()
	{
		EnsureKept();
		// Runs before Prefabs.Soldiers is read for the soldier panel and list below.
		Prefabs.Ensure();
		MainCamera();
		GameObject store = Make.Root("Store");
		StoreMain main = store.AddComponent<StoreMain>();
		StoreScene scene = Make.Root("StoreScene").AddComponent<StoreScene>();
		// MainMenu carries no message, so its click reaches the game only through the MainMEnuBtn
		// field; Play sends onPlayButtonClick to the Store root that holds StoreMain.
		scene.MainMEnuBtn = Make.Button(store, "MainMenu", -340, -200);
		main.PlayButton = Make.Button(store, "Play", 340, -200, store, "onPlayButtonClick");
		main.coinsValue = Make.Text(store, "Coins", 0, -200);
		main.TeamUpgradesbtn = Tab(store, "TeamUpgrades", "TEAM", -250, true);
		main.SoldierUpgradesbtn = Tab(store, "SoldierUpgrades", "SOLDIERS", 0, false);
		main.InAppbtn = Tab(store, "InApp", "COINS", 250, false);
		// Only the team panel starts active, matching TEAM being the selected tab.
		GameObject team = main.teamUpgradesPanel = Make.Child(store, "TeamPanel");
		GameObject soldiers = main.soldierUpgradesPanel = Make.Child(store, "SoldierPanel", 0, 0, 0, false);
		GameObject inApp = main.InAppPanel = Make.Child(store, "InAppPanel", 0, 0, 0, false);

		TeamUpgradePAnel t = team.AddComponent<TeamUpgradePAnel>();
		t.mainStore = main;
		t.MagnetCost = 500;
		t.SquadSpeedCost = 400;
		t.AirStrikeCost = 300;
		t.MediKitCost = 200;
		t.BuyMagnitBtn = Make.Button(team, "BuyMagnet", -300, 40, null, null, 120, 60);
		t.MagnetValue = Make.Text(team, "MagnetLevel", -300, -10);
		t.MagnetCostText = Make.Text(team, "MagnetCost", -300, -40);
		t.BuyAirStrikeBtn = Make.Button(team, "BuyAirstrike", -100, 40, null, null, 120, 60);
		t.AirStrikeCount = Make.Text(team, "AirstrikesOwned", -100, -10);
		t.AirStrikeCostText = Make.Text(team, "AirstrikeCost", -100, -40);
		t.BuyMedicBtn = Make.Button(team, "BuyMedikit", 100, 40, null, null, 120, 60);
		t.medicCount = Make.Text(team, "MedikitsOwned", 100, -10);
		t.MedicCostText = Make.Text(team, "MedikitCost", 100, -40);
		t.BuySquadeSpeedBtn = Make.Button(team, "BuySquadSpeed", 300, 40, null, null, 120, 60);
		t.squadeSpeedValue = Make.Text(team, "SquadSpeedLevel", 300, -10);
		t.SquadeSpeedCostText = Make.Text(team, "SquadSpeedCost", 300, -40);
		t.squadeSpreadValue = Make.Text(team, "SquadSpread", 300, -70);

		// the soldier list (UpgradeSoldier buttons) beside the upgrade panel; a list button hides the list and opens that soldier
		GameObject list = Make.Child(soldiers, "SoldierList", -280, 0);
		GameObject pg = Make.Child(soldiers, "PlayerUpgradePanel", 100, 0);
		PlayerUpgradePanel p = pg.AddComponent<PlayerUpgradePanel>();
		p.storeMain = main;
		// Clone gives the panel its own array, so changing its entries leaves Prefabs.Soldiers as
		// it was; the UnitBase objects themselves are shared.
		p.unitsPrefabs = (UnitBase[])Prefabs.Soldiers.Clone();
		// One placeholder sprite per prefab, named after it, at the same index as in unitsPrefabs.
		p.unitSprites = Prefabs.Soldiers.Select(u => Make.Art(u.name)).ToArray();
		p.title = Make.Text(pg, "SoldierName", 0, 150);
		p.soldierUnit = Make.Pic(pg, "SoldierPicture", 0, 90).GetComponent<SpriteRenderer>();
		p.backBtn = Make.Button(pg, "SoldierBack", 220, 150);
		p.PrevSoldierBtn = Make.Button(pg, "PrevSoldier", -150, 90);
		p.nextSoldierBtn = Make.Button(pg, "NextSoldier", 150, 90);
		GameObject ups = p.upgradePanel = Make.Child(pg, "UpgradeButtons", 0, -20);
		p.upgradeType1Btn = Make.Button(ups, "Upgrade1", -120, 0, null, null, 100, 40);
		p.upgradeType2Btn = Make.Button(ups, "Upgrade2", 0, 0, null, null, 100, 40);
		p.upgradeType3Btn = Make.Button(ups, "Upgrade3", 120, 0, null, null, 100, 40);
		p.type1Upgrade = Make.Text(ups, "Upgrade1Name", -120, 30);
		p.type2Upgrade = Make.Text(ups, "Upgrade2Name", 0, 30);
		p.type3Upgrade = Make.Text(ups, "Upgrade3Name", 120, 30);
		p.costType1Text = Make.Text(ups, "Upgrade1Cost", -120, -30);
		p.costType2Text = Make.Text(ups, "Upgrade2Cost", 0, -30);
		p.costType3Text = Make.Text(ups, "Upgrade3Cost", 120, -30);
		p.type1UpgradeLevel = Make.Pic(ups, "Upgrade1Bar", -120, -55);
		p.type2UpgradeLevel = Make.Pic(ups, "Upgrade2Bar", 0, -55);
		p.type3UpgradeLevel = Make.Pic(ups, "Upgrade3Bar", 120, -55);
		// The layer's local z -5 puts LockCover at world z -5, while the upgrade buttons sit at
		// -1; Host.Blocked takes the hit with the lowest z, so while this layer is active Press
		// Upgrade1 answers "covered by LockCover". The 360-wide cover spans x -180 to 180 and so
		// reaches all three buttons at -120, 0 and 120.
		GameObject locked = p.lockStateLayer = Make.Child(pg, "LockLayer", 0, -20, -5);
		Make.Box(Make.Pic(locked, "LockCover"), 360, 100);   // covers the upgrade buttons while the soldier is locked
		// The cover spans y -70 to 30 in the panel, so the Unlock button at -110, 40 high, lies
		// below it and is not covered.
		p.UnlockSoldierBtn = Make.Button(locked, "Unlock", 0, -110);
		p.unlockCostText = Make.Text(locked, "UnlockCost", 0, -140);
		// One list button per soldier, 32 apart from y 150: the first at 150, the fifth at 22,
		// each 28 high so they do not overlap.
		for (int i = 0; i < Prefabs.Soldiers.Length; i++)
		{
			UnitBase u = Prefabs.Soldiers[i];
			tk2dUIItem b = Make.Button(list, "Upgrade" + u.name, 0, 150 - i * 32, null, null, 140, 28);
			UpgradeSoldier us = b.gameObject.AddComponent<UpgradeSoldier>();
			us.upgradeBtn = b;
			us.soldierType = u.type;
			us.playerPrefab = u;
			us.playerUpgradePanel = p;
			us.levels = Make.Pic(b.gameObject, "Levels", 50, 0);
		}

		InAppScreenHandler shop = inApp.AddComponent<InAppScreenHandler>();
		shop.mainStore = main;
		// Seven offers from x -300 to 300 in steps of 100; button i sends Offer{i}Selected, so
		// Offer1 sends Offer1Selected, to the InAppPanel object holding InAppScreenHandler.
		for (int i = 1; i <= 7; i++)
			Make.Button(inApp, "Offer" + i, -300 + (i - 1) * 100, 60, inApp, "Offer" + i + "Selected");
		Make.Button(inApp, "RemoveAds", -100, -60, inApp, "removeAdsSelected", 120, 40);
		Make.Button(inApp, "InAppBack", 100, -60, inApp, "BackButtonPressed", 120, 40);

		// the first-visit tutorial: it switches off every button's collider but the one it points at
		GameObject tutGo = Make.Root("StoreTutorial", 0, 0, -50);
		StoreTutorial st = tutGo.AddComponent<StoreTutorial>();
		// The tutorial gets the BoxColliders that Make.Box added, not the tk2dUIItems; a disabled
		// one makes Host.Blocked report its button as disabled.
		st.cTeamUpgrade = main.TeamUpgradesbtn.GetComponent<BoxCollider>();
		st.cSoldierUpgrade = main.SoldierUpgradesbtn.GetComponent<BoxCollider>();
		st.cBuyCoin = main.InAppbtn.GetComponent<BoxCollider>();
		st.bMedKit = t.BuyMedicBtn.GetComponent<BoxCollider>();
		st.mAdrenaline = t.BuySquadeSpeedBtn.GetComponent<BoxCollider>();
		st.bMagnet = t.BuyMagnitBtn.GetComponent<BoxCollider>();
		st.bAirStrike = t.BuyAirStrikeBtn.GetComponent<BoxCollider>();
		st.bRange = p.upgradeType1Btn.GetComponent<BoxCollider>();
		st.bHealth = p.upgradeType2Btn.GetComponent<BoxCollider>();
		st.bAccuracy = p.upgradeType3Btn.GetComponent<BoxCollider>();
		st.rightArrow = p.nextSoldierBtn.GetComponent<BoxCollider>();
		st.leftArrow = p.PrevSoldierBtn.GetComponent<BoxCollider>();
		st.backCollider = scene.MainMEnuBtn.GetComponent<BoxCollider>();
		st.btnPlay = main.PlayButton.GetComponent<BoxCollider>();
		st.Welcome = Note(tutGo, "TutWelcome", "Welcome to the store: spend your coins on upgrades", 0);
		st.btnContinue = Make.Button(st.Welcome, "Continue", 0, -130);
		st.AirstrikeUpgrade = Note(tutGo, "TutBuyAirstrike", "Buy an airstrike");
		st.arrow = Make.Pic(st.AirstrikeUpgrade, "AirstrikeArrow", -100, -30);
		st.letsUpgradeStats = Note(tutGo, "TutSoldiers", "Now let's upgrade your soldiers");
		st.statsArrow = Make.Pic(st.letsUpgradeStats, "SoldiersArrow", 0, 50);
		st.changeSoldierPanel = Note(tutGo, "TutNextSoldier", "Pick the next soldier");
		st.changeSoldierArrow = Make.Pic(st.changeSoldierPanel, "NextSoldierArrow", 250, -30);
		st.upgradeStatPanel = Note(tutGo, "TutUpgradeStat", "Upgrade his first stat");
		st.upgradeStatArrow = Make.Pic(st.upgradeStatPanel, "UpgradeArrow", -20, -140);
		st.TutorialCompletePanel = Note(tutGo, "TutStoreDone", "Well done! Back to the menu", 0);
		st.btnBacktoMenu = Make.Button(st.TutorialCompletePanel, "BackToMenu", 0, -130);
		// No root here is kept off, so this turns on the store, StoreScene and tutorial roots, and
		// any kept objects made above, only after every field is set.
		Make.Activate();
	}
}
