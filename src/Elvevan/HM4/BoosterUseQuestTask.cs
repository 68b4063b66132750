using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Counts amulets used as boosters, either of one named amulet or of any amulet when no name is
    /// given.
    /// </summary>
    public class BoosterUseQuestTask : CounterAbstractQuestTask
    {
        private AmuletsManager amuletsManager;
        private string itemName;

        public BoosterUseQuestTask(string itemName, int targetCount, AmuletsManager amuletsManager) : base(targetCount)
        {
            this.amuletsManager = amuletsManager;
            this.itemName = itemName;
        }

        public BoosterUseQuestTask(int targetCount, AmuletsManager amuletsManager) : this(null, targetCount, amuletsManager)
        {
        }

        public override void Start()
        {
            amuletsManager.AmuletUsedAsBooster += AmuletUsedHandler;
        }

        public override void Stop()
        {
            amuletsManager.AmuletUsedAsBooster -= AmuletUsedHandler;
        }

        private void AmuletUsedHandler(object sender, AmuletID amuletId, int count)
        {
            // Compared in the spaced, lower-cased form of the amulet ID, as HintUseQuestTask does.
            if (!string.IsNullOrEmpty(itemName) && itemName != Utilities.AddSpacesToSentence(amuletId.ToString()).ToLower())
            {
                return;
            }
            SetProgress(GetProgress() + count);
        }
    }
}
