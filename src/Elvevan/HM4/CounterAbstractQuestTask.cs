using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// A task that counts up towards a target. Subclasses listen in Start/Stop and add to the count
    /// through SetProgress, which is also how saved progress is put back.
    /// </summary>
    public abstract class CounterAbstractQuestTask : IQuestTask, IProgressSetForQuestTask
    {
        public string description = string.Empty;

        private int progress = 0;
        private int targetCount;

        public event ProgressChangedHandler ProgressChanged;

        protected CounterAbstractQuestTask(int targetCount)
        {
            this.targetCount = targetCount;
        }

        protected int TargetCount
        {
            get { return targetCount; }
        }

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

        /// <summary>
        /// Listeners hear only a real change, with the count from before it.
        /// </summary>
        public void SetProgress(int progress)
        {
            int prevProgress = this.progress;
            this.progress = progress;
            if (progress != prevProgress)
            {
                ProgressChanged?.Invoke(this, prevProgress);
            }
        }

        public virtual string GetProgressString()
        {
            return GetProgress() + "/" + targetCount;
        }

        public float GetProgressRatio()
        {
            return (float)GetProgress() / targetCount;
        }

        public bool IsComplete(int progress)
        {
            return progress >= targetCount;
        }

        public bool ShouldRetainInComplete()
        {
            return false;
        }
    }
}
