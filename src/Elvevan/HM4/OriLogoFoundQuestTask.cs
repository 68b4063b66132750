/*
 * Adds the amount carried by each "ORI_LOGO_FOUND" message to progress, with an optional filter on
 * scene index. Start and Stop also raise and lower the static
 * HOGameplayManager.oriLogoQuestTaskCount, so that counter tracks how many of these tasks are
 * currently started.
 */
namespace Elvevan.HM4
{
    /// <summary>
    /// Can specify scene index to observe which scene index's ori logo was found
    /// </summary>
    public class OriLogoFoundQuestTask : CounterAbstractQuestTask
    {
        int sceneIdx;
        MessageBus mb;

        public OriLogoFoundQuestTask(int sceneIdx, int targetCount, MessageBus mb) : base(targetCount)
        {
            this.sceneIdx = sceneIdx;
            this.mb = mb;
        }

        public OriLogoFoundQuestTask(int targetCount, MessageBus mb) : this(-1, targetCount, mb)
        {
        }

        public override void Start()
        {
            HOGameplayManager.oriLogoQuestTaskCount++;
            mb.Register("ORI_LOGO_FOUND", MessageRecievedHandler);
        }

        public override void Stop()
        {
            HOGameplayManager.oriLogoQuestTaskCount--;
            mb.Unregister("ORI_LOGO_FOUND", MessageRecievedHandler);
        }

        public void MessageRecievedHandler(object[] args)
        {
            // args[0] holds the amount and args[1], when present, the scene index. A sceneIdx of
            // -1 accepts every scene, and a message without a scene index is always counted.
            // Example: a task for scene 2 ignores {3, 5}, while {3, 2} or {3} each add 3.
            int amount = (int)args[0];
            if(args.Length > 1)
            {
                int sceneIdx = (int)args[1];
                if (this.sceneIdx != -1 && this.sceneIdx != sceneIdx)
                    return;
            }
            SetProgress(GetProgress() + amount);
        }
    }
}
