/*
 * Tracks the best total of coins dropped in a single match-3 game, from the total sent on the
 * message bus when a game completes.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class Match3CoinDroppedInOneGoQuestTask : CounterAbstractQuestTask
    {
        private MessageBus messageBus;

        public Match3CoinDroppedInOneGoQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            int count = (int)args[0];

            // Keeps the highest single-game total. With progress 30, a total of 25 is ignored and
            // a total of 40 sets progress to 40.
            if (count <= GetProgress())
            {
                return;
            }

            SetProgress(count);
        }
    }
}
