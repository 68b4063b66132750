using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// Done once any of the three daily quests is complete or claimed. Progress is read from the
    /// daily quests, so it is only 0 or 1.
    /// </summary>
    public class AnyQuestCompletionQuestTask : AchievementAbstractQuestTask
    {
        private DailyQuestManager qm;

        public AnyQuestCompletionQuestTask(DailyQuestManager qm) : base(1)
        {
            this.qm = qm;
        }

        public override int GetProgress()
        {
            for (int no = 1; no <= 3; no++)
            {
                if (qm.GetQuestState(no) >= Quest.QuestState.COMPLETE_NOT_READ)
                {
                    return 1;
                }
            }
            return 0;
        }

        public override string GetProgressString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Daily quests are replaced every day, so the task lets go once done.
        /// </summary>
        public override bool ShouldRetainInComplete()
        {
            return false;
        }

        public override void Start()
        {
            qm.QuestStateChanged += QuestStateChangedHandler;
        }

        public override void Stop()
        {
            qm.QuestStateChanged -= QuestStateChangedHandler;
        }

        private void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
        {
            // Only a move into a complete state counts; while this task listens it is not yet done.
            if (prevState >= Quest.QuestState.COMPLETE_NOT_READ || quest.questState < Quest.QuestState.COMPLETE_NOT_READ)
            {
                return;
            }
            TriggerProgressChanged();
        }
    }
}
