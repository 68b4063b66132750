/*
 * Reads the current level from the experience manager whenever asked and after each level-reached
 * event. RequirementPassed comes only from that handler, so a player already at or above the level
 * gets no event until another level is reached.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    /// <summary>
    /// Passes once the player level reaches playerLevel. It is checked on each level reached,
    /// between Start and Stop.
    /// </summary>
    public class LevelQuestRequirement : IQuestRequirement
    {
        private ExperienceManager experienceManager;
        private int playerLevel;

        public LevelQuestRequirement(int playerLevel, ExperienceManager experienceManager)
        {
            this.playerLevel = playerLevel;
            this.experienceManager = experienceManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            return this.experienceManager.GetLevel() >= this.playerLevel;
        }

        public void Start()
        {
            this.experienceManager.LevelReached += this.LevelReachedHandler;
        }

        public void Stop()
        {
            this.experienceManager.LevelReached -= this.LevelReachedHandler;
        }

        private void LevelReachedHandler(object sender, int level)
        {
            // The level argument is ignored and the manager's level is read again. With
            // playerLevel 10, reaching levels 10, 11 and 12 raises the event each time.
            if (IsRequirementPassed() && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
