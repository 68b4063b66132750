using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Counts energy refills, that is uses of an energy food amulet as a booster. Each use refills
    /// once, whatever its count.
    /// </summary>
    public class BoosterRefillEnergyQuestTask : CounterAbstractQuestTask
    {
        private AmuletsManager amuletsManager;

        public BoosterRefillEnergyQuestTask(int targetCount, AmuletsManager amuletsManager) : base(targetCount)
        {
            this.amuletsManager = amuletsManager;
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
            switch (amuletId)
            {
                case AmuletID.Candy:
                case AmuletID.Chocolate:
                case AmuletID.Hamburger:
                case AmuletID.RorysSandwich:
                case AmuletID.RorysLunchbox:
                    SetProgress(GetProgress() + 1);
                    break;
            }
        }
    }
}
