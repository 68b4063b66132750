/*
 * Adds up flower harvests reported on the message bus under HARVEST_FLOWER toward a target count.
 * Its action spends energy and opens the match-3 scene in flower mode.
 */
using Elvevan.HM4.QuestSystem;
using Lean.Localization;
using UnityEngine;

namespace Elvevan.HM4
{
    public class HarvestFlowerQuestTask : CounterAbstractQuestTask, IQuestTaskWithAction
    {
        private MessageBus messageBus;
        private const int energyRequiredAmount = 25;

        public HarvestFlowerQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public System.Action GetAction()
        {
            return () =>
            {
                // If the energy can't be subtracted, nothing else in the action runs.
                if (Core.Instance.energyManager.TrySubtract(energyRequiredAmount, true, true))
                {
                    Core.M3GameMode = Match3Mode.Flower;
                    // The preference is saved before the scene load is requested.
                    PlayerPrefs.SetInt("OpenLevel", 3);
                    PlayerPrefs.Save();

                    Core.Instance.LoadScene(SceneID.Match3Scene);
                }
            };
        }

        public string GetActionLabel()
        {
            return LeanLocalization.GetTranslationText("play");
        }

        public override void Start()
        {
            messageBus.Register("HARVEST_FLOWER", MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister("HARVEST_FLOWER", MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            // args[0] must hold an int, or the cast throws.
            int count = (int)args[0];

            // Each message adds its count to the total. For example, reports of 4 and 6 give
            // progress 10.
            SetProgress(GetProgress() + count);
        }
    }
}
