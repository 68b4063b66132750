using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// This is a special implementation of QuestTask that intended for using as an achievement, it is a one time achievement though
    /// So you can't complete it once you get it.
    /// </summary>
    public class QuestNoCompletionQuestTask : AchievementAbstractQuestTask
    {
        int questNo;
        QuestManager qm;

        /// <summary>
        /// The target is 1 because progress is only ever 0 or 1.
        /// </summary>
        public QuestNoCompletionQuestTask(int questNo, QuestManager qm):base(1)
        {
            this.questNo = questNo;
            this.qm = qm;
        }

        public override int GetProgress()
        {
            // Progress is worked out from the quest's state, not stored, so any state at or above
            // Completed reads as done.
            return qm.GetQuestState(questNo) >= Quest.QuestState.COMPLETE_NOT_READ ? 1 : 0;
        }

        public override string GetProgressString()
        {
            // An empty string hides the count, since a 0/1 display says nothing useful.
            return string.Empty;
        }

        public override void Start()
        {
            qm.QuestStateChanged += QuestStateChangedHandler;
        }

        public override void Stop()
        {
            qm.QuestStateChanged -= QuestStateChangedHandler;
        }

        void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
        {
            if (quest.no != questNo)
                return;
            // A quest that was already past Completed is ignored, so the notice does not fire
            // twice.
            if (prevState > Quest.QuestState.COMPLETE_NOT_READ)
                return;
            // Only a move into Completed or a later state raises the change notice.
            if (quest.questState < Quest.QuestState.COMPLETE_NOT_READ)
                return;
            TriggerProgressChanged();
        }
    }
}
