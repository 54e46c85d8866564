// The prefabs the scripts instantiate or pool (soldiers, enemies, bullets, grenades, coins, explosions, mines, the indicator,
// the level-end screen), built once as prefab objects of the stand-in and rebuilt after EngineHost.Reset.
using UnityEngine;

/// <summary>
/// All fields are filled together by Ensure, which Scenes.MainScene calls before it reads any of
/// them; Gun and EnemyGun copy Bullet into each Cannon they make.
/// </summary>
public static class Prefabs
{
	public static PlayerBullet Bullet;
	public static CoinScript Coin;
	public static ExplosionScript Explosion;
	public static Mine Mine;
	public static IndicatorScript Indicator;
	public static GrenadeScript Grenade, EnemyGrenade;
	public static UnitBase[] Soldiers;           // store order: Sniper, Rifle, Shotgun, Medic, RPG, Engineer, Grenadier, FlameThrower, MG, Suicider
	/// <summary>
	/// Pairs with Soldiers by index, so both must keep ten entries in the same order; the weights
	/// add up to 126, with Rifle's 25 the largest and Medic's 5 the smallest.
	/// </summary>
	public static int[] SoldierWeights = { 20, 25, 20, 5, 10, 10, 10, 8, 8, 10 };
	public static EnemyUnitScript[] Enemies;     // soldier, tank, grenadier
	public static LevelCompleteFailSCript LevelEnd;

	/// <summary>
	/// Builds in dependency order: Bullet first because Gun and EnemyGun read it, Mine before
	/// MakeEngineer, and both grenades before MakeGrenadier and the enemy grenadier, which store
	/// them; calling it again while Bullet still exists does nothing.
	/// </summary>
	public static void Ensure()
	{
		// Bullet is the only field checked, so once it is gone every other prefab is built anew as
		// well.
		if (Bullet != null) return;   // a destroyed prefab compares equal to null

		Bullet = Make.Prefab("Bullet").AddComponent<PlayerBullet>();
		Make.Box(Bullet.gameObject, 10, 10);
		Bullet.sprite = Make.Look(Bullet.gameObject);
		Bullet.patternSprites = new Sprite[0];
		Bullet.duration = 1.5f;

		// Each gets its tag, a square collider of the given side and a blank sprite before its
		// script is added.
		Coin = Thing<CoinScript>("Coin", "coin", 30);
		Explosion = Thing<ExplosionScript>("Explosion", "Explosion", 120);
		Mine = Thing<Mine>("Mine", "Mine", 40);

		Indicator = Make.Prefab("Indicator").AddComponent<IndicatorScript>();
		// The arrow is a child picture, and the script keeps that child's renderer rather than one
		// on the root.
		Indicator.sprite = Make.Pic(Indicator.gameObject, "Arrow").GetComponent<SpriteRenderer>();

		// Two separate prefabs with the same parts: one for the squad's grenadier, the other for
		// the enemy grenadier and Boss Two.
		Grenade = MakeGrenade("Grenade");
		EnemyGrenade = MakeGrenade("EnemyGrenade");

		// The arguments after the cost go to Gun as pattern, range, damage, rate of fire and
		// bullet speed; for the Sniper that is range 450, damage 10, rate 1.2 and speed 20, with
		// the trigger left off.
		Soldiers = new UnitBase[] {
			Soldier<SniperUnitScript>("Sniper", GC.Player.SNIPER, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.ATTACK, 3000,
				Cannon.BulletPattern.Sniper, 450, 10, 1.2f, 20),
			Soldier<RifleUnitScript>("Rifle", GC.Player.RIFLE, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.RATE_OF_FIRE, 3000,
				Cannon.BulletPattern.Rifle, 320, 4, 0.25f, 12),
			Soldier<ShotgunUnitScrpt>("Shotgun", GC.Player.SHOTGUN, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.ACCURACY, 3000,
				Cannon.BulletPattern.Shotgun, 300, 5, 0.9f, 10),
			MakeMedic(),
			Soldier<RPGUnitScript>("RPG", GC.Player.RPG, GC.PlayerUpgrade.PRECISION, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.RATE_OF_FIRE, 5000,
				Cannon.BulletPattern.RPG, 400, 15, 1.5f, 8),
			MakeEngineer(),
			MakeGrenadier(),
			MakeFlameThrower(),
			Soldier<MGUnitScript>("MG", GC.Player.MG, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.RATE_OF_FIRE, 8000,
				Cannon.BulletPattern.MachineGun, 320, 2, 0.12f, 12),
			MakeSuicider(),
		};

		// The last three numbers passed to Enemy feed EnemySpawnerScript's weights: at level 4 the
		// soldier weighs 100, the tank 30 + 2 × 10 = 50 and the grenadier 30 + 1 × 10 = 40, out of
		// 190.
		EnemyUnitScript soldier = Enemy<EnemyUnitScript>("EnemySoldier", 20, 10, 1, 100, 0);
		EnemyGun(soldier.gameObject, soldier, Cannon.BulletPattern.Follow, 1, 1);

		Tank tank = Enemy<Tank>("Tank", 60, 20, 2, 30, 10);
		tank.isTank = true;
		tank.TimeWaitToMove = 1;
		tank.tankFireBlast = Make.Pic(tank.gunSprite, "FireBlast", 20, 0, -1, false);
		tank.explosionSprite = Make.Pic(tank.gameObject, "TankExplosion", 0, 0, -1, false);
		// Unlike the enemy soldier's, the tank's Cannon sits on its gun object, not on the root.
		EnemyGun(tank.gunObject, tank, Cannon.BulletPattern.Tank, 2, 1.5f);
		TimeTriggerController timer = tank.gunObject.AddComponent<TimeTriggerController>();   // the turret fires in bursts
		timer.triggerTime = new float[] { 2, 1 };
		timer.startDelay = 0.5f;

		EnemyGrenadier grenadier = Enemy<EnemyGrenadier>("EnemyGrenadier", 25, 15, 3, 30, 10);
		grenadier.isTriggerOn = true;
		grenadier.startDelay = 1;
		grenadier.throwInterval = 3;
		grenadier.range = 350;
		grenadier.grenadePrefab = EnemyGrenade;
		grenadier.GrenadeArm = Make.Pic(grenadier.gameObject, "Arm", -10, 10);
		EnemyGun(grenadier.gameObject, grenadier, Cannon.BulletPattern.Follow, 1, 1.5f);
		Enemies = new EnemyUnitScript[] { soldier, tank, grenadier };

		LevelEnd = MakeLevelEnd();
	}

