/*
 * Sets progress to 1 whenever the Screenshot object raises ScreenshotTaken between Start and Stop,
 * so repeated screenshots add nothing more.
 */
namespace Elvevan.HM4
{
    public class ScreenshotTakenQuestTask : TriggerOnceAbstractQuestTask
    {
        Screenshot screenshot;

        public ScreenshotTakenQuestTask(Screenshot screenshot)
        {
            this.screenshot = screenshot;
        }

        public override void Start()
        {
            screenshot.ScreenshotTaken += ScrenshotTakenHandler;
        }

        public override void Stop()
        {
            screenshot.ScreenshotTaken -= ScrenshotTakenHandler;
        }

        void ScrenshotTakenHandler()
        {
            SetProgress(1);
        }
    }
}
