// The MainScene builder: "_root" (ObjectHandler, PlayerControlScript, SoundManager), the map with the squad's leader and
// the unit spawner, the camera with the HUD (buttons, bars, joysticks, pause and level screens, gameplay tutorial),
// the enemy spawner and the two bosses. Values are chosen so that a level plays through in a few minutes.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Four corner points each; enemies come in from farther out (±700, ±450) than strays appear
	/// (±500, ±350).
	/// </summary>
	static readonly Vector2[] UnitSpawns = { new Vector2(-500, 350), new Vector2(500, 350), new Vector2(-500, -350), new Vector2(500, -350) };
	static readonly Vector2[] EnemySpawns = { new Vector2(-700, 450), new Vector2(700, 450), new Vector2(-700, -450), new Vector2(700, -450) };

	/// <summary>
	/// Order matters here: kept objects and prefabs must exist before anything reads them, each
	/// root is made inactive by Make.Root, and Make.Activate at the very end turns them on only
	/// after all fields are wired.
	/// </summary>
	static void MainScene()
	{
		EnsureKept();
		Prefabs.Ensure();
		GameObject root = Make.Root("_root");
		ObjectHandler oh = root.AddComponent<ObjectHandler>();
		PlayerControlScript pc = root.AddComponent<PlayerControlScript>();
		SoundManager sm = root.AddComponent<SoundManager>();
		// Each public AudioSource field of SoundManager gets its own AudioSource on the root;
		// fields of other types are left alone.
		foreach (FieldInfo f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioSource)) f.SetValue(sm, Make.Sound(root));

		// the map: the squad's leader and the unit spawner live under "Units", where recruited strays join
		GameObject map = Make.Root("Map");
		// At z 10, the background lies behind the units and pictures, which sit at z 0 or less.
		Make.Pic(map, "Background", 0, 0, 10).AddComponent<ScreenResolutionHandler>();
		GameObject units = Make.Child(map, "Units");
		GameObject leaderGo = Make.Child(units, "Leader");
		leaderGo.tag = "unit";
		// The leader is dressed like the store soldiers but built in place under Units, with cost
		// 0 and its own values.
		UnitScript leader = Prefabs.Dress<UnitScript>(leaderGo, GC.Player.WWII_SOLDIER, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.ATTACK, GC.PlayerUpgrade.RANGE, 0);
		leader.isLeader = true;
		leader.health = leader.currentHealth = 30;
		// Unlike the store prefabs, whose triggers start off, the leader's Cannon is on from the
		// start.
		Prefabs.Gun(leader, Cannon.BulletPattern.Follow, 350, 5, 0.3f, 10, true);

		GameObject spawnerGo = Make.Child(units, "UnitSpawner");
		// The spawn points are children named UnitSpawn1 to UnitSpawn4, made before the spawner
		// component is added.
		for (int i = 0; i < UnitSpawns.Length; i++) Make.Child(spawnerGo, "UnitSpawn" + (i + 1), UnitSpawns[i].x, UnitSpawns[i].y);
		UnitSpawnerScript us = spawnerGo.AddComponent<UnitSpawnerScript>();
		us.oHandler = oh;
		us.maxSpawed = 10;
		us.SPAWNTIME = 10;
		// These are copies of the arrays, so changes to the spawner's own arrays leave the shared
		// ones in Prefabs as they are; the prefab objects in them are still shared.
		us.prefabUnit = (UnitBase[])Prefabs.Soldiers.Clone();
		us.prefabProbs = (int[])Prefabs.SoldierWeights.Clone();
		us.prefabIndicator = Prefabs.Indicator;
		GameObject injection = Make.Pic(units, "Injection", 0, 0, -2, false);
		us.MedicHelp = injection.AddComponent<Injection>();
		us.MedicHelp.spriteAniamtor = Make.Anim(injection);

		// the camera, with edge colliders round the view (IndicatorScript casts at them) behind the HUD
		GameObject cam = MainCamera();
		cam.AddComponent<CameraSmoothFollow>().cameraTarget = leaderGo;
		float hw = Host.ViewHalfWidth, hh = Host.ViewHalfHeight;
		// Each edge is 20 thick and centred 10 beyond the view border, so its inner face lies on
		// the border; the long sides are 40 longer than the view, so the four edges overlap at the
		// corners.
		Make.Box(Make.Child(cam, "EdgeLeft", -hw - 10, 0, 200), 20, hh * 2 + 40);
		Make.Box(Make.Child(cam, "EdgeRight", hw + 10, 0, 200), 20, hh * 2 + 40);
		Make.Box(Make.Child(cam, "EdgeTop", 0, hh + 10, 200), hw * 2 + 40, 20);
		Make.Box(Make.Child(cam, "EdgeBottom", 0, -hh - 10, 200), hw * 2 + 40, 20);

		// The HUD is a child of the camera, so its local positions are view coordinates and it
		// moves with the camera.
		GameObject hud = Make.Child(cam, "HUD");
		HUDScript h = hud.AddComponent<HUDScript>();
		h.unitSpawner = us;
		// The top row sits at y 215 and runs from left to right: coins, kill count, kill bar,
		// spawn bar and spawn count, with pause at the right.
		h.coinsCount = Make.Text(hud, "CoinsCount", -330, 215);
		h.enemyKillCount = Make.Text(hud, "KillCount", -200, 215);
		h.enemySpawnCount = Make.Text(hud, "SpawnCount", 200, 215);
		h.KillBarBg = Make.Pic(hud, "KillBarBg", -80, 215);
		h.enemyKillBar = Make.Pic(h.KillBarBg, "KillBar");
		h.enemySpawnBar = Make.Pic(hud, "SpawnBar", 80, 215);
		h.btnPause = Make.Button(hud, "Pause", 350, 200);
		h.btnAirstrike = Make.Button(hud, "Airstrike", 340, -190);
		Make.Sound(h.btnAirstrike.gameObject);
		h.airstrikeCount = Make.Text(h.btnAirstrike.gameObject, "AirstrikeCount", 0, -30);
		h.airstrike = Make.Child(hud, "AirstrikeRun").AddComponent<AirstrikeScript>();
		h.airstrikeOverlay = Make.Pic(h.btnAirstrike.gameObject, "AirstrikeOverlay", 0, 0, -1, false);
		GameObject timer = Make.Child(h.btnAirstrike.gameObject, "AirstrikeTimer", 0, 0, -2);
		// Twenty-four hidden segments are made as children before CircularTimerScript is added to
		// their parent.
		for (int i = 0; i < 24; i++) Make.Pic(timer, "Segment" + i, 0, 0, 0, false);
		h.airstrikeTimer = timer.AddComponent<CircularTimerScript>();
		h.airstrikeTimer.time = 10;
		h.btnMedic = Make.Button(hud, "Medic", 230, -190);
		Make.Sound(h.btnMedic.gameObject);
		h.MedicsCount = Make.Text(h.btnMedic.gameObject, "MedicsCount", 0, -30);
		// The width and height are spelled out only to reach the last argument: the Suicider
		// button starts inactive.
		h.btnSuicider = Make.Button(hud, "Suicider", 120, -190, null, null, 80, 40, false);
		h.SuiciderCount = Make.Text(h.btnSuicider.gameObject, "SuiciderCount", 0, -30);

		GameObject controller = h.Controller = Make.Child(hud, "Controller", -300, -150);
		UMJDemo_Joystick move = Make.Pic(controller, "MovementJoystick").AddComponent<UMJDemo_Joystick>();
		// Joystick positions are in screen pixels, not world units: the rotation stick mirrors the
		// movement stick across the screen width, so a centre at x 100 on an 800-wide screen gives
		// 700.
		move.JSK_DefaultPosition = move.JSK_CurrentPosition = Host.StickCentre;
		UMJDemo_Joystick turn = Make.Pic(controller, "RotationJoystick", 600, 0).AddComponent<UMJDemo_Joystick>();
		turn.JSK_DefaultPosition = turn.JSK_CurrentPosition = new Vector3(Screen.width - Host.StickCentre.x, Host.StickCentre.y, 0);

		// The pause, fail and complete screens all start hidden and are reached through
		// HUDScript's fields.
		GameObject pause = h.PauseScreen = Make.Child(hud, "PauseScreen", 0, 0, -5, false);
		Make.Backdrop(pause);
		PauseScript ps = pause.AddComponent<PauseScript>();
		ps.HUD = h;
		ps.btnMenu = Make.Button(pause, "Menu", -180, 130, null, null, 120, 50);
		ps.btnResume = Make.Button(pause, "Resume", 0, 130, null, null, 120, 50);
		ps.btnRetry = Make.Button(pause, "Retry", 180, 130, null, null, 120, 50);
		ps.AirStrikeSprite = Make.Art("AirStrikeHint");
		ps.MediKitsSprite = Make.Art("MediKitsHint");
		ps.AdrenalineSprite = Make.Art("AdrenalineHint");
		ps.GiftSprite = Make.Art("GiftHint");
		ps.HintPanel = Make.Child(pause, "HintPanel", 0, -20, -1);
		// Three hint rows at y 20, -40 and -100 (80 - i × 60), each with an icon and a text that
		// no field keeps.
		for (int i = 1; i <= 3; i++)
		{
			GameObject hint = Make.Child(ps.HintPanel, "Hint" + i, 0, 80 - i * 60);
			Make.Pic(hint, "Icon", -250, 0);
			Make.Text(hint, "Text", 0, 0);
		}

		GameObject fail = h.LevelFailScreen = Make.Child(hud, "LevelFailScreen", 0, 0, -6, false);
		Make.Backdrop(fail);
		LevelFailScript lf = fail.AddComponent<LevelFailScript>();
		lf.HUD = h;
		lf.btnMenu = Make.Button(fail, "FailMenu", -100, -100);
		lf.btnRetry = Make.Button(fail, "FailRetry", 100, -100);
		GameObject done = h.LevelCompleteScreen = Make.Child(hud, "LevelCompleteScreen", 0, 0, -6, false);
		Make.Backdrop(done);
		LevelCompleteScript lc = done.AddComponent<LevelCompleteScript>();
		lc.HUD = h;
		lc.btnMenu = Make.Button(done, "CompleteMenu", -150, -100);
		lc.btnRetry = Make.Button(done, "CompleteRetry", 0, -100);
		lc.btnNext = Make.Button(done, "CompleteNext", 150, -100);
		h.levelCompletePrefab = Prefabs.LevelEnd;

		// the first-play tutorial, in front of the HUD: its blockers are colliders over the HUD buttons
		GameObject tutGo = Make.Child(hud, "Tutorial", 0, 0, -10);
		TutorialScript tut = tutGo.AddComponent<TutorialScript>();
		tut.objectHandler = oh;
		// Tutorial and HUD both sit at x 0, y 0 under hud, so copying the button's local position
		// puts the blocker right over the button.
		tut.airstrikeBlocker = Blocker(tutGo, "AirstrikeBlocker", h.btnAirstrike);
		tut.medicBlocker = Blocker(tutGo, "MedicBlocker", h.btnMedic);
		tut.suicideBlocker = Blocker(tutGo, "SuicideBlocker", h.btnSuicider);
		tut.iconBlocker = Blocker(tutGo, "IconBlocker", h.btnPause);
		tut.Joystick = controller;
		tut.spawnerBar = h.enemySpawnBar.GetComponent<SpriteRenderer>();
		tut.airstrikeButton = h.btnAirstrike.gameObject;
		tut.medicButton = h.btnMedic.gameObject;
		tut.welcomeComponent = Note(tutGo, "TutWelcome", "Welcome, commander! Guard the payday");
		tut.movementComponent = Note(tutGo, "TutMovement", "Move your squad with the joystick");
		tut.heroSprite = Make.Pic(tut.movementComponent, "TutHero", -200, 0).GetComponent<SpriteRenderer>();
		tut.enemyKillComponent = Note(tutGo, "TutKillEnemy", "An enemy! Get close: your soldiers shoot by themselves");
		tut.coinComponent = Note(tutGo, "TutCollectCoin", "Pick up the coins he dropped");
		tut.killMoreEnemiesComponent = Note(tutGo, "TutKillMore", "Kill three more enemies");
		tut.unitSpawnerComponent = Note(tutGo, "TutSpawnBar", "Kills fill the bar that calls a new soldier");
		tut.killToSpawnComponent = Note(tutGo, "TutKillToSpawn", "Kill one more enemy to call a soldier");
		tut.getToUnit = Note(tutGo, "TutGetToUnit", "Walk to the new soldier to recruit him");
		tut.airStrikeComponent = Note(tutGo, "TutAirstrike", "Too many! Call the airstrike");
		tut.medicComponent = Note(tutGo, "TutMedic", "Heal your squad with a medikit");
		tut.tutorialCompleteComponent = Note(tutGo, "TutComplete", "Tutorial complete! Off to the store");
		tut.coinArrow = Make.Pic(tutGo, "CoinArrow", 0, 0, 0, false);

		// ObjectHandler and PlayerControlScript both point at the leader's object, not at a
		// prefab.
		oh.currentPlayer = leaderGo;
		oh.CoinPrefab = Prefabs.Coin;
		oh.ExplosionPrefab = Prefabs.Explosion;
		oh.ButtonSuicider = h.btnSuicider.gameObject;
		oh.HUD = h;
		oh.unitSpawner = us;
		oh.tutorialScript = tut;
		pc.playerObject = leaderGo;
		pc.MovementJs = move;
		pc.RotationJs = turn;
		pc.playerSpeed = 250;
		pc.playerRotation = 1;
		pc.GameSound = Make.Sound(root);
		pc.cam = cam.GetComponent<Camera>();

		GameObject es = Make.Root("EnemySpawner");
		for (int i = 0; i < EnemySpawns.Length; i++) Make.Child(es, "EnemySpawn" + (i + 1), EnemySpawns[i].x, EnemySpawns[i].y);
		// The spawner is stored on ObjectHandler and also kept here for the settings below.
		EnemySpawnerScript spawner = oh.enemySpawner = es.AddComponent<EnemySpawnerScript>();
		spawner.enemyPrefabs = (EnemyUnitScript[])Prefabs.Enemies.Clone();
		spawner.spawnInterval = 1.5f;
		// With these values a level has 4 + (level - 1) × 2 enemies before the boss, so 4 at level
		// 1 and 8 at level 3, with no more than 6 on the field at once.
		spawner.baseEnemiesInLevel = 4;
		spawner.enemiesPerLevel = 2;
		spawner.maxEnemiesOnField = 6;
		// The bosses are roots made with active false, so Make.Activate leaves them off.
		spawner.bossOne = BossOne();
		spawner.bossTwo = BossTwo();
		// This call must stay last: it turns on every root made above except the two bosses.
		Make.Activate();
	}

	/// <summary>
	/// The blocker is 90 × 50, a little larger than the default 80 × 40 button it covers.
	/// </summary>
	static BoxCollider Blocker(GameObject parent, string name, tk2dUIItem over)
	{
		Vector3 p = over.transform.localPosition;
		return Make.Box(Make.Child(parent, name, p.x, p.y, 0), 90, 50);
	}

	static GameObject BossBody(string name)
	{
		// The bosses wait inactive at y 600 as scene roots, not as pooled prefabs.
		GameObject go = Make.Root(name, 0, 600, 0, false);
		go.tag = "enemy";
		Make.Box(go, 100, 120);
		go.AddComponent<Rigidbody>();
		Make.Look(go);
		Make.Sound(go);
		Make.Pic(go, "HealthBar", 0, 80);
		Make.Pic(go, "Explosion", 0, 0, -1, false);
		return go;
	}

	static BossOneScript BossOne()
	{
		GameObject go = BossBody("BossOne");
		BossOneScript b = go.AddComponent<BossOneScript>();
		// FindChild fetches the health bar that BossBody made, since BossBody returns only the
		// root.
		b.greenBar = Make.Pic(go.transform.FindChild("HealthBar").gameObject, "GreenBar");
		b.gunObject1 = Make.Child(go, "Gun1", -30, 10);
		b.gunObject2 = Make.Child(go, "Gun2", 30, 10);
		// Passing null leaves unitCannon unset; Boss One keeps its two guns in its own fields.
		b.unitCannon1 = Prefabs.EnemyGun(b.gunObject1, null, Cannon.BulletPattern.Follow, 1, 0.8f);
		b.unitCannon2 = Prefabs.EnemyGun(b.gunObject2, null, Cannon.BulletPattern.RPG, 1, 1.5f);
		b.gunSprite = Make.Pic(b.gunObject1, "GunSprite");
		b.spriteAnimator = Make.Anim(go);
		b.damageSprite = Make.Pic(go, "Damage", 0, 0, -1, false);
		b.health = 100;
		b.coinsOnKill = 30;
		b.UnlockLevel = 1;
		b.TimeWaitToMove = 2;
		b.easeType = LeanTweenType.linear;
		return b;
	}

	static Boss2Script BossTwo()
	{
		GameObject go = BossBody("BossTwo");
		Boss2Script b = go.AddComponent<Boss2Script>();
		b.greenBar = Make.Pic(go.transform.FindChild("HealthBar").gameObject, "GreenBar");
		b.gunObject = Make.Child(go, "Gun", 20, 10);
		b.gunSprite = Make.Pic(b.gunObject, "GunSprite");
		b.spriteAnimator = Make.Anim(go);
		b.damageSprite = Make.Pic(go, "Damage", 0, 0, -1, false);
		// Boss Two passes itself, so its single gun becomes its unitCannon.
		Prefabs.EnemyGun(b.gunObject, b, Cannon.BulletPattern.Tank, 2, 1.5f);
		b.health = 150;
		b.coinsOnKill = 40;
		b.UnlockLevel = 2;
		b.TimeWaitToMove = 2;
		b.grenadePrefab = Prefabs.EnemyGrenade;
		b.GrenadeArm = Make.Pic(go, "Arm", -20, 20);
		b.startDelay = 1;
		b.throwInterval = 3;
		b.range = 400;
		b.impactArea = 1.5f;
		b.isTriggerOn = true;
		b.triggerOnInterval = 4;
		b.triggerOffInterval = 1;
		return b;
	}
}