	/// <summary>
	/// The collider is size × size × 1, because Make.Box fixes its depth at 1.
	/// </summary>
	static T Thing<T>(string name, string tag, float size) where T : Component
	{
		GameObject go = Make.Prefab(name);
		go.tag = tag;
		Make.Box(go, size, size);
		Make.Look(go);
		return go.AddComponent<T>();
	}

	static GrenadeScript MakeGrenade(string name)
	{
		GameObject go = Make.Prefab(name);
		Make.Sound(go);
		GrenadeScript g = go.AddComponent<GrenadeScript>();
		g.renderer = Make.Look(go);
		g.speed = 400;
		// The explosion is a hidden child tagged "Explosion" with a 120 × 120 collider, kept in
		// the script's field.
		g.explosion = Make.Pic(go, "Explosion", 0, 0, 0, false);
		g.explosion.tag = "Explosion";
		Make.Box(g.explosion, 120, 120);
		return g;
	}

	// body, hand, gun, health bar and collider of a soldier (the leader in MainScene too)
	public static T Dress<T>(GameObject go, GC.Player type, GC.PlayerUpgrade t1, GC.PlayerUpgrade t2, GC.PlayerUpgrade t3, int cost) where T : UnitBase
	{
		Make.Box(go, 40, 60);
		GameObject bar = Make.Pic(go, "HealthBar", 0, 45);
		GameObject green = Make.Pic(bar, "GreenBar");
		T unit = go.AddComponent<T>();
		unit.type = type;
		unit.type1 = t1;
		unit.type2 = t2;
		unit.type3 = t3;
		unit.UnlockLevel = 1;
		unit.unitUnlockCost = cost;
		// Types that are not UnitScript keep only the collider, the bar and the UnitBase fields;
		// their green bar is made but not stored here.
		UnitScript us = unit as UnitScript;
		if (us != null)
		{
			us.greenBar = green;
			// Body and hand each get a blank sprite named after their object; the animators go on
			// the body and on the gun sprite, not on the root.
			us.body = Make.Look(Make.Child(go, "Body"));
			us.hand = Make.Look(Make.Child(go, "Hand", 12, 0));
			us.spriteAnimator = Make.Anim(us.body.gameObject);
			us.gunObject = Make.Child(go, "Gun", 10, 5);
			us.gunSprite = Make.Pic(us.gunObject, "GunSprite");
			us.gunAnimator = Make.Anim(us.gunSprite);
			us.damageSprite = Make.Pic(go, "Damage", 0, 0, -1, false);
		}
		return unit;
	}

