/*
 * Counts "MATCH3_MATERIAL_PLAY" messages from the message bus between Start and Stop, adding one
 * to progress for each message.
 */
namespace Elvevan.HM4
{
    public class Match3MaterialPlayQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        public Match3MaterialPlayQuestTask(int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("MATCH3_MATERIAL_PLAY", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("MATCH3_MATERIAL_PLAY", MessageHandler);
        }

        public void MessageHandler(object[] args)
        {
            // The message arguments are ignored, so every message counts as exactly one.
            SetProgress(GetProgress() + 1);
        }
    }
}
