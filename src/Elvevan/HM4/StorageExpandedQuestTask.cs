/*
 * Sets progress to 1 when the storage manager raises StorageExpanded while the task is started.
 * The expansion amount is ignored, so an expansion of any size counts the same.
 */
namespace Elvevan.HM4
{
    public class StorageExpandedQuestTask : TriggerOnceAbstractQuestTask
    {
        StorageManager sm;

        public StorageExpandedQuestTask(StorageManager sm)
        {
            this.sm = sm;
        }

        public override void Start()
        {
            sm.StorageExpanded += StorageExpandedHandler;
        }

        public override void Stop()
        {
            sm.StorageExpanded -= StorageExpandedHandler;
        }

        void StorageExpandedHandler(object o, int amount)
        {
            SetProgress(1);
        }
    }
}
