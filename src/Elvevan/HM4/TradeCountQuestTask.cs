/*
 * Counts trades by adding one to progress each time the trade manager raises TradePerformed
 * between Start and Stop. The reward list passed with each trade is ignored.
 */
using System.Collections.Generic;

namespace Elvevan.HM4
{
    public class TradeCountQuestTask : CounterAbstractQuestTask
    {
        TradeManager tm;

        public TradeCountQuestTask(int targetCount, TradeManager tm) : base(targetCount)
        {
            this.tm = tm;
        }

        public override void Start()
        {
            tm.TradePerformed += TradePerformedHandler;
        }

        public override void Stop()
        {
            tm.TradePerformed -= TradePerformedHandler;
        }

        void TradePerformedHandler(object sender, List<RegularData> rewards)
        {
            SetProgress(GetProgress() + 1);
        }
    }
}
