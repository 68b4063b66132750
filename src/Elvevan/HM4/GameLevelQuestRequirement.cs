/*
 * Passes once HOUtilities.GetHOPlayedCount reaches the configured game level; a level of 5 holds
 * at 5 or more plays. Between Start and Stop it listens to the gameplay manager's GamePlayed event
 * and, after each play, raises RequirementPassed if the requirement holds and a handler is
 * attached.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    public class GameLevelQuestRequirement : IQuestRequirement
    {
        private HOGameplayManager hoGameplayManager;
        private int gameLevel;

        public GameLevelQuestRequirement(int gameLevel, HOGameplayManager hoGameplayManager)
        {
            this.gameLevel = gameLevel;
            this.hoGameplayManager = hoGameplayManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            // The count comes from HOUtilities; the stored manager only supplies the event.
            return HOUtilities.GetHOPlayedCount() >= this.gameLevel;
        }

		public void Start()
        {
            this.hoGameplayManager.GamePlayed += this.GamePlayedHandler;
        }

        public void Stop()
        {
            this.hoGameplayManager.GamePlayed -= this.GamePlayedHandler;
        }

		private void GamePlayedHandler(object sender, HOGameplayData data)
        {
            if (IsRequirementPassed() && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
