namespace Elvevan.HM4
{
    /// <summary>
    /// A task done by one event: a counter with a target of 1, so progress is 0 until the subclass
    /// calls SetProgress(1). The 0 or 1 is saved like a counter's progress.
    /// </summary>
    public abstract class TriggerOnceAbstractQuestTask : CounterAbstractQuestTask
    {
        protected TriggerOnceAbstractQuestTask() : base(1)
        {
        }

        /// <summary>
        /// Empty, since a 0/1 count says nothing useful.
        /// </summary>
        public override string GetProgressString()
        {
            return string.Empty;
        }
    }
}
