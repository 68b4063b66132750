/*
 * Counts match-3 coin games started, one per MATCH3_COIN_PLAY message on the message bus, toward a
 * target.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class Match3CoinPlayQuestTask : CounterAbstractQuestTask
    {
        private MessageBus mb;

        public Match3CoinPlayQuestTask(int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("MATCH3_COIN_PLAY", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("MATCH3_COIN_PLAY", MessageHandler);
        }

        public void MessageHandler(object[] args)
        {
            // The message arguments are ignored, and each message adds 1.
            SetProgress(GetProgress() + 1);
        }
    }
}
