/*
 * Counts a streak of consecutive days on which the game was running, stored as a set of date
 * strings. A day is recorded when the day changes and once after the quest manager finishes its
 * initial setup. The streak restarts when yesterday is missing. The set is saved and restored as
 * one comma-separated string through the composite progress methods.
 */
using Elvevan.HM4.QuestSystem;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Elvevan.HM4
{
    public class LoginToGameCountQuestTask : AchievementAbstractQuestTask, ICompositeProgressSetForQuestTask
    {
        /// <summary>
        /// Holds the date strings of the current streak, so the streak length is the set size.
        /// </summary>
        private HashSet<string> dateHash = new HashSet<string>();

        public LoginToGameCountQuestTask(int targetCount) : base(targetCount)
        {
        }

        public override int GetProgress()
        {
            return dateHash.Count;
        }

        public override void Start()
        {
            TimeManager timeManager = Core.Instance.timeManager;
            timeManager.OnDayChanged += OnDayChangedHandler;
            Core.Instance.questManager.InitialSetupCompleted += QuestManagerInitialSetupCompletedHandler;
        }

        /// <summary>
        /// Records today once after the quest manager's setup, then detaches itself so this happens
        /// only once per subscription.
        /// </summary>
        private void QuestManagerInitialSetupCompletedHandler()
        {
            OnDayChangedHandler();
            Core.Instance.questManager.InitialSetupCompleted -= QuestManagerInitialSetupCompletedHandler;
        }

        public override void Stop()
        {
            TimeManager timeManager = Core.Instance.timeManager;
            timeManager.OnDayChanged -= OnDayChangedHandler;
        }

        private void OnDayChangedHandler()
        {
            int prevProgress = GetProgress();
            if (VerifyAndAddToday())
            {
                TriggerProgressChanged(prevProgress);
            }
        }

        public bool VerifyAndAddToday()
        {
            // Keys are DateTime.ToString() of local midnight. Saved strings only match if they
            // were formatted the same way.
            DateTime todayDateTime = DateTime.Now.Date;
            string today = todayDateTime.ToString();
            DateTime yesterdayDateTime = DateTime.Now.AddDays(-1).Date;
            string yesterday = yesterdayDateTime.ToString();

            // A second call on the same day changes nothing and reports no progress.
            if (dateHash.Contains(today))
            {
                return false;
            }

            // A gap breaks the streak. With {Mon}, a login on Tue gives {Mon, Tue}, which is 2.
            // With {Mon, Tue}, a login on Thu clears the set and leaves {Thu}, which is 1.
            if (!dateHash.Contains(yesterday))
            {
                dateHash.Clear();
            }

            dateHash.Add(today);
            return true;
        }

        public string GetCompositeProgress()
        {
            // Joins the dates with commas. Set order isn't defined, but order is irrelevant since
            // the string is read back into a set.
            StringBuilder sb = new StringBuilder();
            foreach (string date in dateHash)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(date);
            }
            return sb.ToString();
        }

        public void SetCompositeProgress(string progress)
        {
            // Null is treated as empty.
            if (progress == null)
            {
                progress = string.Empty;
            }
            // Splitting an empty string yields one empty entry, which is added to the set.
            string[] components = progress.Split(',');
            dateHash = new HashSet<string>();
            for (int i = 0; i < components.Length; i++)
            {
                dateHash.Add(components[i]);
            }
        }
    }
}
