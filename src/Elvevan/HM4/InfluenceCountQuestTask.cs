/*
 * Measures total influence gathered across social levels against a target. Progress is computed on
 * demand from the saved social level, the level table and the current influence value. Change
 * events from the injected manager trigger recomputation.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using Google2u;

namespace Elvevan.HM4
{
    public class InfluenceCountQuestTask : AchievementAbstractQuestTask
    {
        private InfluenceManager manager;

        public InfluenceCountQuestTask(int targetCount, InfluenceManager manager) : base(targetCount)
        {
            this.manager = manager;
        }

        public override int GetProgress()
        {
            int progress = 0;
            int playerSocialLevel = SaveManager.playerData.socialLevel;
            // Adds the influence needed for every fully passed level. At social level 3, rows 0
            // and 1 are summed. At level 1 or below, the loop doesn't run.
            for (int i = 0; i < playerSocialLevel - 1; i++)
            {
                progress += SocialLevel.Instance.Rows[i]._InfluenceNeeded;
            }
            // The current value is read through Core.Instance, while the injected manager is only
            // used for the event subscription.
            progress += Core.Instance.influenceManager.GetValue();
            return progress;
        }

        public override void Start()
        {
            manager.ValueChanged += ValueChangedHandler;
        }

        public override void Stop()
        {
            manager.ValueChanged -= ValueChangedHandler;
        }

        private void ValueChangedHandler(object sender, int value, int prevValue)
        {
            // Forwards the manager's previous value as the previous progress.
            TriggerProgressChanged(prevValue);
        }

        public override bool ShouldRetainInComplete()
        {
            return false;
        }
    }
}
