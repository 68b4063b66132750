/*
 * Counts "SOLITAIRE_WIN" messages from the message bus while the task is started, adding one to
 * progress per message whatever its arguments. Stop removes the same handler, so counting halts
 * there.
 */
namespace Elvevan.HM4
{
    public class SolitaireWinQuestTask : CounterAbstractQuestTask
    {
        MessageBus mb;
        public SolitaireWinQuestTask(int targetCount, MessageBus mb) : base(targetCount)
        {
            this.mb = mb;
        }

        public override void Start()
        {
            mb.Register("SOLITAIRE_WIN", MessageHandler);
        }

        public override void Stop()
        {
            mb.Unregister("SOLITAIRE_WIN", MessageHandler);
        }

        public void MessageHandler(object[] args)
        {
            SetProgress(GetProgress() + 1);
        }
    }
}
