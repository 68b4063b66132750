/*
 * Gem counter in the shared global panel that resyncs to the real gem total on each display update
 * and opens the gem shop from its add button. On disable it unsubscribes, then invokes
 * OnDisplayUpdated for the listeners still attached.
 */
using UnityEngine;

public class GemsPanelController : GlobalPanelController
{
    public override void OnEnable()
    {
        Core.Instance.gemsManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        base.OnEnable();
    }

    public void OnDisable()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.gemsManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;

        if (Core.Instance.gemsManager.OnDisplayUpdated != null)
        {
            Core.Instance.gemsManager.OnDisplayUpdated();
        }
    }

    void OnDisplayUpdatedHandler()
    {
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }

    public void OnTappedAdd()
    {
        Core.Instance.gemsManager.ShowBuyShop();
    }
}
