/*
 * Tracks a meter from 0 to 1 that fills with time spent in gameplay and drains while the app is
 * away. Update adds frame time while isInGameplay is set and caps it at 600 seconds. Pausing or
 * quitting saves the meter and a timestamp through PreferenceManager. Resuming reloads the meter
 * and removes idle time, where 1800 seconds away empties a full meter. The meter value is static
 * and shared, while secondsPlayed belongs to each instance.
 */
using System;
using UnityEngine;

public class AdrenalineManager : MonoBehaviour
{
    /// <summary>
    /// Always secondsPlayed divided by 600, so it stays within 0 to 1; it is static so other code
    /// can read it without a reference.
    /// </summary>
    public static float AdrenalineValue
    {
        get
        {
            return AdrenalineManager.adrenalineValue;
        }
    }

    /// <summary>
    /// The saved meter as read on the last resume, before idle drain is taken off.
    /// </summary>
    public static float AdrenalineValuePreviousSession
    {
        get
        {
            return AdrenalineManager.adrenalineValuePreviousSession;
        }
    }

    private void Start()
    {
        // Keeps the object across scene loads so the accumulated seconds are not lost.
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }

    private void Update()
    {
        if (AdrenalineManager.isInGameplay)
        {
            this.secondsPlayed += Time.deltaTime;
            // The cap keeps the fraction at most 1; for example 599.99 plus a 0.02 frame gives
            // 600.
            if (this.secondsPlayed > maxSeconds)
            {
                this.secondsPlayed = maxSeconds;
            }
            AdrenalineManager.adrenalineValue = this.secondsPlayed / maxSeconds;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves the timestamp and the meter so the next resume can work out the drain.
        if (pauseStatus)
        {
            PreferenceManager.setGameCloseTime();
            PreferenceManager.setAdrenalineValue(AdrenalineManager.adrenalineValue);
            return;
        }
        AdrenalineManager.adrenalineValuePreviousSession = PreferenceManager.getAdrenalineValue();
        this.secondsPlayed = maxSeconds * AdrenalineManager.adrenalineValuePreviousSession;
        DateTime gameCloseTime = PreferenceManager.getGameCloseTime();
        // MinValue means no close time was ever saved, so no drain is applied.
        if (gameCloseTime != DateTime.MinValue)
        {
            // Drain is proportional to time away; for example a saved 0.5 gives 300 seconds, and
            // 900 seconds away takes off 900/1800×600 = 300, leaving 0.
            this.secondsPlayed -= (float)(DateTime.Now - gameCloseTime).TotalSeconds / maxIdleSeconds * maxSeconds;
        }
        // A long absence drives the count negative, so it is clamped to an empty meter.
        if (this.secondsPlayed < 0f)
        {
            this.secondsPlayed = 0f;
        }
        AdrenalineManager.adrenalineValue = this.secondsPlayed / maxSeconds;
    }

    /// <summary>
    /// Fills the meter and saves it at once, so a later resume reloads it full, less any idle
    /// drain.
    /// </summary>
    private void FillAdrenaline()
    {
        this.secondsPlayed = maxSeconds;
        AdrenalineManager.adrenalineValue = this.secondsPlayed / maxSeconds;
        PreferenceManager.setAdrenalineValue(AdrenalineManager.adrenalineValue);
    }

    private void OnApplicationQuit()
    {
        PreferenceManager.setGameCloseTime();
        PreferenceManager.setAdrenalineValue(AdrenalineManager.adrenalineValue);
    }

    private const float maxSeconds = 600f;

    private const float maxIdleSeconds = 1800f;

    private const float AdrenalineSpeedBoast = 10f;

    private static float adrenalineValue = 0f;

    private static float adrenalineValuePreviousSession;

    /// <summary>
    /// Reloaded from the saved value only on resume; until then it starts at 0.
    /// </summary>
    private float secondsPlayed;

    /// <summary>
    /// Set by other code; while false, Update leaves the meter unchanged.
    /// </summary>
    public static bool isInGameplay;
}
