namespace Elvevan.HM4
{
    /// <summary>
    /// The scene index is optional. If nothing supplied, will count all scenes
    /// </summary>
    public class SellItemsQuestTask : CounterAbstractQuestTask
    {
        HOGameplayManager hoGameplayManager;
        int sceneIdx = -1;

        public SellItemsQuestTask(int sceneIdx, int targetCount, HOGameplayManager hoGameplayManager) : base(targetCount)
        {
            this.hoGameplayManager = hoGameplayManager;
            this.sceneIdx = sceneIdx;
        }

        public SellItemsQuestTask(int targetCount, HOGameplayManager hoGameplayManager) : this(-1, targetCount, hoGameplayManager)
        {
        }

        /// <summary>
        /// Restrict scene to only 1 scene so that the sold count
        /// </summary>
        /// <param name="sceneIdx"></param>
        public void RestrictSceneTo(int sceneIdx)
        {
            // This can be called after construction; the new filter only applies to plays reported
            // from then on.
            this.sceneIdx = sceneIdx;
        }

        public bool IsComplete()
        {
            // Progress above the target still counts as complete.
            return GetProgress() >= TargetCount;
        }

        public override void Start()
        {
            hoGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hoGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        void GamePlayedHandler(object sender, HOGameplayData data)
        {
            // The -1 filter accepts every scene.
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
                return;

            // Sold counts add up across plays. For example, 3 items in one play and 4 in the next
            // give 7.
            SetProgress(GetProgress() + data.itemSoldCount);
        }
    }
}
