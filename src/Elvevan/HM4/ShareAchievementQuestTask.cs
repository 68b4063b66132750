/*
 * Sets progress to 1 whenever the Facebook manager reports a shared achievement between Start and
 * Stop. The achievement index is ignored, so any achievement satisfies the task.
 */
namespace Elvevan.HM4
{
    public class ShareAchievementQuestTask : TriggerOnceAbstractQuestTask
    {
        FacebookManager fbm;
        public ShareAchievementQuestTask(FacebookManager fbm)
        {
            this.fbm = fbm;
        }

        public override void Start()
        {
            fbm.AchievementShared += AchievementSharedHandler;
        }

        public override void Stop()
        {
            fbm.AchievementShared -= AchievementSharedHandler;
        }

        void AchievementSharedHandler(int achievementIdx)
        {
            SetProgress(1);
        }
    }
}
