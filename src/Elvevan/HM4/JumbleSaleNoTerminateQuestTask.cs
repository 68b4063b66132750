/*
 * Counts hidden-object games played toward a target, optionally in one scene only. Progress is
 * reset to zero every time the task starts, so the games have to be played while the task stays
 * started.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class JumbleSaleNoTerminateQuestTask : CounterAbstractQuestTask
    {
        private HOGameplayManager hOGameplayManager;
        private int sceneIdx = -1;

        public JumbleSaleNoTerminateQuestTask(int sceneIdx, int targetCount, HOGameplayManager hOGameplayManager) : base(targetCount)
        {
            this.hOGameplayManager = hOGameplayManager;
            this.sceneIdx = sceneIdx;
        }

        /// <summary>
        /// Delegates with -1, which makes every scene count.
        /// </summary>
        public JumbleSaleNoTerminateQuestTask(int targetCount, HOGameplayManager hOGameplayManager) : this(-1, targetCount, hOGameplayManager)
        {
        }

        public override void Start()
        {
            // Progress is cleared before subscribing, so games from any earlier started period
            // don't carry over.
            SetProgress(0);
            hOGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hOGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        private void GamePlayedHandler(object sender, HOGameplayData data)
        {
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
            {
                return;
            }

            SetProgress(GetProgress() + 1);
        }
    }
}
