/*
 * Counts item crafts reported by the item collection manager toward a target. An optional name
 * limits which crafts count.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class ItemCollectionCraftQuestTask : CounterAbstractQuestTask
    {
        private ItemCollectionManager itemCollectionManager;
        public string name = string.Empty;

        public ItemCollectionCraftQuestTask(string name, int targetCount, ItemCollectionManager itemCollectionManager) : base(targetCount)
        {
            this.itemCollectionManager = itemCollectionManager;
            this.name = name;
        }

        public override void Start()
        {
            itemCollectionManager.ItemCrafted += ItemCraftedHandler;
        }

        public override void Stop()
        {
            itemCollectionManager.ItemCrafted -= ItemCraftedHandler;
        }

        private void ItemCraftedHandler(string name)
        {
            // A craft is skipped only when both names are present and differ, ignoring case. A
            // craft event with a null or empty name always adds 1.
            if (!string.IsNullOrEmpty(name) && this.name.ToLower() != name.ToLower())
            {
                return;
            }
            SetProgress(GetProgress() + 1);
        }
    }
}
