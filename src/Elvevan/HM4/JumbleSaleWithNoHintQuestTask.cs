/*
 * Counts hidden-object games finished without using a hint toward a target. A scene index of -1
 * accepts every scene.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class JumbleSaleWithNoHintQuestTask : CounterAbstractQuestTask
    {
        private HOGameplayManager hOGameplayManager;
        private int sceneIdx = -1;

        public JumbleSaleWithNoHintQuestTask(int sceneIdx, int targetCount, HOGameplayManager hOGameplayManager) : base(targetCount)
        {
            this.hOGameplayManager = hOGameplayManager;
            this.sceneIdx = sceneIdx;
        }

        public override void Start()
        {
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

            // A null or empty hint list counts as no hint used. Any recorded hint disqualifies the
            // game.
            if (data.usedHint != null && data.usedHint.Count > 0)
            {
                return;
            }

            SetProgress(GetProgress() + 1);
        }
    }
}
