/*
 * Wraps Unity PlayerPrefs in static getters and setters, each bound to a fixed key. Getters pass a
 * default that applies when the key is absent, so a fresh install starts with 4000 coins, 5
 * airstrikes, 6 medic supports, level 1 and sound on. The add, reduce and increment methods read
 * the current value and then write the new one. Per-unit unlocks and levels use keys built from
 * enum member names. Times are saved as strings and come back as DateTime.MinValue when missing.
 */
using System;
using UnityEngine;

public class PreferenceManager
{
    public static int getCoins()
    {
        return PlayerPrefs.GetInt(K_COINS, STARTING_COINS);
    }

    public static void addCoins(int coins)
    {
        // With no saved key the base is 4000, so addCoins(100) on a fresh install stores 4100; a
        // negative argument lowers the total.
        PlayerPrefs.SetInt(K_COINS, PreferenceManager.getCoins() + coins);
    }

    public static bool getUnitUnlocked(GC.Player id)
    {
        // These four unit types count as unlocked whatever is stored.
        if (id == GC.Player.WWII_SOLDIER || id == GC.Player.SNIPER || id == GC.Player.RIFLE || id == GC.Player.SHOTGUN)
        {
            return true;
        }
        // The key is the prefix followed by the enum member's name, so renaming a member leaves
        // its saved unlock under the old key.
        return PlayerPrefs.GetInt(P_UNIT_UNLOCKED + id.ToString(), 0) == 1;
    }

    public static void setUnitUnlocked(GC.Player id)
    {
        PlayerPrefs.SetInt(P_UNIT_UNLOCKED + id.ToString(), 1);
    }

    public static bool getTutorialShown()
    {
        return PlayerPrefs.GetInt(TUTORIAL, 0) == 1;
    }

    public static void setTutorialShown()
    {
        PlayerPrefs.SetInt(TUTORIAL, 1);
    }

    public static bool getStoreTutorialShown()
    {
        return PlayerPrefs.GetInt(STORE_TUTORIAL, 0) == 1;
    }

    public static void setStoreTutorialShown()
    {
        PlayerPrefs.SetInt(STORE_TUTORIAL, 1);
    }

    public static bool getSoundStatus()
    {
        // Defaults to 1, so sound is on until it is turned off.
        return PlayerPrefs.GetInt(SOUND, 1) == 1;
    }

    public static void setSoundStatus(bool flag)
    {
        PlayerPrefs.SetInt(SOUND, (!flag) ? 0 : 1);
    }

    public static int getBestScore()
    {
        return PlayerPrefs.GetInt(SCORE, 0);
    }

    public static void setBestScore(int score)
    {
        // Writes whatever it is given; callers decide whether the score beats getBestScore.
        PlayerPrefs.SetInt(SCORE, score);
    }

    public static int getSurvivalBestScore()
    {
        return PlayerPrefs.GetInt(SURVIVAL_MOD_BEST_SCORE, 0);
    }

    public static void setSurvivalBestScore(int score)
    {
        PlayerPrefs.SetInt(SURVIVAL_MOD_BEST_SCORE, score);
    }

    public static int getGameLevel()
    {
        // Levels start at 1 when nothing is saved.
        return PlayerPrefs.GetInt(GAME_LEVEL, 1);
    }

    public static void setGameLevel(int level)
    {
        PlayerPrefs.SetInt(GAME_LEVEL, level);
    }

    public static void incrementGameLevel()
    {
        PlayerPrefs.SetInt(GAME_LEVEL, PreferenceManager.getGameLevel() + 1);
    }

    public static int getAirstrikeCount()
    {
        return PlayerPrefs.GetInt(K_AIRSTRIKE, STARTING_AIRSTRIKES);
    }

    public static void addAirstrike(int count)
    {
        PlayerPrefs.SetInt(K_AIRSTRIKE, PreferenceManager.getAirstrikeCount() + count);
    }

    public static void reduceAirstrike()
    {
        // Reads the current count first, which defaults to 5, then stores one less.
        PlayerPrefs.SetInt(K_AIRSTRIKE, PreferenceManager.getAirstrikeCount() - 1);
    }

    public static void addMedicSupport()
    {
        PlayerPrefs.SetInt(MEDIC_SUPPORT, PreferenceManager.getMedicSupport() + 1);
    }

    public static void subMedicSupport()
    {
        PlayerPrefs.SetInt(MEDIC_SUPPORT, PreferenceManager.getMedicSupport() - 1);
    }

    public static int getMedicSupport()
    {
        // Defaults to 6 when nothing is saved.
        return PlayerPrefs.GetInt(MEDIC_SUPPORT, STARTING_MEDIC_SUPPORT);
    }

    public static void IncrementMegnitValue()
    {
        PlayerPrefs.SetInt(MEGNIT, PreferenceManager.getMegnitValue() + 1);
    }

    public static int getMegnitValue()
    {
        // Logs the value, then reads it again to return it.
        Debug.Log(" ......... " + PlayerPrefs.GetInt(MEGNIT, DEFAULT_MEGNIT));
        return PlayerPrefs.GetInt(MEGNIT, DEFAULT_MEGNIT);
    }

