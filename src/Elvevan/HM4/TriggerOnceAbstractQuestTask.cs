using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// A task done by one event: progress is 0 until the subclass calls SetProgress(1). The 0 or 1
    /// is saved like a counter's progress.
    /// </summary>
    public abstract class TriggerOnceAbstractQuestTask : IQuestTask, IProgressSetForQuestTask
    {
        public string description = string.Empty;

        private int progress = 0;

        public event ProgressChangedHandler ProgressChanged;

        public abstract void Start();

        public abstract void Stop();

        public string GetDescription()
        {
            return description;
        }

        public int GetProgress()
        {
            return progress;
        }

        public void SetProgress(int progress)
        {
            int prevProgress = this.progress;
            this.progress = progress;
            if (progress != prevProgress)
            {
                ProgressChanged?.Invoke(this, prevProgress);
            }
        }

        /// <summary>
        /// Empty, since a 0/1 count says nothing useful.
        /// </summary>
        public string GetProgressString()
        {
            return string.Empty;
        }

        public float GetProgressRatio()
        {
            return IsComplete(progress) ? 1f : 0f;
        }

        public bool IsComplete(int progress)
        {
            return progress >= 1;
        }

        public bool ShouldRetainInComplete()
        {
            return false;
        }
    }
}
