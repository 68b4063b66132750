/*
 * Reports the largest count held of any single wishlist item in the saved storage data, against a
 * target. The storage manager only supplies change events.
 */
using Elvevan.HM4.QuestSystem;
using System.Linq;
using UnityEngine;

namespace Elvevan.HM4
{
    public class ItemCollectorQuestTask : AchievementAbstractQuestTask
    {
        public StorageManager storageManager;

        public ItemCollectorQuestTask(int targetCount, StorageManager storageManager) : base(targetCount)
        {
            this.storageManager = storageManager;
        }

        public override int GetProgress()
        {
            int value = 0;
            var query = SaveManager.playerData.storageItems.Where(data => data.type == StorageItemType.WishlistItem);
            // With no wishlist items in storage, progress stays 0, because Max on an empty
            // sequence would throw.
            if (query.Count() > 0)
            {
                value = query.Max(data => data.count);
            }
            return value;
        }

        public override void Start()
        {
            storageManager.StorageItemCountChanged += StorageItemCountChangedHandler;
        }

        public override void Stop()
        {
            storageManager.StorageItemCountChanged -= StorageItemCountChangedHandler;
        }

        private void StorageItemCountChangedHandler(object sender, StorageItemType type, string name, int count, int result)
        {
            if (type != StorageItemType.WishlistItem)
            {
                return;
            }

            // Reports result minus count as the previous progress. For example, a result of 7
            // after a change of 2 reports 5.
            TriggerProgressChanged(result - count);
        }
    }
}
