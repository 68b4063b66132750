/*
 * Watches decor use events while started and finishes the task once the player switches the given
 * category to a different variant. Completion goes through SetProgress(1) on the trigger-once
 * base.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Completes when another variant is put in use in the given decor category.
    /// </summary>
    public class ChangeDecorQuestTask : TriggerOnceAbstractQuestTask
    {
        private DecorManager decorManager;
        private int decorCategoryIdx;

        public ChangeDecorQuestTask(int decorCategoryIdx, DecorManager decorManager)
        {
            this.decorCategoryIdx = decorCategoryIdx;
            this.decorManager = decorManager;
        }

        public override void Start()
        {
            decorManager.DecorItemUse += DecorItemUseHandler;
        }

        public override void Stop()
        {
            decorManager.DecorItemUse -= DecorItemUseHandler;
        }

        private void DecorItemUseHandler(object sender, int category, int variant, int prevVariant)
        {
            // Re-selecting the variant already in use does not count, and neither does any other
            // category.
            if (category != decorCategoryIdx || variant == prevVariant)
            {
                return;
            }
            SetProgress(1);
        }
    }
}
