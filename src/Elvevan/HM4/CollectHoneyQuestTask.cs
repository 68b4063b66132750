/*
 * Adds the amount from each honey collection message to the base counter between Start and Stop.
 * The one-go task registers for the same message, so one collection can move both tasks.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Accumulates every collected honey count into a running total.
    /// </summary>
    public class CollectHoneyQuestTask : CounterAbstractQuestTask
    {
        private MessageBus messageBus;

        public CollectHoneyQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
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
            // The first message argument must be an int amount, or the cast throws.
            int count = (int)args[0];

            SetProgress(GetProgress() + count);
        }
    }
}
