/*
 * Adapts one quest's state in a QuestManager to IQuestRequirement: the state is read on demand,
 * and between Start and Stop every QuestStateChanged for that quest number is rechecked.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    /// <summary>
    /// Passes once the quest with the given number is complete or claimed in the given manager.
    /// </summary>
    public class QuestCompletionQuestRequirement : IQuestRequirement
    {
        private QuestManager questManager;
        private int questNo;

        public QuestCompletionQuestRequirement(int questNo, QuestManager questManager)
        {
            this.questNo = questNo;
            this.questManager = questManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            // Relies on QuestState's ordering: COMPLETE_NOT_READ and any later value pass, and any
            // earlier value fails.
            return this.questManager.GetQuestState(this.questNo) >= Quest.QuestState.COMPLETE_NOT_READ;
        }

        public void Start()
        {
            this.questManager.QuestStateChanged += this.QuestStateChangedHandler;
        }

        public void Stop()
        {
            this.questManager.QuestStateChanged -= this.QuestStateChangedHandler;
        }

        private void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
        {
            // Filters on the quest number first, then rereads the state from the manager instead
            // of taking it from the quest passed in.
            if (quest.no == this.questNo && IsRequirementPassed() && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
