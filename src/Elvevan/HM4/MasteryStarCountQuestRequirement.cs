/*
 * Adapts HOGameplayManager's global mastery star total to IQuestRequirement. IsRequirementPassed
 * can be polled at any time, while Start subscribes to star changes and Stop removes that handler.
 * Each Start needs one matching Stop, or the handler runs more than once per change.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    /// <summary>
    /// Passes once the mastery stars over all scenes reach masteryStars. It is checked each time the
    /// global count changes, between Start and Stop.
    /// </summary>
    public class MasteryStarCountQuestRequirement : IQuestRequirement
    {
        private HOGameplayManager hoGameplayManager;
        private int masteryStars;

        public MasteryStarCountQuestRequirement(int masteryStars, HOGameplayManager hoGameplayManager)
        {
            this.masteryStars = masteryStars;
            this.hoGameplayManager = hoGameplayManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            return this.hoGameplayManager.GetGlobalMasteryStarCount() >= this.masteryStars;
        }

        public void Start()
        {
            this.hoGameplayManager.GlobalMasteryStarAchieved += this.GlobalMasteryStarAchievedHandler;
        }

        public void Stop()
        {
            this.hoGameplayManager.GlobalMasteryStarAchieved -= this.GlobalMasteryStarAchievedHandler;
        }

        private void GlobalMasteryStarAchievedHandler(object sender, int masteryStarCount, int prevMasteryStarCount)
        {
            // Ignores both counts passed in and rereads the total, so once the threshold is met
            // every later star change raises RequirementPassed again.
            if (IsRequirementPassed() && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
