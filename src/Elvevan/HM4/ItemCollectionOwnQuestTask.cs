/*
 * Reports how many wishlist items are currently held in storage, either for one named item or
 * summed over all. Progress is read live from the storage manager. Storage change events are
 * turned into progress notifications. When a gameplay manager is supplied, every third game in a
 * scene able to drop the named item forces that item to drop.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class ItemCollectionOwnQuestTask : AchievementAbstractQuestTask
    {
        public string name;
        private StorageManager manager;
        private HOGameplayManager hom;
        public int hoPlayedCounter = 0;
        private const int helpAt = 3;

        public ItemCollectionOwnQuestTask(string name, int targetCount, StorageManager manager, HOGameplayManager hom) : base(targetCount)
        {
            this.name = name;
            this.manager = manager;
            this.hom = hom;
        }

        /// <summary>
        /// Progress is the current stock rather than a stored counter, so it can fall as well as
        /// rise.
        /// </summary>
        public override int GetProgress()
        {
            if (!string.IsNullOrEmpty(name))
            {
                return manager.GetItemCount(StorageItemType.WishlistItem, name);
            }
            else
            {
                return manager.GetSumOfType(StorageItemType.WishlistItem);
            }
        }

        public override void Start()
        {
            manager.StorageItemCountChanged += StorageItemCountChanged;
            // The gameplay manager is optional. Without it, no forced drops are queued.
            if (hom != null)
            {
                hom.GamePlayed += HOGamePlayedHandler;
            }
        }

        public override void Stop()
        {
            manager.StorageItemCountChanged -= StorageItemCountChanged;
            if (hom != null)
            {
                hom.GamePlayed -= HOGamePlayedHandler;
            }
        }

        private void StorageItemCountChanged(object sender, StorageItemType type, string name, int count, int countResult)
        {
            if (type != StorageItemType.WishlistItem)
            {
                return;
            }

            // Names are compared ignoring case. An empty task name accepts every wishlist item.
            if (!string.IsNullOrEmpty(this.name) && this.name.ToLower() != name.ToLower())
            {
                return;
            }

            // Treats count as the change just applied, so the previous value is current minus
            // count. For example, holding 5 after a change of 2 reports 3.
            TriggerProgressChanged(GetProgress() - count);
        }

        private void HOGamePlayedHandler(object sender, HOGameplayData data)
        {
            // Only the named item gets forced-drop help. The counter resets after each forced
            // drop.
            if (!string.IsNullOrEmpty(name) && HOUtilities.CanSceneDropThisItem(data.sceneIdx, data.sceneLevel, name))
            {
                hoPlayedCounter++;
                if (hoPlayedCounter == helpAt)
                {
                    hom.forceDropItems.Add(name);
                    hoPlayedCounter = 0;
                }
            }
        }
    }
}
