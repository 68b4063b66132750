/*
 * Counts items dropped in hidden-object games toward a target, optionally restricted to one scene
 * index and one item name. It also helps the player find the named item: every third game in a
 * scene that can drop it queues the name in the gameplay manager's forced drops.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class ItemCollectionFindQuestTask : CounterAbstractQuestTask
    {
        private HOGameplayManager hom;
        /// <summary>
        /// Counts games in scenes able to drop the named item since the last forced drop. It resets
        /// to 0 when helpAt is reached.
        /// </summary>
        public int hoPlayedCounter = 0;
        private const int helpAt = 3;
        public string name = string.Empty;
        private int sceneIdx = -1;

        public ItemCollectionFindQuestTask(int sceneIdx, string name, int targetCount, HOGameplayManager hom) : base(targetCount)
        {
            this.sceneIdx = sceneIdx;
            this.name = name;
            this.hom = hom;
        }

        /// <summary>
        /// This constructor leaves name empty and sceneIdx at -1, so any drop in any scene counts.
        /// </summary>
        public ItemCollectionFindQuestTask(int targetCount, HOGameplayManager hom) : base(targetCount)
        {
            this.hom = hom;
        }

        public override void Start()
        {
            hom.GamePlayed += GamePlayedHandler;
        }

        public override void Stop()
        {
            hom.GamePlayed -= GamePlayedHandler;
        }

        private void GamePlayedHandler(object sender, HOGameplayData data)
        {
            // This help counter runs before the scene filter below, so eligible games in other
            // scenes also count toward the forced drop.
            if (!string.IsNullOrEmpty(name) && HOUtilities.CanSceneDropThisItem(data.sceneIdx, data.sceneLevel, name))
            {
                hoPlayedCounter++;
                if (hoPlayedCounter == helpAt)
                {
                    hom.forceDropItems.Add(name);
                    hoPlayedCounter = 0;
                }
            }

            // A sceneIdx of -1 accepts every scene.
            if (sceneIdx != -1 && sceneIdx != data.sceneIdx)
            {
                return;
            }

            if (data.itemDropped == null || data.itemDropped.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(name))
            {
                // Without a name, every dropped item counts.
                SetProgress(GetProgress() + data.itemDropped.Count);
            }
            else
            {
                int actualCount = 0;
                // Matching ignores case. For example, drops "Key", "key" and "Coin" with name
                // "key" add 2.
                foreach (string droppedName in data.itemDropped)
                {
                    if (name.ToLower() == droppedName.ToLower())
                    {
                        actualCount++;
                    }
                }
                SetProgress(GetProgress() + actualCount);
            }
        }
    }
}
