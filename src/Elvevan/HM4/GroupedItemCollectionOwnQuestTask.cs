/*
 * Counts how many of its subtasks are complete, as the other grouped tasks do. Subtasks here stay
 * started and subscribed after they complete, because a subtask can fall back out of completion.
 * The handler reports a change to the group in both directions. Start subscribes only to subtasks
 * already added, and Stop detaches them all.
 */
using Elvevan.HM4.QuestSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4
{
    public class GroupedItemCollectionOwnQuestTask : IQuestTask, IGroupedQuestTask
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
            foreach (IQuestTask task in tasks)
            {
                // Each subtask's ratio is clamped to 1 so the mean stays within 0..1. For example,
                // 1.2 and 0.4 give 0.7. With no subtasks the float division is 0/0, which is NaN.
                float ratio = task.GetProgressRatio();
                if (ratio > 1)
                {
                    ratio = 1f;
                }
                progress += ratio;
            }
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
                task.ProgressChanged -= ProgressChangedHandler;
            }
        }

        private void ProgressChangedHandler(IQuestTask task, int prevProgress)
        {
            // When nothing listens to the group, the handler does no work at all.
            if (ProgressChanged != null)
            {
                bool isComplete = task.IsComplete(task.GetProgress());
                bool wasComplete = task.IsComplete(prevProgress);

                if (!wasComplete && isComplete)
                {
                    // One subtask just became complete, so the earlier count was one less. For
                    // example, if 3 are complete now, 2 is reported as the previous progress.
                    ProgressChanged(this, GetProgress() - 1);
                }
                else if (wasComplete && !isComplete)
                {
                    // One subtask just dropped out of completion, so the earlier count was one
                    // more. For example, if 1 is complete now, 2 is reported.
                    ProgressChanged(this, GetProgress() + 1);
                }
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
            return progress >= tasks.Count;
        }

        public bool ShouldRetainInComplete()
        {
            // Returns true, whereas the craft and find groups return false.
            return true;
        }
    }
}
