/*
 * Completes once the first time the experience manager reports that a level was reached.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class LevelUpQuestTask : TriggerOnceAbstractQuestTask
    {
        private ExperienceManager experienceManager;

        public LevelUpQuestTask(ExperienceManager experienceManager)
        {
            this.experienceManager = experienceManager;
        }

        public override void Start()
        {
            experienceManager.LevelReached += LevelReachedHandler;
        }

        public override void Stop()
        {
            experienceManager.LevelReached -= LevelReachedHandler;
        }

        private void LevelReachedHandler(object sender, int level)
        {
            // The reached level is ignored, and any level-up sets progress to 1.
            SetProgress(1);
        }
    }
}
