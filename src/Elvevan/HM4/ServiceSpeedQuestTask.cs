/*
 * Counts the games reported through GamePlayed that finished within the time limit, adding one per
 * game and optionally only for one scene. The only constructor takes a scene index, so pass -1 to
 * accept every scene.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// The scene index is optional. If nothing supplied, will count all scenes
    /// </summary>
    public class ServiceSpeedQuestTask : CounterAbstractQuestTask
    {
        HOGameplayManager hOGameplayManager;
        int sceneIdx = -1;
        double timeLimit;

        public ServiceSpeedQuestTask(int sceneIdx, double timeLimit, int targetCount, HOGameplayManager hOGameplayManager) : base(targetCount)
        {
            this.hOGameplayManager = hOGameplayManager;
            this.sceneIdx = sceneIdx;
            this.timeLimit = timeLimit;
        }

        public override void Start()
        {
            hOGameplayManager.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hOGameplayManager.GamePlayed -= GamePlayedHandler;
        }

        void GamePlayedHandler(object sender, HOGameplayData data)
        {
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
                return;
            // The limit is inclusive: with a timeLimit of 120, a completionTime of exactly 120
            // counts and 120.5 does not. The units are whatever completionTime uses.
            if(data.completionTime <= timeLimit)
                SetProgress(GetProgress() + 1);
        }
    }
}
