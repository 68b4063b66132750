/*
 * Tracks coins earned toward a target. Between Start and Stop it listens to
 * CoinsManager.ValueChanged and adds each increase to the base counter's progress, while decreases
 * are ignored.
 */
namespace Elvevan.HM4
{
    public class EarnMoneyQuestTask : CounterAbstractQuestTask
    {
        private CoinsManager coinsManager;

        public EarnMoneyQuestTask(double targetAmount, CoinsManager coinsManager) : base((int) targetAmount)
        {
            this.coinsManager = coinsManager;
        }

        public override void Start()
        {
            coinsManager.ValueChanged += ValueChangedHandler;
        }

        public override void Stop()
        {
            coinsManager.ValueChanged -= ValueChangedHandler;
        }

        private void ValueChangedHandler(object sender, double newValue, double prevValue)
        {
            if (newValue < prevValue)
            {
                return; // value in decreasing, we should ignore this
            }

            double diff = newValue - prevValue;
            // The cast drops the fraction of each increase. For example, a gain of 2.9 adds 2.
            SetProgress(GetProgress() + (int) diff);
        }
    }
}
