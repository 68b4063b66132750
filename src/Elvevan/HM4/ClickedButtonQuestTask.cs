namespace Elvevan.HM4
{
    /// <summary>
    /// Completes on the first message with the given label. The action button runs onClick and then
    /// sends that label itself, so clicking it is enough; other code may send the label too.
    /// </summary>
    public class ClickedButtonQuestTask : TriggerOnceAbstractQuestTask, IQuestTaskWithAction
    {
        private System.Action onClick;
        private string buttonText;
        private string messageLabel;
        private MessageBus messageBus;

        public ClickedButtonQuestTask(System.Action onClick, string buttonText, string messageLabel, MessageBus messageBus)
        {
            this.onClick = onClick;
            this.buttonText = buttonText;
            this.messageLabel = messageLabel;
            this.messageBus = messageBus;
        }

        public System.Action GetAction()
        {
            return () =>
            {
                onClick();
                messageBus.Send(messageLabel);
            };
        }

        public string GetActionLabel()
        {
            return buttonText;
        }

        public override void Start()
        {
            messageBus.Register(messageLabel, MessageHandler);
        }

        public override void Stop()
        {
            messageBus.Unregister(messageLabel, MessageHandler);
        }

        private void MessageHandler(object[] args)
        {
            SetProgress(1);
        }
    }
}
