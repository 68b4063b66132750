/*
 * Subscribes to the daily bonus claimed message while started and marks the task done by setting
 * progress to 1 on the trigger-once base.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Completes on the first daily bonus claimed message; its arguments are ignored.
    /// </summary>
    public class DailyBonusClaimedQuestTask : TriggerOnceAbstractQuestTask
    {
        /// <summary>
        /// Start and Stop both use this field, so replacing the bus between them would leave the
        /// handler registered on the old one.
        /// </summary>
        public MessageBus messageBus;

        public DailyBonusClaimedQuestTask(MessageBus messageBus)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register(MessageBus.DAILY_BONUS_CLAIMED, MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister(MessageBus.DAILY_BONUS_CLAIMED, MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            SetProgress(1);
        }
    }
}
