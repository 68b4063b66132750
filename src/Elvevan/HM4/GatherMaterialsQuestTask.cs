/*
 * Keeps a running total of the material gathered in each gather message received between Start and
 * Stop. The total lives in the counter base, so saved progress can be put back through
 * SetProgress.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Accumulates every gathered material count into a running total.
    /// </summary>
    public class GatherMaterialsQuestTask : CounterAbstractQuestTask
    {
        private MessageBus messageBus;

        public GatherMaterialsQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register(MessageBus.GATHER_MATERIAL, MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister(MessageBus.GATHER_MATERIAL, MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            // The amount is cast to int from the first argument, so the message must carry it
            // there.
            int count = (int)args[0];

            SetProgress(GetProgress() + count);
        }
    }
}
