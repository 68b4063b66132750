/*
 * Reports how many achievements have at least one claimed star, read from the achievements manager
 * on each call. A claim event raises a progress change only when it brought that achievement to
 * exactly one star. The handler stays subscribed from Start until Stop.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Counts achievements with at least one claimed star.
    /// </summary>
    public class AchievementUnlockedCountQuestTask : AchievementAbstractQuestTask
    {
        private AchievementsManager achievementsManager;

        public AchievementUnlockedCountQuestTask(int targetCount, AchievementsManager achievementsManager) : base(targetCount)
        {
            this.achievementsManager = achievementsManager;
        }

        public override int GetProgress()
        {
            return achievementsManager.GetUnlockedAchievementCount();
        }

        public override void Start()
        {
            achievementsManager.AchievementClaimed += AchievementClaimedHandler;
        }

        public override void Stop()
        {
            achievementsManager.AchievementClaimed -= AchievementClaimedHandler;
        }

        private void AchievementClaimedHandler(int achievementId)
        {
            // Only the first star of an achievement unlocks it.
            if (achievementsManager.GetAchievementClaimedStars(achievementId) != 1)
            {
                return;
            }
            TriggerProgressChanged();
        }
    }
}
