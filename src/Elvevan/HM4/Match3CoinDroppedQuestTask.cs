/*
 * Adds up coins dropped in match-3 games, as reported under MATCH3_COIN_DROPPED on the message
 * bus, toward a target.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class Match3CoinDroppedQuestTask : CounterAbstractQuestTask
    {
        private MessageBus messageBus;

        public Match3CoinDroppedQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register("MATCH3_COIN_DROPPED", MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister("MATCH3_COIN_DROPPED", MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            // args[0] must be an int.
            int count = (int)args[0];

            // Each message adds its count. For example, messages of 3 and 5 give progress 8.
            SetProgress(GetProgress() + count);
        }
    }
}
