/*
 * Adds one to progress for each TreasureChestOpened event from the chest manager while the task is
 * started, so every opened chest counts. The sender argument is ignored.
 */
namespace Elvevan.HM4
{
    public class TreasureChestOpenedQuestTask : CounterAbstractQuestTask
    {
        ChestManager cm;

        public TreasureChestOpenedQuestTask(int targetCount, ChestManager cm) : base(targetCount)
        {
            this.cm = cm;
        }

        public override void Start()
        {
            cm.TreasureChestOpened += TreasureChestOpenedHandler;
        }

        public override void Stop()
        {
            cm.TreasureChestOpened -= TreasureChestOpenedHandler;
        }

        void TreasureChestOpenedHandler(object o)
        {
            SetProgress(GetProgress() + 1);
        }
    }
}
