namespace Elvevan.HM4
{
    /// <summary>
    /// Counts decor variants bought, in one category or in all when decorCategoryIdx is -1. Default
    /// variants are not counted.
    /// </summary>
    public class DecorOwnCountQuestTask : AchievementAbstractQuestTask
    {
        private DecorManager decorManager;
        private int decorCategoryIdx = -1;

        public DecorOwnCountQuestTask(int decorCategoryIdx, int targetCount, DecorManager decorManager) : base(targetCount)
        {
            this.decorCategoryIdx = decorCategoryIdx;
            this.decorManager = decorManager;
        }

        public DecorOwnCountQuestTask(int targetCount, DecorManager decorManager) : this(-1, targetCount, decorManager)
        {
        }

        public override int GetProgress()
        {
            if (decorCategoryIdx < 0)
            {
                return decorManager.GetBoughtDecorCount();
            }
            else
            {
                return decorManager.GetBoughtDecorCount(decorCategoryIdx);
            }
        }

        public override void Start()
        {
            decorManager.DecorItemOwned += DecorItemOwnedHandler;
        }

        public override void Stop()
        {
            decorManager.DecorItemOwned -= DecorItemOwnedHandler;
        }

        private void DecorItemOwnedHandler(object sender, int category, int variant, bool ownOrGiveUp)
        {
            if (decorCategoryIdx >= 0 && decorCategoryIdx != category)
            {
                return;
            }
            // The count has already moved by one, up when owned and down when given up.
            TriggerProgressChanged(ownOrGiveUp ? GetProgress() - 1 : GetProgress() + 1);
        }
    }
}
