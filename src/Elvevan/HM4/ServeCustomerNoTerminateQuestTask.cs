namespace Elvevan.HM4
{
    /// <summary>
    /// The scene index is optional. If nothing supplied, will count all scenes. This is a special
    /// type of ServeCustomerQuestTask that counts the amount of customer served pass the times of game play was terminated.
    /// That is you cannot complete this quest task on the same play of game, you have to restart the game again to have another run.
    /// </summary>
    public class ServeCustomerNoTerminateQuestTask : CounterAbstractQuestTask
    {
        HOGameplayManager hOGameplayManager;
        int sceneIdx = -1;

        public ServeCustomerNoTerminateQuestTask(int sceneIdx, int targetCount, HOGameplayManager hOGameplayManager) : base(targetCount)
        {
            this.hOGameplayManager = hOGameplayManager;
            this.sceneIdx = sceneIdx;
        }
        
        public ServeCustomerNoTerminateQuestTask(int targetCount, HOGameplayManager hOGameplayManager) : this(-1, targetCount, hOGameplayManager)
        {
        }

        public override void Start()
        {
            // Progress is reset on every Start, so only customers served since this start count
            // toward the target.
            SetProgress(0);
            hOGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hOGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        void GamePlayedHandler(object sender, HOGameplayData data)
        {
            // The -1 filter accepts every scene.
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
                return;

            // Each play adds its served count. For example, with a target of 50, 20 in one play
            // and 30 in the next complete it, as long as Start is not called again between them.
            SetProgress(GetProgress() + data.customerServedCount);
        }
    }
}
