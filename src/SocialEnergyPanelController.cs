/*
 * Shows social energy as a fill bar and a "current / max" label, plus a refill countdown while
 * energy is not full. While enabled it listens to the energy manager's display event. From Start
 * it refreshes the countdown text immediately and then once a second.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SocialEnergyPanelController : GlobalPanelController
{
    public Slider fillBar;
    public TextMeshProUGUI refillText;

    public override void OnEnable()
    {
        Singleton<Core>.Instance.socialEnergyManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        base.OnEnable();
    }

    public void OnDisable()
    {
        // Skipped while the application is quitting, so the core singleton is not touched then.
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.socialEnergyManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;
        // After this handler is removed, any remaining listeners are invoked so they refresh their
        // display.
        if (Singleton<Core>.Instance.socialEnergyManager.OnDisplayUpdated != null)
        {
            Singleton<Core>.Instance.socialEnergyManager.OnDisplayUpdated();
        }
    }

    public override void Start()
    {
        base.Start();

        // Begins at first Start only: runs now, then repeats every second.
        InvokeRepeating("UpdateRefillText", 0f, 1f);
    }

    protected override void OnUpdateValue()
    {
        // The fraction is not clamped, so energy above the maximum gives a value over 1.
        fillBar.value = (float)valueDisplayed / SaveManager.playerData.maxSocialEnergy;
        text.SetText(Utilities.AddCommas((int)valueDisplayed) + " / " + SaveManager.playerData.maxSocialEnergy);
    }

    void UpdateRefillText()
    {
        if (!Singleton<Core>.Instance.socialEnergyManager.isFull)
        {
            if (!refillText.gameObject.activeSelf)
            {
                refillText.gameObject.SetActive(true);
            }
            refillText.SetText(Singleton<Core>.Instance.cooldownManager.GetCooldownString(CooldownID.SocialEnergy, true));
        }
        else
        {
            refillText.gameObject.SetActive(false);
        }
    }

    private void OnDisplayUpdatedHandler()
    {
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }
}
