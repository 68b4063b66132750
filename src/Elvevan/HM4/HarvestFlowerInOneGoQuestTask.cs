/*
 * Counts toward a target using the largest single flower harvest reported on the message bus, not
 * a running total. Its action spends energy and opens the match-3 scene in flower mode. Start and
 * Stop register and unregister the HARVEST_FLOWER handler.
 */
using Elvevan.HM4.QuestSystem;
using Lean.Localization;
using UnityEngine;

namespace Elvevan.HM4
{
    public class HarvestFlowerInOneGoQuestTask : CounterAbstractQuestTask, IQuestTaskWithAction
    {
        private MessageBus messageBus;
        private const int energyRequiredAmount = 25;

        public HarvestFlowerInOneGoQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public string GetProgressString()
        {
            return string.Empty;
        }

        public System.Action GetAction()
        {
            return () =>
            {
                // Energy is taken first. If TrySubtract fails, the mode, the saved level and the
                // scene load are all skipped.
                if (Core.Instance.energyManager.TrySubtract(energyRequiredAmount, true, true))
                {
                    Core.M3GameMode = Match3Mode.Flower;
                    PlayerPrefs.SetInt("OpenLevel", 3);
                    // The preference is written to storage before the scene load begins.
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
            // The first message argument has to be an int count, or the cast throws.
            int count = (int)args[0];

            // Keeps the best single result. With progress 10, a message of 8 is ignored and a
            // message of 12 sets progress to 12.
            if (count <= GetProgress())
            {
                return;
            }

            SetProgress(count);
        }
    }
}
