namespace Elvevan.HM4
{
    /// <summary>
    /// Completes the first time the achievement list is viewed; the decor manager raises that event.
    /// </summary>
    public class AchievementViewQuestTask : TriggerOnceAbstractQuestTask
    {
        private DecorManager decorManager;

        public AchievementViewQuestTask(DecorManager decorManager)
        {
            this.decorManager = decorManager;
        }

        public override void Start()
        {
            decorManager.AchievementViewed += AchievementViewedHandler;
        }

        public override void Stop()
        {
            decorManager.AchievementViewed -= AchievementViewedHandler;
        }

        private void AchievementViewedHandler(object sender)
        {
            SetProgress(1);
        }
    }
}
