/*
 * Reports the number of claimed achievement stars as quest progress. The total is read from the
 * achievements manager on every call rather than stored. Start subscribes to claim events and Stop
 * unsubscribes, so listeners hear of claims only between the two calls.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Counts claimed achievement stars over all achievements.
    /// </summary>
    public class AchievementStarCountQuestTask : AchievementAbstractQuestTask
    {
        private AchievementsManager achievementsManager;

        public AchievementStarCountQuestTask(int targetCount, AchievementsManager achievementsManager) : base(targetCount)
        {
            this.achievementsManager = achievementsManager;
        }

        public override int GetProgress()
        {
            return achievementsManager.GetTotalClaimedAchievementsStar();
        }

        public override void Start()
        {
            achievementsManager.AchievementClaimed += AchievementClaimedHandler;
        }

        public override void Stop()
        {
            achievementsManager.AchievementClaimed -= AchievementClaimedHandler;
        }

        /// <summary>
        /// The previous progress passed on is the current total minus one, so 5 after a claim that
        /// made the total 6.
        /// </summary>
        private void AchievementClaimedHandler(int achievementId)
        {
            // Each claim adds one star.
            TriggerProgressChanged();
        }
    }
}
