/*
 * Completes once on any HONEY_TRADE_GEM message on the message bus. The handler is registered on
 * Start and unregistered on Stop.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    public class HoneyTradeGemQuestTask : TriggerOnceAbstractQuestTask
    {
        public MessageBus messageBus;

        public HoneyTradeGemQuestTask(MessageBus messageBus)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register("HONEY_TRADE_GEM", MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister("HONEY_TRADE_GEM", MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            // The message arguments are ignored, and any message sets progress to 1.
            SetProgress(1);
        }
    }
}
