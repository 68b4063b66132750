/*
 * Sets progress to 1 when the Facebook manager raises CurrentLevelShared between Start and Stop.
 * Later shares set the same value and add nothing.
 */
namespace Elvevan.HM4
{
    public class ShareLevelQuestTask : TriggerOnceAbstractQuestTask
    {
        FacebookManager fbm;
        public ShareLevelQuestTask(FacebookManager fbm)
        {
            this.fbm = fbm;
        }

        public override void Start()
        {
            fbm.CurrentLevelShared += CurrentLevelSharedHandler;
        }

        public override void Stop()
        {
            fbm.CurrentLevelShared -= CurrentLevelSharedHandler;
        }

        void CurrentLevelSharedHandler()
        {
            SetProgress(1);
        }
    }
}
