/*
 * Counts distinct hidden-object scenes played, by setting one bit per scene index in an int mask.
 * The mask itself is what GetProgress returns and SetProgress restores. IsComplete, the ratio and
 * the progress string all count the set bits and compare that number with the target.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class JumbleSaleAtDifferentScenesQuestTask : IQuestTask, IProgressSetForQuestTask
    {
        /// <summary>
        /// Bit n is set once a game in scene n has been played.
        /// </summary>
        private int progressBit = 0;
        private int targetCount;
        private HOGameplayManager hOGameplayManager;
        public string description = string.Empty;

        public JumbleSaleAtDifferentScenesQuestTask(int targetCount, HOGameplayManager hOGameplayManager)
        {
            this.hOGameplayManager = hOGameplayManager;
            this.targetCount = targetCount;
        }

        public event ProgressChangedHandler ProgressChanged;

        public string GetDescription()
        {
            return description;
        }

        /// <summary>
        /// Returns the raw mask, not a count. Listeners receive masks too, so prevProgress has to
        /// go back through IsComplete rather than be compared as a number.
        /// </summary>
        public int GetProgress()
        {
            return progressBit;
        }

        public string GetProgressString()
        {
            return Utilities.BitCount(GetProgress()) + "/" + targetCount;
        }

        public float GetProgressRatio()
        {
            return (float)Utilities.BitCount(progressBit) / targetCount;
        }

        /// <summary>
        /// Takes a mask. For example, 0b101 (scenes 0 and 2) counts as 2.
        /// </summary>
        public bool IsComplete(int progressBit)
        {
            return Utilities.BitCount(progressBit) >= targetCount;
        }

        public void Start()
        {
            hOGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public void Stop()
        {
            hOGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        public bool ShouldRetainInComplete()
        {
            return false;
        }

        /// <summary>
        /// Restores a mask directly and raises no event.
        /// </summary>
        public void SetProgress(int progressBit)
        {
            this.progressBit = progressBit;
        }

        private void GamePlayedHandler(object sender, HOGameplayData data)
        {
            int prevProgress = progressBit;
            // Replaying a scene leaves the mask unchanged, so no event is raised. With mask 0b001,
            // a game in scene 2 gives 0b101 and reports 1 as the previous value.
            progressBit = progressBit | (1 << data.sceneIdx);
            if (progressBit != prevProgress)
            {
                ProgressChanged?.Invoke(this, prevProgress);
            }
        }
    }
}
