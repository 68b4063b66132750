/*
 * Adds the customerServedCount of each game reported through GamePlayed to progress. It counts
 * games from one scene only, or from all scenes when the default sceneIdx of -1 is used.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// The scene index is optional. If nothing supplied, will count all scenes
    /// </summary>
    public class ServeCustomerQuestTask : CounterAbstractQuestTask
    {
        HOGameplayManager hom;
        int sceneIdx = -1;

        public ServeCustomerQuestTask(int sceneIdx, int targetCount, HOGameplayManager hom) : base(targetCount)
        {
            this.sceneIdx = sceneIdx;
            this.hom = hom;
        }
        
        public ServeCustomerQuestTask(int targetCount, HOGameplayManager hom) : this(-1, targetCount, hom)
        {
        }

        public override void Start()
        {
            hom.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hom.GamePlayed -= GamePlayedHandler;
        }

        void GamePlayedHandler(object sender, HOGameplayData data)
        {
            // Example: a task for scene 3 ignores games reported for scene 1, and a game in scene
            // 3 that served 7 customers raises progress by 7.
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
                return;

            SetProgress(GetProgress() + data.customerServedCount);
        }
    }
}