	// a Cannon on the unit's root (UnitScript.onUnitCollision triggers it there)
	public static Cannon Gun(UnitScript unit, Cannon.BulletPattern pattern, float range, float damage, float rate, float speed, bool on)
	{
		// startDelay 0.5 and bulletDuration 1.5 are shared by every player gun, while isTriggerOn
		// is the caller's choice: Soldier passes false and MainScene's leader passes true.
		Cannon c = unit.gameObject.AddComponent<Cannon>();
		c.bulletPrefab = Bullet;
		c.isFiredByPlayer = true;
		c.isTriggerOn = on;
		c.bulletPattern = pattern;
		c.range = range;
		c.damage = damage;
		c.rateOfFire = rate;
		c.bulletSpeed = speed;
		c.startDelay = 0.5f;
		c.bulletDuration = 1.5f;
		unit.unitCannon = c;
		return c;
	}

	static T Soldier<T>(string name, GC.Player type, GC.PlayerUpgrade t1, GC.PlayerUpgrade t2, GC.PlayerUpgrade t3, int cost,
		Cannon.BulletPattern pattern, float range, float damage, float rate, float speed) where T : UnitScript
	{
		T unit = Dress<T>(Make.Prefab(name), type, t1, t2, t3, cost);
		Gun(unit, pattern, range, damage, rate, speed, false);
		return unit;
	}

	/// <summary>
	/// The Medic is dressed but, unlike the other soldiers, is given no Cannon; its heal picture
	/// starts hidden 30 units above it.
	/// </summary>
	static UnitBase MakeMedic()
	{
		Medic m = Dress<Medic>(Make.Prefab("Medic"), GC.Player.MEDICS, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.RATE_OF_FIRE, GC.PlayerUpgrade.RANGE, 3000);
		m.anim = Make.Pic(m.gameObject, "Heal", 0, 30, -1, false);
		m.spriteRend = Make.Pic(m.gameObject, "Body");
		return m;
	}

	static UnitBase MakeEngineer()
	{
		// Built as a plain UnitScript with its gun, then an Engineer component is added beside it;
		// the Soldiers array holds the UnitScript, not the Engineer.
		UnitScript unit = Soldier<UnitScript>("Engineer", GC.Player.ENGINEER, GC.PlayerUpgrade.RATE_OF_FIRE, GC.PlayerUpgrade.HEALTH,
			GC.PlayerUpgrade.MINE_DURATION, 5000, Cannon.BulletPattern.Follow, 300, 4, 0.6f, 10);
		Engineer e = unit.gameObject.AddComponent<Engineer>();
		e.MineObj = Mine;
		e.MineTimeInterval = 3;
		e.startDelay = 1;
		return unit;
	}

	static UnitBase MakeGrenadier()
	{
		GrenadierScript g = Soldier<GrenadierScript>("Grenadier", GC.Player.GRENADIER, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH,
			GC.PlayerUpgrade.RATE_OF_FIRE, 6000, Cannon.BulletPattern.Follow, 300, 3, 0.8f, 10);
		g.grenadePrefab = Grenade;
		g.startDelay = 1;
		g.throwInterval = 2;
		g.range = 350;
		return g;
	}

	static UnitBase MakeFlameThrower()
	{
		FlameThrower f = Soldier<FlameThrower>("FlameThrower", GC.Player.FLAME_THROWER, GC.PlayerUpgrade.RANGE, GC.PlayerUpgrade.HEALTH,
			GC.PlayerUpgrade.ATTACK, 7000, Cannon.BulletPattern.Flame, 250, 1, 0.6f, 10);
		f.isFlameThrower = true;
		// The flame is a hidden child of the gun object and is handed to the Cannon that Gun made.
		GameObject flame = Make.Child(f.gunObject, "unitParticle", 0, 0, 0, false);
		flame.AddComponent<ParticleSystem>().size = new Vector2(500, 500);   // reaches the range, 250
		f.unitCannon.flame = flame;
		return f;
	}

	static UnitBase MakeSuicider()
	{
		// The suicider's explosion is a hidden child tagged "Explosion", and its 150 × 150
		// collider is larger than a grenade's 120.
		SuiciderUnitScript s = Soldier<SuiciderUnitScript>("Suicider", GC.Player.SUICIDERS, GC.PlayerUpgrade.HEALTH, GC.PlayerUpgrade.RANGE,
			GC.PlayerUpgrade.ATTACK, 4000, Cannon.BulletPattern.Follow, 250, 3, 0.8f, 10);
		s.exp = Make.Pic(s.gameObject, "Explosion", 0, 0, -1, false);
		s.exp.tag = "Explosion";
		Make.Box(s.exp, 150, 150);
		s.spriteRend = Make.Pic(s.gameObject, "Sprite");
		return s;
	}

