using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// A task whose progress is read from game state, not stored. Subclasses report changes with
    /// TriggerProgressChanged. By default it stays watched once complete, so losing the state can
    /// take the quest out of complete again.
    /// </summary>
    public abstract class AchievementAbstractQuestTask : IQuestTask
    {
        public string description = string.Empty;

        private int targetCount;

        public event ProgressChangedHandler ProgressChanged;

        protected AchievementAbstractQuestTask(int targetCount)
        {
            this.targetCount = targetCount;
        }

        public abstract int GetProgress();

        public abstract void Start();

        public abstract void Stop();

        public string GetDescription()
        {
            return description;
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

        public virtual bool ShouldRetainInComplete()
        {
            return true;
        }

        protected void TriggerProgressChanged(int prevProgress)
        {
            ProgressChanged?.Invoke(this, prevProgress);
        }

        /// <summary>
        /// For a change of one step up from the previous progress.
        /// </summary>
        protected void TriggerProgressChanged()
        {
            TriggerProgressChanged(GetProgress() - 1);
        }
    }
}
