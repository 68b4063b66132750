/*
 * Counts "SOLITAIRE_PLAY" messages on the message bus between Start and Stop, adding one to
 * progress per message and ignoring its arguments.
 */
namespace Elvevan.HM4
{
    public class SolitairePlayQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        public SolitairePlayQuestTask(int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("SOLITAIRE_PLAY", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("SOLITAIRE_PLAY", MessageHandler);
        }

        public void MessageHandler(object[] args)
        {
            SetProgress(GetProgress() + 1);
        }
    }
}
