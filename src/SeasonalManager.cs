/*
 * Decides from a JSON text resource whether a seasonal event is running on today's UTC date, and
 * if so loads its name, item names, decor and flags and swaps in its window sprites. Init runs
 * this once and again on each day change from the time manager. Every run raises OnDayChanged with
 * the current and saved season names; when they differ, it also raises OnSeasonChanged and resets
 * all seasonal save data. The class also adjusts the saved seasonal item count and shows the
 * countdown or announcement window.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using Elvevan.HM4;
using UnityEngine;
using UnityEngine.Events;
using Google2u;

public class SeasonalManager
{
    /// <summary>
    /// Static, so it is shared across instances; HasEvent returns it and the drop manager reads it.
    /// </summary>
    public static bool shouldUseSeasonal;

    /// <summary>
    /// True when this run found a season name different from the saved one.
    /// </summary>
    public bool isSeasonChanged;

    public string currentSeasonName;

    public List<string> seasonalItemNames;

    public bool seasonalItemStackable;

    public string specialDecor;

    public DateTime startDate;

    public DateTime endDate;

    public delegate void OnDayChangedHandler(string currentSeason, string prevSeason);

    public event OnDayChangedHandler OnDayChanged;

    public delegate void OnSeasonChangedHandler(string currentSeason, string prevSeason);
    public event OnSeasonChangedHandler OnSeasonChanged;

    public delegate void OnSeasonalItemChangedDelegate(int currentValue, int previousValue);
    public event OnSeasonalItemChangedDelegate OnSeasonalItemChanged;

    public static bool isDropEvent;

    public bool showAnnouncement;

    public bool showCountdown;

    public void Init()
    {
        Core.Instance.timeManager.OnDayChanged += RunInitialSetup;
        RunInitialSetup();
    }

    public void RunInitialSetup()
    {
        // check show season
        bool shouldStart = false;
        // Starts as true, so a missing resource or a bad end date leaves the event off.
        bool shouldEnd = true;
        TextAsset txt = Resources.Load<TextAsset>("Seasonal/seasonalInfo");
        JSONNode node = null;
        if (txt != null)
        {
            // parse seasonal info
            node = JSONNode.Parse(txt.text);

            string strStartDate = node["startDate"];
            try
            {                
                startDate = DateTime.Parse(strStartDate, null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                // Compares today's UTC midnight with the start date, so the start day itself
                // counts. On the start date, CompareTo returns 0 and the event starts.
                shouldStart = DateTime.UtcNow.Date.CompareTo(startDate) >= 0;
            }
            catch (FormatException)
            {
                shouldStart = false;
            }

            string strEndDate = node["endDate"];
            try
            {
                endDate = DateTime.Parse(strEndDate, null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                // Only a result of 1, meaning today is after the end date, ends the event. On the
                // end date itself, CompareTo gives 0 for a date-only value, so that day still
                // counts.
                shouldEnd = DateTime.UtcNow.Date.CompareTo(endDate) == 1;
            }
            catch (FormatException)
            {
                shouldEnd = true;
            }

            // A missing or unparsable flag leaves the field false.
            bool.TryParse(node["showAnnouncement"], out showAnnouncement);
            bool.TryParse(node["showCountdown"], out showCountdown);
        }
        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("seasonal start date: {0}, should start: {1}", startDate.ToString(), shouldStart));
        }
        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("seasonal end date: {0}, should end: {1}", endDate.ToString(), shouldEnd));
        }

        if (shouldStart && !shouldEnd)
        {
            shouldUseSeasonal = true;
            // load season
            Sprite[] spritesToLoad = Resources.LoadAll<Sprite>("Seasonal/seasonal_window");
            if (spritesToLoad != null)
            {
                foreach (Sprite spr in spritesToLoad)
                {
                    //if spriteDict contains the sprite, replace it
                    if (Core.Instance.windowAtlas.ContainsKey(spr.name))
                        Core.Instance.windowAtlas.Remove(spr.name);
                    // Sprites with the same name replace the existing atlas entries.
                    Core.Instance.windowAtlas.Add(spr.name, spr);
                }
                // Only the entries of the local array are cleared; the sprites remain in the
                // atlas.
                Array.Clear(spritesToLoad, 0, spritesToLoad.Length);
            }

            if (node != null)
            {
                currentSeasonName = node["seasonName"];
                seasonalItemNames = new List<string>();
                for (int i = 0; i < node["seasonalItemNames"].AsArray.Count; i++)
                {
                    seasonalItemNames.Add(node["seasonalItemNames"].AsArray[i]);
                }
                specialDecor = node["specialDecor"];
                seasonalItemStackable = node["seasonalItemStackable"].AsBool;
                isDropEvent = node["isDropEvent"].AsBool;
            }
        }
        else
        {
            // startDate and endDate keep any parsed values, so CheckForAnnouncement can still
            // compare against the start date before the event begins.
            shouldUseSeasonal = false;
            currentSeasonName = string.Empty;
            seasonalItemNames = null;
            specialDecor = string.Empty;
        }
        
        if (Debug.isDebugBuild)
        {
            Debug.Log("Current Season: " + currentSeasonName);
        }
        

        if (OnDayChanged != null)
        {
            OnDayChanged(currentSeasonName, SaveManager.playerData.savedSeasonalName);
        }

        // A different season name, including the switch to or from no season, resets all seasonal
        // progress exactly once, because the new name is saved below.
        if (SaveManager.playerData.savedSeasonalName != currentSeasonName)
        {
            isSeasonChanged = true;

            if (OnSeasonChanged != null)
            {
                OnSeasonChanged(currentSeasonName, SaveManager.playerData.savedSeasonalName);
            }

            SaveManager.playerData.savedSeasonalName = currentSeasonName;
            // One zero counter for each seasonal item name.
            SaveManager.playerData.seasonalItem = new List<int>();
            if (seasonalItemNames != null)
            {
                while (SaveManager.playerData.seasonalItem.Count < seasonalItemNames.Count)
                {
                    SaveManager.playerData.seasonalItem.Add(0);
                }
            }

            SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Clear();
            // One flag per day of the season, counting both ends. An end date 9 days after the
            // start gives 10 flags.
            for (int i = 0; i < endDate.Subtract(startDate).Days + 1; ++i)
            {
                SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Add(false);
            }

            // reset season daily tasks
            SaveManager.playerData.seasonalItemCount = 0;
            SaveManager.playerData.seasonalDailyTasks = string.Empty;
            // MinValue is earlier than any real date, so the daily task manager's date check
            // resets its tasks on its next setup.
            SaveManager.playerData.seasonalDailyTasksDate = DateTime.MinValue;
            SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = false;

            SaveManager.SaveGame();
        }
        else
        {
            isSeasonChanged = false;
            // For the same season, the list is only padded up to the day count and is never
            // shortened.
            while (SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Count < endDate.Subtract(startDate).Days + 1)
            {
                SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Add(false);
            }
        }
    }

    public void AddSeasonalItem(RegularData data)
    {
        Core.Instance.tooltipManager.ShowGotSomethingText(
            Utilities.GetIcon(data.texture) + "+" + Utilities.AddCommas(data.amount),
            Vector2.zero, 
            Color.green);

        // Saves before notifying, so listeners see the stored total.
        SaveManager.playerData.seasonalItemCount += data.amount;
        SaveManager.SaveGame();

        if (OnSeasonalItemChanged != null)
        {
            // The total in seasonalItemCount is what changes above.
            int prevValue = SaveManager.playerData.seasonalItemCount - data.amount;

            OnSeasonalItemChanged(SaveManager.playerData.seasonalItemCount, prevValue);
        }
    }

    public static bool HasEvent
    {
        get {
            return shouldUseSeasonal;
        }
    }

    public void SubtractSeasonalItem(RegularData data)
    {
        Core.Instance.tooltipManager.ShowGotSomethingText(
            Utilities.GetIcon(data.texture) + "-" + Utilities.AddCommas(data.amount),
            Vector2.zero, 
            Color.red);

        SaveManager.playerData.seasonalItemCount -= data.amount;
        SaveManager.SaveGame();

        if (OnSeasonalItemChanged != null)
        {
            // A total of 2 after subtracting 3 gives a previous value of 5.
            int prevValue = SaveManager.playerData.seasonalItemCount + data.amount;

            OnSeasonalItemChanged(SaveManager.playerData.seasonalItemCount, prevValue);
        }
    }

    public bool HasSeasonalItem(int amount)
    {
        // True when the stored count is at least the amount; an amount of 0 or less is always met
        // while the count is not negative.
        return SaveManager.playerData.seasonalItemCount >= amount;
    }

    public void CheckForAnnouncement()
    {
        // Before the start date, the countdown window shows at most once per run, because the flag
        // is cleared in memory. The next RunInitialSetup reads the flag from the resource again.
        if (DateTime.UtcNow.Date.CompareTo(startDate) < 0)
        {
            if (showCountdown)
            {
                Core.Instance.windowManager.ShowWindow("Home/WEventCountdown");
                showCountdown = false;
            }
        }
        else
        {
            if (HasEvent && showAnnouncement)
            {
                Core.Instance.windowManager.ShowWindow("Home/WEventAnnouncement");
                showAnnouncement = false;
            }
        }
    }

    /// <summary>
    /// Turns the event on and sets startDate to the current local time, without loading any season
    /// data.
    /// </summary>
    public void ForceEnableEvent()
    {
        if (!shouldUseSeasonal)
        {
            shouldUseSeasonal = true;
            startDate = DateTime.Now;
        }
    }
}
