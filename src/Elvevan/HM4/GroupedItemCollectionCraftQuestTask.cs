/*
 * Combines several subtasks into one task whose progress is how many of them are complete. Start
 * starts each subtask in the list and subscribes to its ProgressChanged. When a subtask moves from
 * incomplete to complete, the handler stops that subtask, unsubscribes from it and raises this
 * task's own ProgressChanged. Subtasks added through AddTask after Start are neither started nor
 * listened to, so the list has to be filled first.
 */
using Elvevan.HM4.QuestSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4
{
    public class GroupedItemCollectionCraftQuestTask : IQuestTask, IGroupedQuestTask
    {
        public string description;

        private bool completed = false;

        private List<IQuestTask> tasks = new List<IQuestTask>();
        public event ProgressChangedHandler ProgressChanged;

        public void AddTask(IQuestTask task)
        {
            tasks.Add(task);
        }

        public List<IQuestTask> GetTasks()
        {
            return tasks;
        }

        public string GetDescription()
        {
            return description;
        }

        public string GetProgressString()
        {
            return string.Empty;
        }

        public float GetProgressRatio()
        {
            float progress = 0;
            // Each subtask's ratio is capped at 1 before averaging, so an overshooting subtask
            // cannot make up for an unfinished one. For example, ratios 1.5 and 0.2 give (1 + 0.2)
            // / 2 = 0.6.
            foreach (IQuestTask task in tasks)
            {
                float ratio = task.GetProgressRatio();
                if (ratio > 1)
                {
                    ratio = 1f;
                }
                progress += ratio;
            }
            // With no subtasks this is a float 0/0, which yields NaN.
            return progress / tasks.Count;
        }

        public void Start()
        {
            foreach (IQuestTask task in tasks)
            {
                task.Start();
                task.ProgressChanged += ProgressChangedHandler;
            }
        }

        public void Stop()
        {
            foreach (IQuestTask task in tasks)
            {
                task.Stop();
                // For a subtask that already completed, the handler was removed earlier, and
                // removing it again is a no-op for a C# event.
                task.ProgressChanged -= ProgressChangedHandler;
            }
        }

        private void ProgressChangedHandler(IQuestTask task, int prevProgress)
        {
            bool isComplete = task.IsComplete(task.GetProgress());
            bool wasComplete = task.IsComplete(prevProgress);
            // Only the crossing into completion counts. Further progress on an already complete
            // subtask, or a change that leaves it incomplete, raises nothing here.
            if (!wasComplete && isComplete)
            {
                task.Stop();
                task.ProgressChanged -= ProgressChangedHandler;
                // The subtask is detached first, so it reports nothing more. Exactly one subtask
                // just became complete, so the group's previous progress is the current count
                // minus one.
                ProgressChanged?.Invoke(this, GetProgress() - 1);
            }
        }

        public int GetProgress()
        {
            int progress = 0;
            foreach (IQuestTask task in tasks)
            {
                if (task.IsComplete(task.GetProgress()))
                {
                    progress++;
                }
            }
            return progress;
        }

        public bool IsComplete(int progress)
        {
            // An empty group is complete at progress 0.
            return progress >= tasks.Count;
        }

        public bool ShouldRetainInComplete()
        {
            return false;
        }
    }
}
