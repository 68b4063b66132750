/*
 * Adds up hint (amulet) uses reported by the amulets manager toward a target. An optional item
 * name restricts counting to one amulet.
 */
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
    public class HintUseQuestTask : CounterAbstractQuestTask
    {
        private AmuletsManager amuletsManager;
        private string itemName;

        public HintUseQuestTask(string itemName, int targetCount, AmuletsManager amuletsManager) : base(targetCount)
        {
            this.amuletsManager = amuletsManager;
            this.itemName = itemName;
        }

        /// <summary>
        /// With no item name, every amulet use counts.
        /// </summary>
        public HintUseQuestTask(int targetCount, AmuletsManager amuletsManager) : this(null, targetCount, amuletsManager)
        {
        }

        public override void Start()
        {
            amuletsManager.AmuletUsedInGame += AmuletUsedHandler;
        }

        public override void Stop()
        {
            amuletsManager.AmuletUsedInGame -= AmuletUsedHandler;
        }

        private void AmuletUsedHandler(object sender, AmuletID amuletId, int count)
        {
            // A null or empty name takes the branch that counts any amulet.
            if (!string.IsNullOrEmpty(itemName))
            {
                // The amulet ID's name is spaced and lowercased before comparing, while itemName
                // is compared unchanged. itemName therefore has to already be in that lowercase
                // spaced form to match.
                string amuletIdString = Utilities.AddSpacesToSentence(amuletId.ToString()).ToLower();
                if (itemName == amuletIdString)
                {
                    SetProgress(GetProgress() + count);
                }
            }
            else
            {
                SetProgress(GetProgress() + count);
            }
        }
    }
}
