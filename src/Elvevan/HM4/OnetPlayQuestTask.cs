/*
 * Counts "ONET_PLAY" messages from the message bus while the task is started, adding one to
 * progress per message whatever its arguments.
 */
namespace Elvevan.HM4
{
    public class OnetPlayQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        public OnetPlayQuestTask(int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("ONET_PLAY", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("ONET_PLAY", MessageHandler);
        }

        public void MessageHandler(object[] args)
        {
            SetProgress(GetProgress() + 1);
        }
    }
}
