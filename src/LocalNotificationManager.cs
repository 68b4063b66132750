/*
 * Schedules local notifications through UTNotifications when the app is paused and cancels all of
 * them when it resumes. Each schedule first cancels every pending notification. It then queues
 * fixed reminders at 1, 3, 6, 14 and 29 days, plus timed ones for full energy, full tickets, the
 * soonest chest unlock and the daily bonus. Each time is a delay in seconds from now.
 */
using UnityEngine;
using Lean.Localization;
using UTNotifications;
using System;
using System.Collections.Generic;

/// <summary>
/// One pending notification; time is the delay in seconds passed to ScheduleNotification.
/// </summary>
public struct LocalNotificationData
{
    public LocalNotificationID id;
    public string title;
    public string message;
    public int time;

    public LocalNotificationData(LocalNotificationID id, string title, string message, int time)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        this.time = time;
    }
}

public class LocalNotificationManager : MonoBehaviour
{
    private void Awake()
    {
        // Initializes the UTNotifications manager on Awake, before any scheduling or cancelling.
        Manager.Instance.Initialize(false);
    }

    public void ScheduleLocalNotifications()
    {
        if (Debug.isDebugBuild)
            Debug.Log("SCHEDULE LOCAL NOTIFICATIONS!");
        // Cancels first so notifications queued on an earlier pause are gone before the new set is
        // added.
        ClearAllLocalNotifications();

        List<LocalNotificationData> data = new List<LocalNotificationData>();

        data.Add(new LocalNotificationData(LocalNotificationID.Day1,
            LeanLocalization.GetTranslationText("24hr_notification_title"),
            LeanLocalization.GetTranslationText("24hr_notification_info"),
            (int)TimeSpan.FromDays(1).TotalSeconds));

        data.Add(new LocalNotificationData(LocalNotificationID.Day3,
            LeanLocalization.GetTranslationText("72hr_notification_title"),
            LeanLocalization.GetTranslationText("72hr_notification_info"),
            (int)TimeSpan.FromDays(3).TotalSeconds));

        data.Add(new LocalNotificationData(LocalNotificationID.Day6,
            LeanLocalization.GetTranslationText("6day_notification_title"),
            LeanLocalization.GetTranslationText("6day_notification_info"),
            (int)TimeSpan.FromDays(6).TotalSeconds));

        data.Add(new LocalNotificationData(LocalNotificationID.Day14,
            LeanLocalization.GetTranslationText("14day_notification_title"),
            LeanLocalization.GetTranslationText("14day_notification_info"),
            (int)TimeSpan.FromDays(14).TotalSeconds));

        data.Add(new LocalNotificationData(LocalNotificationID.Day29,
            LeanLocalization.GetTranslationText("29day_notification_title"),
            LeanLocalization.GetTranslationText("29day_notification_info"),
            (int)TimeSpan.FromDays(29).TotalSeconds));

        int energyNeedToFull = Core.Instance.energyManager.GetMaxValue() - Core.Instance.energyManager.GetValue();
        // The refill cooldown is multiplied by 60 to give seconds, e.g. 4 missing energy at a
        // cooldown of 5 gives 4 * 5 * 60 = 1200.
        int refillTime = (int)(energyNeedToFull * Core.Instance.energyManager.GetRefillCooldown() * 60f);
        System.DateTime lastRefillTime = Core.Instance.cooldownManager.GetStartTime(CooldownID.Energy);

        // A MinValue start time means no energy cooldown is recorded, so nothing is scheduled.
        // Otherwise the seconds since that start are subtracted, e.g. 1200 - 300 gives 900; a
        // result of 0 or less adds nothing.
        if (energyNeedToFull > 0 && !lastRefillTime.Equals(System.DateTime.MinValue))
        { //schedule notif when energy available
            int timePassed = (int)System.DateTime.UtcNow.Subtract(lastRefillTime).TotalSeconds;
            refillTime -= timePassed;
            if (refillTime > 0)
            {
                data.Add(new LocalNotificationData(LocalNotificationID.EnergyFull,
                    LeanLocalization.GetTranslationText("energy_notification_title"),
                    LeanLocalization.GetTranslationText("energy_notification_info"),
                    refillTime));

                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("Notif Energy Full in {0} seconds.", refillTime));
            }
        }

