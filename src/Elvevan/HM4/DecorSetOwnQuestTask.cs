namespace Elvevan.HM4
{
    /// <summary>
    /// Counts complete decor sets, a set being variants 0 to 3 of one category.
    /// </summary>
    public class DecorSetOwnQuestTask : AchievementAbstractQuestTask
    {
        private DecorManager decorManager;

        public DecorSetOwnQuestTask(int targetCount, DecorManager decorManager) : base(targetCount)
        {
            this.decorManager = decorManager;
        }

        public override int GetProgress()
        {
            return decorManager.GetCompletedSetCount();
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
            // Only owning one of variants 0 to 3 can finish a set, and then the count rose by one.
            if (!ownOrGiveUp || variant > 3 || !decorManager.IsSetCompleted(category))
            {
                return;
            }
            TriggerProgressChanged();
        }
    }
}
