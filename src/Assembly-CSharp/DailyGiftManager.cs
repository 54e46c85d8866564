/*
 * Gates gifts on a two-hour cooldown measured from a timestamp that PreferenceManager stores and
 * this class caches in a static field. Start seeds the timestamp on first run, so the first gift
 * is due two hours after the first launch. ShouldGiveGifts and TimeTillNextGift read the cache,
 * GiftsGiven resets it, and pause or resume reloads it.
 */
using System;
using UnityEngine;

public class DailyGiftManager : MonoBehaviour
{
    private void Start()
    {
        DailyGiftManager.caschedLastGiftTime = PreferenceManager.getGameGiftTime();
        if (DailyGiftManager.caschedLastGiftTime == DateTime.MinValue)
        {
            PreferenceManager.setGameGiftTime();
            DailyGiftManager.caschedLastGiftTime = PreferenceManager.getGameGiftTime();
        }
    }

    public static bool ShouldGiveGifts()
    {
        // Strictly greater, so at exactly 7200 seconds this is still false.
        return (DateTime.Now - DailyGiftManager.caschedLastGiftTime).TotalSeconds > DailyGiftManager.intervalBetweenGiftsInSeconds;
    }

    public static double TimeTillNextGift()
    {
        // For example, a gift 5000 seconds ago leaves 2200 seconds; once the cooldown has passed,
        // 0 is returned.
        double secondsLeft = DailyGiftManager.intervalBetweenGiftsInSeconds - (DateTime.Now - DailyGiftManager.caschedLastGiftTime).TotalSeconds;
        if (secondsLeft > 0.0)
        {
            return secondsLeft;
        }
        return 0.0;
    }

    public static void GiftsGiven()
    {
        GC.ShowPHContent("daily_gift");
        PreferenceManager.setGameGiftTime();
        // Reloads the stored value so the cache matches what a later parse will give.
        DailyGiftManager.caschedLastGiftTime = PreferenceManager.getGameGiftTime();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        DailyGiftManager.caschedLastGiftTime = PreferenceManager.getGameGiftTime();
    }

    private const double intervalBetweenGiftsInSeconds = 7200.0;

    private static DateTime caschedLastGiftTime;
}
