// Stand-in for UTNotifications: local notifications are kept in a list (nothing is shown); tests read Manager.Instance.Scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string text;
        public DateTime triggerTime;
    }

    public class Manager
    {
        static Manager instance;

        public static Manager Instance { get { return instance ?? (instance = new Manager()); } }

        static Manager()
        {
            Engine.Resetting += () => instance = null;
        }

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        // A notification with the same id replaces the earlier one.
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            Scheduled.RemoveAll(n => n.id == id);
            Scheduled.Add(new ScheduledNotification { id = id, title = title, text = text, triggerTime = DateTime.UtcNow.AddSeconds(triggerInSeconds) });
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
        }
    }
}