	static T Enemy<T>(string name, float health, int coins, int unlock, int first, int perLevel) where T : EnemyUnitScript
	{
		// Every enemy is tagged "enemy", which EnemySpawnerScript checks when it counts enemies on
		// the field and AirstrikeScript checks when it finds targets.
		GameObject go = Make.Prefab(name);
		go.tag = "enemy";
		Make.Box(go, 40, 60);
		go.AddComponent<Rigidbody>();
		Make.Look(go);
		Make.Sound(go);
		GameObject bar = Make.Pic(go, "HealthBar", 0, 45);
		T e = go.AddComponent<T>();
		e.greenBar = Make.Pic(bar, "GreenBar");
		e.gunObject = Make.Child(go, "Gun", 10, 5);
		e.gunSprite = Make.Pic(e.gunObject, "GunSprite");
		e.spriteAnimator = Make.Anim(go);
		e.damageSprite = Make.Pic(go, "Damage", 0, 0, -1, false);
		Make.Pic(go, "Explosion", 0, 0, -1, false);
		// UnlockLevel, FirstTimeProbability and PerLevelProbabilityIncrement are the inputs to
		// EnemySpawnerScript's weighted pick.
		e.health = health;
		e.coinsOnKill = coins;
		e.UnlockLevel = unlock;
		e.FirstTimeProbability = first;
		e.PerLevelProbabilityIncrement = perLevel;
		return e;
	}

	/// <summary>
	/// Every enemy gun gets range 320, bullet speed 8, a start delay of 1 and its trigger on; enemy
	/// may be null, as for Boss One's two guns, and then unitCannon is left unset.
	/// </summary>
	public static Cannon EnemyGun(GameObject holder, EnemyUnitScript enemy, Cannon.BulletPattern pattern, float damage, float rate)
	{
		Cannon c = holder.AddComponent<Cannon>();
		c.bulletPrefab = Bullet;
		c.isFiredByPlayer = false;
		c.isTriggerOn = true;
		c.bulletPattern = pattern;
		c.range = 320;
		c.damage = damage;
		c.rateOfFire = rate;
		c.bulletSpeed = 8;
		c.startDelay = 1;
		c.bulletDuration = 1.5f;
		if (enemy != null) enemy.unitCannon = c;
		return c;
	}

	static LevelCompleteFailSCript MakeLevelEnd()
	{
		GameObject go = Make.Prefab("LevelEnd");
		Make.Backdrop(go);
		LevelCompleteFailSCript s = go.AddComponent<LevelCompleteFailSCript>();
		// The score lines step down 40 units, from y 100 to -60, in one column at x -150.
		s.HeadingText = Make.Text(go, "Heading", 0, 190);
		s.HeadingText2 = Make.Text(go, "Heading2", 0, 150);
		s.ScoreText = Make.Text(go, "Score", -150, 100);
		s.BestScoreText = Make.Text(go, "BestScore", -150, 60);
		s.SoldierKilledText = Make.Text(go, "SoldiersKilled", -150, 20);
		s.VehicleKilledText = Make.Text(go, "VehiclesKilled", -150, -20);
		s.CoinsText = Make.Text(go, "CoinsEarned", -150, -60);
		s.adernalineBar = Make.Pic(go, "AdrenalineBar", -150, -100);
		// The bottom row steps 120 units from x -300; these four buttons send no message, and only
		// the Facebook button targets the screen itself, with "onLoginPressed".
		s.Retry = Make.Button(go, "Retry", -300, -180);
		s.Next = Make.Button(go, "Next", -180, -180);
		s.backBtn = Make.Button(go, "Back", -60, -180);
		s.InviteFriend = Make.Button(go, "InviteFriend", 60, -180);
		s.FaceBookButton = Make.Button(go, "Facebook", 200, 100, go, "onLoginPressed").gameObject;
		s.LeaderboardPanel = Make.Child(go, "Leaderboard", 200, 0, -1, false);
		GameObject content = Make.Child(s.LeaderboardPanel, "ScrollContent");
		s.ScrollContent = content.transform;
		tk2dUIScrollableArea area = s.LeaderboardPanel.AddComponent<tk2dUIScrollableArea>();
		area.contentContainer = content;
		area.itemHeight = 40;
		s.LeaderboardPanelRecords = new GameObject[10];
		// Ten hidden rows at y = 160 - i × 40, so row 0 sits at 160 and row 9 at -200, one
		// itemHeight apart; each holds two tk2d texts and a 32 × 32 sprite.
		for (int i = 0; i < 10; i++)
		{
			GameObject rec = Make.Child(s.LeaderboardPanel, "Record" + i, 0, 160 - i * 40, 0, false);
			Make.Text2d(rec, "Name", -40, 0);
			Make.Text2d(rec, "Score", 60, 0);
			Make.Child(rec, "Sprite", -100, 0).AddComponent<tk2dSprite>().size = new Vector2(32, 32);
			s.LeaderboardPanelRecords[i] = rec;
		}
		return s;
	}
}
