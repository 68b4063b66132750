/*
 * Sets progress to 1 when the Facebook manager raises HOPlayShared while the task is started. The
 * scene index passed with the event is ignored, so any scene counts.
 */
namespace Elvevan.HM4
{
    public class ShareHOPlayQuestTask : TriggerOnceAbstractQuestTask
    {
        FacebookManager fbm;

        public ShareHOPlayQuestTask(FacebookManager fbm)
        {
            this.fbm = fbm;
        }

        public override void Start()
        {
            fbm.HOPlayShared += SharedHOPlayHandler;
        }

        public override void Stop()
        {
            fbm.HOPlayShared  -= SharedHOPlayHandler;
        }

        void SharedHOPlayHandler(int sceneIdx)
        {
            SetProgress(1);
        }
    }
}
