/*
 * Listens for honey collection messages and keeps the largest single amount seen as progress. The
 * task completes once one collection reaches the target.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Tracks the best single honey collection rather than a running total.
    /// </summary>
    public class CollectHoneyInOneGoQuestTask : CounterAbstractQuestTask
    {
        private MessageBus messageBus;

        public CollectHoneyInOneGoQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        /// <summary>
        /// Returns empty, so no count string is shown for this task.
        /// </summary>
        public override string GetProgressString()
        {
            return string.Empty;
        }

        public override void Start()
        {
            messageBus.Register(MessageBus.COLLECT_HONEY, MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister(MessageBus.COLLECT_HONEY, MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            int count = (int)args[0];

            // An equal or smaller amount leaves the best unchanged: after 40, a collection of 30
            // is ignored and one of 55 sets progress to 55.
            if (count <= GetProgress())
            {
                return;
            }

            SetProgress(count);
        }
    }
}
