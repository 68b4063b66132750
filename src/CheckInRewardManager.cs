/*
 * Keeps the saved check-in reward schedules: each entry has a start day, a length in days, a
 * reward list and a count of days claimed so far. Entries are added with AddReward and removed on
 * Start once they have ended and every day has been claimed; both trigger the add-or-remove
 * callback and a save. The claim queries treat every day from the start up to today's server date,
 * or up to the last day if that is earlier, as claimable until it is claimed. This lets missed
 * days be collected later, and ClaimAllAvailableReward grants all of them in one pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CheckInRewardManager : MonoBehaviour
{

    /// <summary>
    /// Triggered when check in reward is added or removed
    /// </summary>
    public Action OnCheckInRewardAddOrRemove;

    /// <summary>
    /// Runs the cleanup when the component starts.
    /// </summary>
    void Start()
    {
        // Clean up finished check in rewards
        CheckToRemoveUnusedRewards();
    }

    void OnEnable()
    {
        //nothing to subscribe
    }

    void OnDisable()
    {
        if (Core.isQuitting) { return; }

        //nothing to unsubscribe
    }

    public void AddReward(int totalDays, string reward, DateTime startDate = default(DateTime))
    {
        AddReward(totalDays, new List<string>(new string[] { reward }), startDate);
    }

    /// <summary>
    /// A default start date means today in UTC; either way it is cut to midnight so that day
    /// offsets come out as whole numbers.
    /// </summary>
    public void AddReward(int totalDays, List<string> rewards, DateTime startDate = default(DateTime))
    {
        if (startDate == default(DateTime))
        {
            startDate = DateTime.UtcNow;
        }

        startDate = startDate.Date;

        CheckInRewardData newData = new CheckInRewardData();
        newData.startDate = startDate;
        newData.totalDays = totalDays;
        newData.rewards = rewards;

        SaveManager.playerData.checkInRewards.Add(newData);
        // Saves at once so the new schedule persists even if nothing else triggers a save.
        SaveManager.SaveGame(true, false, false);

        if (OnCheckInRewardAddOrRemove != null)
        {
            OnCheckInRewardAddOrRemove();
        }
    }

    /// <summary>
    /// With more than one reward the list is indexed by day offset, so it needs at least totalDays
    /// entries; on the third day the offset is 2 and rewards[2] is returned.
    /// </summary>
    public string GetRewardOnDate(CheckInRewardData data, DateTime date)
    {
        if (data.rewards.Count == 1)
        {
            // All days have the same rewards
            return data.rewards[0];
        }
        else
        {
            int index = (int)date.Subtract(data.startDate).TotalDays;
            return data.rewards[index];
        }
    }

    public List<string> GetRewardsOnDate(DateTime date)
    {
        List<string> result = new List<string>();

        foreach (CheckInRewardData data in SaveManager.playerData.checkInRewards)
        {
            // The last day is inclusive: a seven-day schedule ends six days after its start.
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);

            if (date >= data.startDate && date <= lastCheckInDay)
            {
                result.Add(GetRewardOnDate(data, date));
            }
        }

        return result;
    }

    public bool HasRewardClaimedOnDate(CheckInRewardData data, DateTime date)
    {
        // Claims are stored as a count from the start rather than per day. With totalDaysClaimed
        // at 2, offsets 0 and 1 are claimed and offset 2 is not.
        return data.totalDaysClaimed > (int)date.Subtract(data.startDate).TotalDays;
    }

    /// <summary>
    /// Returns one flag for each schedule that covers the date, in the same order as
    /// GetRewardsOnDate, so the two lists line up.
    /// </summary>
    public List<bool> HasRewardsClaimedOnDate(DateTime date)
    {
        List<bool> result = new List<bool>();

        foreach (CheckInRewardData data in SaveManager.playerData.checkInRewards)
        {
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);
            if (date >= data.startDate && date <= lastCheckInDay)
            {
                result.Add(HasRewardClaimedOnDate(data, date));
            }
        }

        return result;
    }

    public bool IsAnyRewardClaimable()
    {
        DateTime now = Core.Instance.timeManager.serverTime.Date;

        foreach (CheckInRewardData data in SaveManager.playerData.checkInRewards)
        {
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);
            // Claimable days run from the start to whichever comes first, today or the schedule's
            // last day.
            DateTime latestPossibleCheckInDay = lastCheckInDay < now ? lastCheckInDay : now;

            for (DateTime date = data.startDate; date <= latestPossibleCheckInDay; date = date.AddDays(1))
            {
                if (!HasRewardClaimedOnDate(data, date))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public int GetTotalRewardAvailable()
    {
        DateTime now = Core.Instance.timeManager.serverTime.Date;
        int result = 0;

        foreach (CheckInRewardData data in SaveManager.playerData.checkInRewards)
        {
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);
            DateTime latestPossibleCheckInDay = lastCheckInDay < now ? lastCheckInDay : now;

            for (DateTime date = data.startDate; date <= latestPossibleCheckInDay; date = date.AddDays(1))
            {
                if (!HasRewardClaimedOnDate(data, date))
                {
                    result++;
                }
            }
        }

        return result;
    }

    public void ClaimAllAvailableReward()
    {
        DateTime now = Core.Instance.timeManager.serverTime.Date;
        int totalClaimed = 0;

        foreach (CheckInRewardData data in SaveManager.playerData.checkInRewards)
        {
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);
            DateTime latestPossibleCheckInDay = lastCheckInDay < now ? lastCheckInDay : now;

            // Dates are walked in order, and totalDaysClaimed is raised to the offset plus one
            // after each grant, so earlier missed days are claimed before later ones.
            for (DateTime date = data.startDate; date <= latestPossibleCheckInDay; date = date.AddDays(1))
            {
                if (!HasRewardClaimedOnDate(data, date))
                {
                    Utilities.AddRegular(Utilities.ParseRegular(GetRewardOnDate(data, date)));
                    data.totalDaysClaimed = (int)date.Subtract(data.startDate).TotalDays + 1;
                    totalClaimed++;
                }
            }
        }

        // Saves only if something was granted, but refreshes the notification badge in every case.
        if (totalClaimed > 0)
        {
            SaveManager.SaveGame(true, false, false);
        }

        Core.Instance.notificationsManager.UpdateNotification(NotificationsID.CheckInReward);
    }

    public void CheckToRemoveUnusedRewards()
    {
        DateTime now = Core.Instance.timeManager.serverTime.Date;
        int totalRemoved = 0;

        for (int i = 0; i < SaveManager.playerData.checkInRewards.Count; i++)
        {
            CheckInRewardData data = SaveManager.playerData.checkInRewards[i];
            DateTime lastCheckInDay = data.startDate.AddDays(data.totalDays - 1);

            // Removes only schedules that are both past their last day and fully claimed; an ended
            // schedule with unclaimed days stays in the list.
            if (now > lastCheckInDay && data.totalDaysClaimed >= data.totalDays)
            {
                SaveManager.playerData.checkInRewards.RemoveAt(i);
                // Steps back after RemoveAt so the element that shifted into slot i is still
                // checked.
                i--;
                totalRemoved++;
            }
        }

        if (totalRemoved > 0)
        {
            if (OnCheckInRewardAddOrRemove != null)
            {
                OnCheckInRewardAddOrRemove();
            }

            SaveManager.SaveGame(true, false, false);
        }
    }

    public bool IsRewardEmpty() {
        return SaveManager.playerData.checkInRewards.Count <= 0;
    }

    public void OpenWindow()
    {
        Core.Instance.windowManager.ShowWindow("LevelSelect/WCheckInReward");
    }
}
