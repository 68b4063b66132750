/*
 * Sets progress to 1 when the decor manager raises ZoomUsed between Start and Stop. The sender is
 * ignored, and repeated zooms set the same value.
 */
namespace Elvevan.HM4
{
    public class ZoomQuestTask : TriggerOnceAbstractQuestTask
    {
        DecorManager decorManager;

        public ZoomQuestTask(DecorManager decorManager)
        {
            this.decorManager = decorManager;
        }

        public override void Start()
        {
            decorManager.ZoomUsed += ZoomUsedHandler;
        }

        public override void Stop()
        {
            decorManager.ZoomUsed -= ZoomUsedHandler;
        }

        void ZoomUsedHandler(object sender)
        {
            SetProgress(1);
        }
    }
}
