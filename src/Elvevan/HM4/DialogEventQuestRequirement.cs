/*
 * Makes the showing of one dialogue a quest requirement. Between Start and Stop it listens to the
 * dialogue manager's DialogueShowed event. When the shown id matches its own, it rechecks
 * IsDialogueShown and raises RequirementPassed with itself. IsRequirementPassed can also be polled
 * directly without calling Start.
 */
namespace Elvevan.HM4
{
    using Elvevan.HM4.QuestSystem;

    public class DialogEventQuestRequirement : IQuestRequirement
    {
        private DialogueManager dialogueManager;
        private int dialogueId;

        public DialogEventQuestRequirement(int dialogueId, DialogueManager dialogueManager)
        {
            this.dialogueManager = dialogueManager;
            this.dialogueId = dialogueId;
        }

        public event RequirementPassedHandler RequirementPassed;

        public int DialogueEventHandler { get; private set; }

        public void Start()
        {
            dialogueManager.DialogueShowed += DialogueShowedHandler;
        }

        public void Stop()
        {
            this.dialogueManager.DialogueShowed -= this.DialogueShowedHandler;
        }

        private void DialogueShowedHandler(object sender, int dialogueId)
        {
            // Only the dialogue id given at construction counts; every other shown dialogue is
            // ignored.
            if (this.dialogueId != dialogueId)
            {
                return;
            }
            if (IsRequirementPassed())
            {
                RequirementPassed.Invoke(this);
            }
        }
        public bool IsRequirementPassed()
        {
            return this.dialogueManager.IsDialogueShown(this.dialogueId);
        }
    }
}
