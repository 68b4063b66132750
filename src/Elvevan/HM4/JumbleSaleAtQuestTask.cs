/*
 * Counts hidden-object games played toward a target, either in one scene or in every scene.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class JumbleSaleAtQuestTask : CounterAbstractQuestTask
    {
        private HOGameplayManager hoGameplayManager;
        private int sceneIdx = -1;

        /// <summary>
        /// A sceneIdx of -1 here also means any scene.
        /// </summary>
        public JumbleSaleAtQuestTask(int sceneIdx, int targetCount, HOGameplayManager hoGameplayManager) : base(targetCount)
        {
            this.hoGameplayManager = hoGameplayManager;
            this.sceneIdx = sceneIdx;
        }

        /// <summary>
        /// With no scene given, games in every scene count.
        /// </summary>
        public JumbleSaleAtQuestTask(int targetCount, HOGameplayManager hoGameplayManager) : base(targetCount)
        {
            this.hoGameplayManager = hoGameplayManager;
            sceneIdx = -1;
        }

        public override void Start()
        {
            hoGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hoGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        private void GamePlayedHandler(object sender, HOGameplayData data)
        {
            // Games in other scenes are ignored when a scene is set.
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
            {
                return;
            }

            // Each qualifying game adds exactly 1, whatever happened in it.
            SetProgress(GetProgress() + 1);
        }
    }
}