    public static void addSquadSpeed(int speedBoost)
    {
        PlayerPrefs.SetInt(SQUAD_SPEED, PreferenceManager.getSquadSpeed() + speedBoost);
    }

    public static int getSquadSpeed()
    {
        return PlayerPrefs.GetInt(SQUAD_SPEED, DEFAULT_SQUADE_SPEED);
    }

    public static void addSquadSpread(int squadeSpread)
    {
        PlayerPrefs.SetInt(SQUAD_SPREAD, PreferenceManager.getSquadSpread() + squadeSpread);
    }

    public static int getSquadSpread()
    {
        return PlayerPrefs.GetInt(SQUAD_SPREAD, DEFAULT_SQUADE_SPREAD);
    }

    public static int getUnitLevel(GC.Player id, GC.PlayerUpgrade upgradeAttribute)
    {
        // The key joins the prefix, unit name, "_" and attribute name, for example
        // "playerUnitlevelRIFLE_HEALTH"; level 0 means the unit scripts add no bonus.
        return PlayerPrefs.GetInt(P_UNIT_LEVEL + id.ToString() + "_" + upgradeAttribute.ToString(), 0);
    }

    public static void setUnitLevel(GC.Player id, GC.PlayerUpgrade upgradeAttribute, int level)
    {
        PlayerPrefs.SetInt(P_UNIT_LEVEL + id.ToString() + "_" + upgradeAttribute.ToString(), level);
    }

    public static void setGameCloseTime()
    {
        // Stores local time in the current culture's default string format, which getGameCloseTime
        // reads back with DateTime.Parse.
        PlayerPrefs.SetString(GAME_CLOSE_TIME, DateTime.Now.ToString());
    }

    public static DateTime getGameCloseTime()
    {
        string savedTime = PlayerPrefs.GetString(GAME_CLOSE_TIME, string.Empty);
        // An empty string means the time was never set; AdrenalineManager checks for the MinValue
        // returned here.
        if (savedTime == string.Empty)
        {
            return DateTime.MinValue;
        }
        return DateTime.Parse(savedTime);
    }

    public static void setGameGiftTime()
    {
        // Uses the same string format and MinValue convention as the close-time pair;
        // DailyGiftManager relies on both.
        PlayerPrefs.SetString(GAME_GIFT_TIME, DateTime.Now.ToString());
    }

    public static DateTime getGameGiftTime()
    {
        string savedTime = PlayerPrefs.GetString(GAME_GIFT_TIME, string.Empty);
        if (savedTime == string.Empty)
        {
            return DateTime.MinValue;
        }
        return DateTime.Parse(savedTime);
    }

    public static void setAdrenalineValue(float value)
    {
        PlayerPrefs.SetFloat(ADRENALINE_VALUE_TAG, value);
    }

    public static float getAdrenalineValue()
    {
        // Defaults to 0, an empty meter.
        return PlayerPrefs.GetFloat(ADRENALINE_VALUE_TAG, 0f);
    }

    public static void SaveIsAdsRemoved()
    {
        PlayerPrefs.SetInt(PreferenceManager.ADS_REMOVED, 1);
    }

    public static bool getIsAdsRemoved()
    {
        return PlayerPrefs.GetInt(PreferenceManager.ADS_REMOVED, 0) == 1;
    }

    public static string getApp42UserScoreId()
    {
        // Returns "none" when no id has been stored.
        return PlayerPrefs.GetString(APP42_USER_SCORE_ID, "none");
    }

    public static void setApp42UserScoreId(string userId)
    {
        PlayerPrefs.SetString(APP42_USER_SCORE_ID, userId);
    }

    private const string K_COINS = "coins";

    /// <summary>
    /// Unlike the other keys this is public and assignable, so changing it changes which key the ad
    /// flag is read from.
    /// </summary>
    public static string ADS_REMOVED = "ADS_REMOVED";

    private const int STARTING_COINS = 4000;

    private const int STARTING_AIRSTRIKES = 5;

    private const int STARTING_MEDIC_SUPPORT = 6;

    private const int DEFAULT_MEGNIT = 0;

    private const int DEFAULT_SQUADE_SPEED = 0;

    private const int DEFAULT_SQUADE_SPREAD = 0;

    private const string P_UNIT_UNLOCKED = "playerUnitUnlocked";

    private const string P_UNIT_LEVEL = "playerUnitlevel";

    private const string K_AIRSTRIKE = "airstrike";

    private const string MEDIC_SUPPORT = "medicSupport";

    private const string MEGNIT = "megnit";

    private const string SQUAD_SPEED = "squadeSpeed";

    private const string SQUAD_SPREAD = "squadeSpread";

    private const string SCORE = "score";

    private const string TUTORIAL = "tutorial";

    private const string STORE_TUTORIAL = "store_tutorial";

    private const string SOUND = "sound";

    private const string GAME_LEVEL = "GAME_LEVEL";

    private const string GAME_CLOSE_TIME = "gameclosetime";

    private const string GAME_GIFT_TIME = "gamestarttime";

    private const string ADRENALINE_VALUE_TAG = "adrenalineValue";

    private const string SURVIVAL_MOD_BEST_SCORE = "SURVIVAL_MOD_BEST_SCORE";

    private const string APP42_USER_SCORE_ID = "ScoreId";
}
