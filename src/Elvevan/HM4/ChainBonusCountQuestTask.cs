/*
 * Adds each played game's chain bonus count to a counter stored in the base class, filtered by
 * scene. SetProgress notifies listeners only when the sum changes, so a game with no chain bonuses
 * adds nothing and raises no event.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Counts chain bonuses made in games played in one scene, or in any scene when sceneIdx is -1.
    /// </summary>
    public class ChainBonusCountQuestTask : CounterAbstractQuestTask
    {
        private HOGameplayManager hoGameplayManager;
        /// <summary>
        /// -1 means every scene, and the constructor always overwrites this default.
        /// </summary>
        private int sceneIdx = -1;

        public ChainBonusCountQuestTask(int sceneIdx, int targetCount, HOGameplayManager hoGameplayManager) : base(targetCount)
        {
            this.hoGameplayManager = hoGameplayManager;
            this.sceneIdx = sceneIdx;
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
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
            {
                return;
            }

            SetProgress(GetProgress() + data.chainBonusCount);
        }
    }
}
