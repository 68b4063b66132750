/*
 * Keeps a coins panel in sync with the coins manager. While enabled, it refreshes its value
 * through the base panel's update methods on every display update.
 */
using UnityEngine;
using UnityEngine.Events;

public class CoinsPanelController : GlobalPanelController
{
    public override void OnEnable()
    {
        Core.Instance.coinsManager.OnDisplayUpdated += OnDisplayUpdatedHandler;

        base.OnEnable();
    }

    public void OnDisable()
    {
        // Nothing is unsubscribed or fired while the app is quitting.
        if (Core.isQuitting)
            return;

        Core.Instance.coinsManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;

        // After unsubscribing, it raises the event itself so that the remaining listeners refresh.
        if (Core.Instance.coinsManager.OnDisplayUpdated != null)
        {
            Core.Instance.coinsManager.OnDisplayUpdated();
        }
    }

    void OnDisplayUpdatedHandler()
    {
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }

    public void OnTappedAdd()
    {
        Core.Instance.coinsManager.ShowBuyShop(1f);
    }
}
