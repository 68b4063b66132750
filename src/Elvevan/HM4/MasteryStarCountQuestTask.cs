/*
 * Reports mastery stars against a target, either the global total or the count for one scene. A
 * negative scene index chooses the global count and the global event, and any other index chooses
 * the per-scene count and event.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class MasteryStarCountQuestTask : AchievementAbstractQuestTask
    {
        private HOGameplayManager hoGameplayManager;
        /// <summary>
        /// Start and Stop branch on this public field, so it has to keep the same sign between
        /// them. Otherwise Stop detaches from the wrong event.
        /// </summary>
        public int sceneIdx;

        public MasteryStarCountQuestTask(int sceneIdx, int targetCount, HOGameplayManager hoGameplayManager) : base(targetCount)
        {
            this.hoGameplayManager = hoGameplayManager;
            this.sceneIdx = sceneIdx;
        }

        /// <summary>
        /// Passes -1, which selects the global star count.
        /// </summary>
        public MasteryStarCountQuestTask(int targetCount, HOGameplayManager hoGameplayManager) : this(-1, targetCount, hoGameplayManager)
        {
        }

        public override void Start()
        {
            if (sceneIdx < 0)
            {
                hoGameplayManager.GlobalMasteryStarAchieved += GlobalMasteryStarAchievedHandler;
            }
            else
            {
                hoGameplayManager.MasteryStarAchieved += MasteryStarAchievedHandler;
            }
        }

        public override void Stop()
        {
            if (sceneIdx < 0)
            {
                hoGameplayManager.GlobalMasteryStarAchieved -= GlobalMasteryStarAchievedHandler;
            }
            else
            {
                hoGameplayManager.MasteryStarAchieved -= MasteryStarAchievedHandler;
            }
        }

        private void GlobalMasteryStarAchievedHandler(object sender, int masteryStarCount, int prevMasteryStarCount)
        {
            TriggerProgressChanged(prevMasteryStarCount);
        }

        private void MasteryStarAchievedHandler(object sender, int sceneIdx, int masteryStarCount, int prevMasteryStarCount)
        {
            // The per-scene event fires for every scene, so other scenes are filtered out here.
            if (this.sceneIdx != sceneIdx)
            {
                return;
            }
            TriggerProgressChanged(prevMasteryStarCount);
        }

        /// <summary>
        /// Progress is read live from the gameplay manager, so nothing is stored in this task.
        /// </summary>
        public override int GetProgress()
        {
            if (sceneIdx < 0)
            {
                return hoGameplayManager.GetGlobalMasteryStarCount();
            }
            else
            {
                return hoGameplayManager.GetMasteryStarCount(sceneIdx);
            }
        }
    }
}
