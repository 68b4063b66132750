/*
 * Tracks timed cooldowns as CooldownData records in the saved player data, looked up by the first
 * record matching a CooldownID. A record holds a start date and a duration. The duration is either
 * a count of minutes or one of two negative sentinels meaning "until the next day" or "until the
 * next month". Remaining time is measured against server time when it is available and UtcNow
 * otherwise, then rounded up to whole seconds, floored at zero and formatted as localized text.
 * Starting, ending or re-dating a cooldown saves the game. On Start, expired records are dropped
 * except the ids in excludedFromClearUnused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CooldownManager : MonoBehaviour
{
    /// <summary>
    /// Negative sentinels can never be real minute counts. They are matched with
    /// Mathf.Approximately because duration is a float.
    /// </summary>
    public const float DAILY_COOLDOWN = -1;
    public const float MONTHLY_COOLDOWN = -2;
    /// <summary>
    /// DailyBonus keeps its record even after expiry, so its start date stays readable through
    /// GetStartTime.
    /// </summary>
    private List<CooldownID> excludedFromClearUnused = new List<CooldownID>() { CooldownID.DailyBonus };
    void Start()
    {
        ClearUnusedCooldowns();
    }

    /// <summary>
    /// Convert time span in seconds to string format
    /// </summary>
    public string GetCooldownTextFromTimeLeft(double timeLeft)
    {
        // Fractional seconds survive into the TimeSpan, but the formatter below shows only whole
        // units.
        TimeSpan t = TimeSpan.FromSeconds(timeLeft);

        return GetCooldownTextFromTimeLeft(t);
    }

    public string GetCooldownTextFromTimeLeft(TimeSpan t)
    {
        string text;

        // Only the two largest units are shown. For example, 90061 seconds (1 d 1 h 1 m 1 s)
        // prints days and hours only. D1 means no zero padding, so 5 min 3 s prints as 5 and 3
        // with their suffixes. Anything under a minute, zero included, shows seconds only.
        if (t.Days > 0)
            text = string.Format("{0:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("day_suffix") + ":{1:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("hour_suffix"), t.Days, t.Hours);
        else if (t.Hours > 0)
            text = string.Format("{0:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("hour_suffix") + ":{1:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("minutes_suffix"), t.Hours, t.Minutes);
        else if (t.Minutes > 0)
            text = string.Format("{0:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("minutes_suffix") + ":{1:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("second_suffix"), t.Minutes, t.Seconds);
        else
            text = string.Format("{0:D1}" + Lean.Localization.LeanLocalization.GetTranslationText("second_suffix"), t.Seconds);

        return text;
    }

    /// <summary>
    /// Get cooldown from save data
    /// </summary>
    public string GetCooldownString(CooldownID id, bool force = true)
    {
        return GetCooldownTextFromTimeLeft(GetCooldown(id, force));
    }

    /// <summary>
    /// Get cooldown from save data
    /// </summary>
    /// <returns>Return in seconds, milliseconds is ignored</returns>
    public double GetCooldown(CooldownID id, bool force = true)
    {
        // With force false and no server time, the result is -1, which IsOnCooldown reads as not
        // on cooldown.
        if (!Singleton<Core>.Instance.timeManager.isServerTimeAvailable && !force)
            return -1.0;

        CooldownData data = SaveManager.playerData.cooldowns.FirstOrDefault(cd => cd.id == id);

        // A missing record means nothing is running, so the remaining time is zero.
        if (data == null)
        {
            return 0.0;
        }

        double totalSeconds;
        if (Mathf.Approximately(data.duration, DAILY_COOLDOWN))
        {
            DateTime now = Singleton<Core>.Instance.timeManager.isServerTimeAvailable ? Singleton<Core>.Instance.timeManager.serverTime : DateTime.UtcNow;
            // A daily cooldown ends at midnight after the start date, whatever time of day it
            // began.
            totalSeconds = (data.startDate.Date.AddDays(1) - now).TotalSeconds;
        }
        else if (Mathf.Approximately(data.duration, MONTHLY_COOLDOWN))
        {
            DateTime now = Singleton<Core>.Instance.timeManager.isServerTimeAvailable ? Singleton<Core>.Instance.timeManager.serverTime : DateTime.UtcNow;
            DateTime nextMonth = data.startDate.AddMonths(1);
            // A monthly cooldown ends on the first day of the month after the start. A start on
            // the 1st or the 28th gives the same end.
            totalSeconds = (new DateTime(nextMonth.Year, nextMonth.Month, 1) - now).TotalSeconds;
        }
        else
        {
            // Elapsed seconds since the start. GetTotalCooldown converts minutes to seconds, so a
            // duration of 30 gives 1800, and 600 elapsed leaves 1200.
            totalSeconds = (Singleton<Core>.Instance.timeManager.isServerTimeAvailable ? Singleton<Core>.Instance.timeManager.serverTime : DateTime.UtcNow).Subtract(data.startDate).TotalSeconds;
            totalSeconds = GetTotalCooldown(id) - totalSeconds;
        }

        // Past the end, the value is clamped to zero and never goes negative.
        if (totalSeconds < 0)
        {
            return 0;
        }

        // Rounded up, so 0.2 s left reports 1 and the cooldown stays active until fully elapsed.
        return Math.Ceiling(totalSeconds);
    }

    /// <summary>
    /// Check if the cooldown is not complete
    /// </summary>
    public bool IsOnCooldown(CooldownID id, bool force = true)
    {
        // force defaults to true, so missing server time falls back to UtcNow instead of returning
        // -1.
        return GetCooldown(id, force) > 0;
    }

    public void StartCooldown(CooldownID id, float duration)
    {
        if (Debug.isDebugBuild) Debug.Log("Start Cooldown: " + id);
        DateTime now = Singleton<Core>.Instance.timeManager.isServerTimeAvailable ? Singleton<Core>.Instance.timeManager.serverTime : DateTime.UtcNow;
        CooldownData data = SaveManager.playerData.cooldowns.FirstOrDefault(cd => cd.id == id);

        if (data == null)
        {
            // The MinValue start is placeholder only; both branches below overwrite it.
            data = new CooldownData()
            {
                id = id,
                startDate = DateTime.MinValue,
                duration = duration
            };
            SaveManager.playerData.cooldowns.Add(data);
        }
        // Daily/monthly refreshed cooldown
        if (Mathf.Approximately(duration, DAILY_COOLDOWN) || Mathf.Approximately(duration, MONTHLY_COOLDOWN))
        {
            // Daily and monthly starts are truncated to midnight, the boundary GetCooldown
            // measures from.
            data.startDate = now.Date;
            data.duration = duration;
        }
        else
        {
            data.startDate = now;
            data.duration = duration;
        }

        // Each start is saved at once, so the start date survives a restart.
        SaveManager.SaveGame(true, false, false);
    }

    /// <summary>
    /// Return cooldown in seconds
    /// </summary>
    public float GetTotalCooldown(CooldownID id)
    {
        // A record for the id must exist. GetCooldown calls this only after its own null check.
        CooldownData data = SaveManager.playerData.cooldowns.FirstOrDefault(cd => cd.id == id);

        float duration = data.duration;

        return duration * 60;
    }

    public void EndCooldown(CooldownID id)
    {
        // Removes every record with this id, including duplicates.
        SaveManager.playerData.cooldowns.RemoveAll(data => data.id == id);
        SaveManager.SaveGame(true, false, false);
    }

    public DateTime GetStartTime(CooldownID id)
    {
        CooldownData data = SaveManager.playerData.cooldowns.FirstOrDefault(cd => cd.id == id);

        if (data != null)
        {
            return data.startDate;
        }

        return DateTime.MinValue;
    }

    public void SetCooldownStartTime(CooldownID id, DateTime time)
    {
        if (Debug.isDebugBuild) Debug.Log("Set CD start time: " + id.ToString() + " to " + time.ToString());
        // Without an existing record this is a no-op and nothing is saved.
        CooldownData data = SaveManager.playerData.cooldowns.FirstOrDefault(cd => cd.id == id);

        if (data != null)
        {
            data.startDate = time;
            SaveManager.SaveGame(true, false, false);
        }
    }

    public void ClearUnusedCooldowns()
    {
        if (Debug.isDebugBuild) Debug.Log("Clear Unused Cooldowns!");
        // IsOnCooldown uses force true here, so records are judged even without server time. Any
        // record with zero remaining time is removed.
        SaveManager.playerData.cooldowns.RemoveAll(data => !excludedFromClearUnused.Contains(data.id) && !IsOnCooldown(data.id));
        if (Debug.isDebugBuild)
        {
            Debug.Log("Total Cooldown save data: " + SaveManager.playerData.cooldowns.Count);
            SaveManager.playerData.cooldowns.ForEach(data => Debug.Log("id: " + data.id + ", startDate: " + data.startDate + ", duration: " + data.duration));
        }
    }
}
