using System;
using UnityEngine;

public class PreferenceManager
{
    public static int getCoins()
    {
        return PlayerPrefs.GetInt("coins", 4000);
    }

    public static void addCoins(int coins)
    {
        PlayerPrefs.SetInt("coins", PreferenceManager.getCoins() + coins);
    }

    public static bool getUnitUnlocked(GC.Player id)
    {
        if (id == GC.Player.WWII_SOLDIER || id == GC.Player.SNIPER || id == GC.Player.RIFLE || id == GC.Player.SHOTGUN)
        {
            return true;
        }
        return PlayerPrefs.GetInt("playerUnitUnlocked" + id.ToString(), 0) == 1;
    }

    public static void setUnitUnlocked(GC.Player id)
    {
        PlayerPrefs.SetInt("playerUnitUnlocked" + id.ToString(), 1);
    }

    public static bool getTutorialShown()
    {
        return PlayerPrefs.GetInt("tutorial", 0) == 1;
    }

    public static void setTutorialShown()
    {
        PlayerPrefs.SetInt("tutorial", 1);
    }

    public static bool getStoreTutorialShown()
    {
        return PlayerPrefs.GetInt("store_tutorial", 0) == 1;
    }

    public static void setStoreTutorialShown()
    {
        PlayerPrefs.SetInt("store_tutorial", 1);
    }

    public static bool getSoundStatus()
    {
        return PlayerPrefs.GetInt("sound", 1) == 1;
    }

    public static void setSoundStatus(bool flag)
    {
        PlayerPrefs.SetInt("sound", (!flag) ? 0 : 1);
    }

    public static int getBestScore()
    {
        return PlayerPrefs.GetInt("score", 0);
    }

    public static void setBestScore(int score)
    {
        PlayerPrefs.SetInt("score", score);
    }

    public static int getSurvivalBestScore()
    {
        return PlayerPrefs.GetInt("SURVIVAL_MOD_BEST_SCORE", 0);
    }

    public static void setSurvivalBestScore(int score)
    {
        PlayerPrefs.SetInt("SURVIVAL_MOD_BEST_SCORE", score);
    }

    public static int getGameLevel()
    {
        return PlayerPrefs.GetInt("GAME_LEVEL", 1);
    }

    public static void setGameLevel(int level)
    {
        PlayerPrefs.SetInt("GAME_LEVEL", level);
    }

    public static void incrementGameLevel()
    {
        PlayerPrefs.SetInt("GAME_LEVEL", PreferenceManager.getGameLevel() + 1);
    }

    public static int getAirstrikeCount()
    {
        return PlayerPrefs.GetInt("airstrike", 5);
    }

    public static void addAirstrike(int count)
    {
        PlayerPrefs.SetInt("airstrike", PreferenceManager.getAirstrikeCount() + count);
    }

    public static void reduceAirstrike()
    {
        PlayerPrefs.SetInt("airstrike", PreferenceManager.getAirstrikeCount() - 1);
    }

    public static void addMedicSupport()
    {
        PlayerPrefs.SetInt("medicSupport", PreferenceManager.getMedicSupport() + 1);
    }

    public static void subMedicSupport()
    {
        PlayerPrefs.SetInt("medicSupport", PreferenceManager.getMedicSupport() - 1);
    }

    public static int getMedicSupport()
    {
        return PlayerPrefs.GetInt("medicSupport", 6);
    }

    public static void IncrementMegnitValue()
    {
        PlayerPrefs.SetInt("megnit", PreferenceManager.getMegnitValue() + 1);
    }

    public static int getMegnitValue()
    {
        Debug.Log(" ......... " + PlayerPrefs.GetInt("megnit", 0));
        return PlayerPrefs.GetInt("megnit", 0);
    }

    public static void addSquadSpeed(int speedBoost)
    {
        PlayerPrefs.SetInt("squadeSpeed", PreferenceManager.getSquadSpeed() + speedBoost);
    }

    public static int getSquadSpeed()
    {
        return PlayerPrefs.GetInt("squadeSpeed", 0);
    }

    public static void addSquadSpread(int squadeSpread)
    {
        PlayerPrefs.SetInt("squadeSpread", PreferenceManager.getSquadSpread() + squadeSpread);
    }

    public static int getSquadSpread()
    {
        return PlayerPrefs.GetInt("squadeSpread", 0);
    }

    public static int getUnitLevel(GC.Player id, GC.PlayerUpgrade upgradeAttribute)
    {
        return PlayerPrefs.GetInt("playerUnitlevel" + id.ToString() + "_" + upgradeAttribute.ToString(), 0);
    }

    public static void setUnitLevel(GC.Player id, GC.PlayerUpgrade upgradeAttribute, int level)
    {
        PlayerPrefs.SetInt("playerUnitlevel" + id.ToString() + "_" + upgradeAttribute.ToString(), level);
    }

    public static void setGameCloseTime()
    {
        PlayerPrefs.SetString("gameclosetime", DateTime.Now.ToString());
    }

    public static DateTime getGameCloseTime()
    {
        string @string = PlayerPrefs.GetString("gameclosetime", string.Empty);
        if (@string == string.Empty)
        {
            return DateTime.MinValue;
        }
        return DateTime.Parse(@string);
    }

    public static void setGameGiftTime()
    {
        PlayerPrefs.SetString("gamestarttime", DateTime.Now.ToString());
    }

    public static DateTime getGameGiftTime()
    {
        string @string = PlayerPrefs.GetString("gamestarttime", string.Empty);
        if (@string == string.Empty)
        {
            return DateTime.MinValue;
        }
        return DateTime.Parse(@string);
    }

    public static void setAdrenalineValue(float value)
    {
        PlayerPrefs.SetFloat("adrenalineValue", value);
    }

    public static float getAdrenalineValue()
    {
        return PlayerPrefs.GetFloat("adrenalineValue", 0f);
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
        return PlayerPrefs.GetString("ScoreId", "none");
    }

    public static void setApp42UserScoreId(string userId)
    {
        PlayerPrefs.SetString("ScoreId", userId);
    }

    private const string K_COINS = "coins";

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
