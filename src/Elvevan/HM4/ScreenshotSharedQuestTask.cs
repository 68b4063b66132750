/*
 * Sets progress to 1 when the Facebook manager raises ScreenshotShared while the task is started.
 * Later shares set the same value and add nothing more.
 */
namespace Elvevan.HM4
{
    public class ScreenshotSharedQuestTask : TriggerOnceAbstractQuestTask
    {
        FacebookManager facebookManager;

        public ScreenshotSharedQuestTask(FacebookManager facebookManager)
        {
            this.facebookManager = facebookManager;
        }

        public override void Start()
        {
            facebookManager.ScreenshotShared += ScrenshotSharedHandler;
        }

        public override void Stop()
        {
            facebookManager.ScreenshotShared -= ScrenshotSharedHandler;
        }

        void ScrenshotSharedHandler()
        {
            SetProgress(1);
        }
    }
}
