/*
 * Holds the game's shared state as statics: unit and upgrade enums, tuning constants, per-level
 * counters and flags, and lookups that find the ObjectHandler, HUD and SoundManager on the object
 * named "_root". The sound helpers play only while sound is enabled. The ad wrappers skip or tear
 * down ads once removal is recorded, either in AdsRemoved or in saved preferences.
 */
using UnityEngine;
using drarifen.gameControl;

public static class GC
{
	public enum Player { WWII_SOLDIER, SNIPER, RIFLE, SHOTGUN, MEDICS, RPG, ENGINEER, GRENADIER, SUICIDERS, FLAME_THROWER, MG }

	public enum PlayerUpgrade { HEALTH, ATTACK, BULLET_SPEED, RATE_OF_FIRE, RANGE, PRECISION, MINE_DURATION, ACCURACY }

	public static class PlayerUpgradeConst
	{
		public const float STEP_HEALTH = 0.2f;
		public const float STEP_ATTACK = 0.05f;
		public const float STEP_BULLET_SPEED = 0.1f;
		/// <summary>
		/// Negative, unlike the other steps: each upgrade lowers the rate-of-fire value by 0.001.
		/// </summary>
		public const float STEP_RATE_OF_FIRE = -0.001f;
		public const float STEP_RANGE = 1f;
	}

	public static class App42ErrorCode
	{
		public const int USER_NOT_FOUND = 3013;
	}

	public const int Unit_Spawn_Counter = 10;
	public const int Tutorial_Spawn_Counter = 5;
	public const float EXPLOSION_DAMAGE = 50;
	public const float GRENADIER_DAMAGE = 10;
	public const float ENEMEY_FLAME_DAMAGE = 0.5f;

	public const string App42_apiKey = "YOUR_APP42_API_KEY";
	public const string App42_secretKey = "YOUR_APP42_SECRET_KEY";
	public const string App42_gameName = "PaydayDefenders";
	public static string App42_userId, App42_userName, App42_fbAccessToken;

	private const string BannerAdUnitId = "YOUR_MOPUB_BANNER_ID";
	private const string InterstitialAdUnitId = "YOUR_MOPUB_INTERSTITIAL_ID";

	public static int Enemy_Killed_Count, ENEMIES_KILLED, VEHICLES_KILLED, CoinsCollected;
	public static bool isGameOver, LevelComplete, isLevelCompleteShown, isMovingAnim;

	public static bool isSurvivalMod, isComingFromStore, isComingFromLevelComplete, AdsRemoved;
	public static string levelToLoad;
	public static bool isLaunched = true;
	public static bool isSoundEnabled = true;
	public static float xScale = 1;

	/// <summary>
	/// Clears only the per-level counters and flags; mode flags such as isSurvivalMod, and the
	/// sound setting, are kept.
	/// </summary>
	public static void resetAttributes()
	{
		Enemy_Killed_Count = ENEMIES_KILLED = VEHICLES_KILLED = CoinsCollected = 0;
		isGameOver = LevelComplete = isLevelCompleteShown = isMovingAnim = false;
	}

	/// <summary>
	/// Looks "_root" up by name on each call and returns null when the scene has none; getHUD
	/// passes that null on.
	/// </summary>
	public static ObjectHandler getObjectHandler()
	{
		GameObject root = GameObject.Find("_root");
		return root == null ? null : root.GetComponent<ObjectHandler>();
	}

	public static HUDScript getHUD()
	{
		ObjectHandler handler = getObjectHandler();
		return handler == null ? null : handler.HUD;
	}

	public static SoundManager getSoundManager()
	{
		GameObject root = GameObject.Find("_root");
		return root == null ? null : root.GetComponent<SoundManager>();
	}

	public static void playSound(AudioSource sound)
	{
		// A null source is skipped silently, so callers can pass fields that were never set.
		if (isSoundEnabled && sound != null)
			sound.Play();
	}

	public static void playSoundRecurring(AudioSource sound)
	{
		// Unlike playSound, this does not restart a sound that is already playing.
		if (isSoundEnabled && sound != null && !sound.isPlaying)
			sound.Play();
	}

	public static void ShowPHContent(string placement)
	{
		GameObject manager = GameObject.Find("UpsightAdmanager");
		if (manager != null)
			manager.GetComponent<UpsightAdmanager>().SendContentRequest(placement);
	}

	// the saved ad removal counts before StartScene has read it into AdsRemoved
	private static bool adsRemoved()
	{
		return AdsRemoved || PreferenceManager.getIsAdsRemoved();
	}

	public static void showAdmob()
	{
		if (!adsRemoved())
			MoPubAndroid.showBanner(true);
	}

	public static void hideAdmob()
	{
		// With ads removed the banner is destroyed; otherwise it is only hidden.
		if (adsRemoved())
			MoPubAndroid.destroyBanner();
		else
			MoPubAndroid.showBanner(false);
	}

	public static void loadBanner()
	{
		if (!adsRemoved())
			MoPubAndroid.createBanner(BannerAdUnitId);
	}

	public static void showInterstitial()
	{
		if (!adsRemoved())
			MoPubAndroid.showInterstitialAd(InterstitialAdUnitId);
	}

	public static void loadInterstitial()
	{
		if (!adsRemoved())
			MoPubAndroid.requestInterstitialAd(InterstitialAdUnitId);
	}

	public static void initTapJoy()
	{
		if (!adsRemoved())
			MoPubAndroid.initTapjoy();
	}
}
