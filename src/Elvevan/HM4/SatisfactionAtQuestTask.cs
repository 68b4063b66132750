/*
 * After each game reported through GamePlayed, adds one to progress when that game's average
 * satisfaction reaches the target. Progress therefore counts qualifying games, not satisfaction
 * points. A sceneIdx of -1 accepts games from any scene.
 */
namespace Elvevan.HM4
{
    public class SatisfactionAtQuestTask : CounterAbstractQuestTask
    {
        HOGameplayManager hogm;
        int sceneIdx;
        float targetSatisfaction;
        public SatisfactionAtQuestTask(int sceneIdx, float targetSatisfaction, int targetCount, HOGameplayManager hogm) : base(targetCount)
        {
            this.hogm = hogm;
            this.sceneIdx = sceneIdx;
            this.targetSatisfaction = targetSatisfaction;
        }

        public override void Start()
        {
            hogm.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hogm.GamePlayed -= GamePlayedHandler;
        }

        void GamePlayedHandler(object sender, HOGameplayData data)
        {
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
                return;
            // The comparison is inclusive: with a target of 4.5, a game averaging exactly 4.5
            // counts.
            if(data.averageSatisfaction >= targetSatisfaction)
            {
                SetProgress(GetProgress() + 1);
            }
        }
    }
}
