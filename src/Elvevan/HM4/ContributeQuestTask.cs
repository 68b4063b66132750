using System.Collections.Generic;

namespace Elvevan.HM4
{
    /// <summary>
    /// Done by handing over the listed items through the action button. Nothing is taken unless the
    /// player owns every item in full.
    /// </summary>
    public class ContributeQuestTask : TriggerOnceAbstractQuestTask, IQuestTaskWithAction
    {
        private List<RegularData> items;

        public ContributeQuestTask(List<RegularData> items)
        {
            this.items = items;
        }

        public List<RegularData> GetItems()
        {
            return items;
        }

        public System.Action GetAction()
        {
            return () =>
            {
                foreach (RegularData item in items)
                {
                    if (Utilities.GetRegularOwned(item) < item.amount)
                    {
                        return;
                    }
                }
                Utilities.SubtractRegular(items);
                SetProgress(1);
            };
        }

        public string GetActionLabel()
        {
            // A key; the views translate it.
            return "contribute";
        }

        // Progress comes only from the action, so there is nothing to listen to.
        public override void Start()
        {
        }

        public override void Stop()
        {
        }
    }
}
