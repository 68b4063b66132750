/*
 * Lets code announce a finished trade with its reward list; TriggerTradePerformed raises
 * TradePerformed only when subscribers exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeManager  {

    public delegate void TradePerformedHandler(object sender, List<RegularData> rewards);
    public event TradePerformedHandler TradePerformed;

    public void TriggerTradePerformed(List<RegularData> rewards)
    {
        // Notify that Trade Performed
        if (TradePerformed != null)
            TradePerformed(this, rewards);
    }
}