        int ticketNeedToFull = Core.Instance.ticketManager.GetMaxValue() - Core.Instance.ticketManager.GetValue();
        // Same calculation as energy, but with the fixed TicketManager.REFILL_BASE_COOLDOWN
        // instead of a per-manager cooldown.
        int refillTicketTime = (int)(ticketNeedToFull * TicketManager.REFILL_BASE_COOLDOWN * 60f);
        System.DateTime lastRefillTicketTime = Core.Instance.cooldownManager.GetStartTime(CooldownID.Ticket);

        if (ticketNeedToFull > 0 && !lastRefillTicketTime.Equals(System.DateTime.MinValue))
        { //schedule notif when tickets are full
            int timePassed = (int)System.DateTime.UtcNow.Subtract(lastRefillTicketTime).TotalSeconds;
            refillTicketTime -= timePassed;
            if (refillTicketTime > 0)
            {
                data.Add(new LocalNotificationData(LocalNotificationID.TicketFull,
                    LeanLocalization.GetTranslationText("ticket_notification_title"),
                    LeanLocalization.GetTranslationText("ticket_notification_info"),
                    refillTicketTime));

                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("Notif Ticket Full in {0} seconds.", refillTicketTime));
            }
        }

        // int.MaxValue marks that no chest was found; it stays when no chest has positive time
        // left, and then no chest notification is added.
        int soonestChestOpenTime = int.MaxValue;
        for (int i = 0; i < ChestManager.WORKING_CHEST_CAPACITY; i++)
        { //get the soonest chest unlocked from all type
            int timeLeft = Core.Instance.chestManager.GetOpenChestTimeLeft(i);
            // Chests with 0 or less time left are ignored, e.g. times 0, 600 and 300 give 300.
            if (timeLeft < soonestChestOpenTime && timeLeft > 0)
            {
                soonestChestOpenTime = timeLeft;
            }
        }
        if (soonestChestOpenTime > 0 && soonestChestOpenTime != int.MaxValue)
        {
            data.Add(new LocalNotificationData(LocalNotificationID.ChestUnlocked,
                    LeanLocalization.GetTranslationText("chest_notification_title"),
                    LeanLocalization.GetTranslationText("chest_notification_info"),
                    soonestChestOpenTime));

            if (Debug.isDebugBuild)
                Debug.Log(string.Format("Notif Chest Unlocked in {0} seconds.", soonestChestOpenTime));
        }

        // Remaining daily bonus cooldown cut to whole seconds; 0 or less adds no notification.
        int dailyBonusCooldown = (int)Core.Instance.cooldownManager.GetCooldown(CooldownID.DailyBonus, true);
        if (dailyBonusCooldown > 0)
        {
            data.Add(new LocalNotificationData(LocalNotificationID.DailyBonusAvailable,
                    LeanLocalization.GetTranslationText("daily_bonus_notification_title"),
                    LeanLocalization.GetTranslationText("daily_bonus_notification_info"),
                    dailyBonusCooldown));

            if (Debug.isDebugBuild)
                Debug.Log(string.Format("Notif Daily Bonus Available in {0} seconds.", dailyBonusCooldown));
        }

        foreach (LocalNotificationData d in data)
        {
            // The LocalNotificationID value, cast to int, is used as the notification id.
            UTNotifications.Manager.Instance.ScheduleNotification(d.time, d.title, d.message, (int)d.id);
        }
    }

    public void ClearAllLocalNotifications()
    {
        if (Debug.isDebugBuild)
            Debug.Log("CLEAR LOCAL NOTIFICATIONS!");
        UTNotifications.Manager.Instance.CancelAllNotifications();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pausing schedules and resuming clears, so these notifications are only pending while the
        // app is in the background.
        if (pauseStatus)
        {
            ScheduleLocalNotifications();
        }
        else
        {
            ClearAllLocalNotifications();
        }
    }
}
