/*
 * Adapts one quest number in a QuestManager to IQuestRequirement: IsRequirementPassed asks
 * IsClaimed on demand, while ClaimsAdded, hooked by Start and unhooked by Stop, reports a claim as
 * it happens.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    /// <summary>
    /// Passes once the quest with the given number has been claimed in the given manager.
    /// </summary>
    public class QuestClaimedQuestRequirement : IQuestRequirement
    {
        private QuestManager questManager;
        private int questNo;

        public QuestClaimedQuestRequirement(int questNo, QuestManager questManager)
        {
            this.questNo = questNo;
            this.questManager = questManager;
        }

        public event RequirementPassedHandler RequirementPassed;

        public bool IsRequirementPassed()
        {
            return this.questManager.IsClaimed(this.questNo);
        }

        public void Start()
        {
            this.questManager.ClaimsAdded += this.ClaimsAddedHandler;
        }

        public void Stop()
        {
            this.questManager.ClaimsAdded -= this.ClaimsAddedHandler;
        }

        private void ClaimsAddedHandler(int questNo)
        {
            // The event path does not recheck IsClaimed, so a matching quest number alone raises
            // RequirementPassed; claims of other numbers are ignored.
            if (questNo == this.questNo && RequirementPassed != null)
                RequirementPassed.Invoke(this);
        }
    }
}
