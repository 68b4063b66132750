/*
 * Energy bar in the shared global panel, showing current over maximum energy and a refill or
 * unlimited-energy countdown that updates once per second. It subscribes to the energy manager's
 * display updates and to VIP level increases; both recompute the maximum and snap the shown value
 * to the real total.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;
using DG.Tweening;
using UnityEngine.Events;

public class EnergyPanelController : GlobalPanelController
{
    public Slider fillBar;
    public TextMeshProUGUI refillText;
    public int maxEnergy;

    public override void OnEnable()
    {
        Core.Instance.energyManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased += OnDisplayUpdatedHandler;

        // playerData may still be null this early; Start calls UpdateMaxEnergy again in that case.
        if (SaveManager.playerData != null)
        {
            UpdateMaxEnergy();
        }

        base.OnEnable();
    }

    public void OnDisable()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.energyManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased -= OnDisplayUpdatedHandler;

        // After unsubscribing, the remaining OnDisplayUpdated listeners are invoked so other
        // energy displays resync without this one.
        if (Core.Instance.energyManager.OnDisplayUpdated != null)
        {
            Core.Instance.energyManager.OnDisplayUpdated();
        }
    }

    public override void Start()
    {
        UpdateMaxEnergy();
        base.Start();
        // Refreshes the countdown and the bar every second, starting now; UpdateRefillText ends
        // with OnUpdateValue.
        InvokeRepeating("UpdateRefillText", 0, 1f);
    }

    protected override void OnUpdateValue()
    {
        // With unlimited energy the ratio is not clamped and the text is a localized label.
        // Otherwise 130 of 100 shows a full bar and "130 / 100".
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.UnlimitedEnergy))
        {
            fillBar.value = (float)valueDisplayed / maxEnergy;
            text.text = LeanLocalization.GetTranslationText("infinite_energy");
        }
        else
        {
            fillBar.value = Mathf.Clamp((float)valueDisplayed / maxEnergy, 0f, 1f);
            text.SetText(Utilities.AddCommas((int)valueDisplayed) + " / " + Utilities.AddCommas(maxEnergy));
        }
    }

    public void UpdateMaxEnergy()
    {
        maxEnergy = Core.Instance.energyManager.GetMaxValue();
    }

    void UpdateRefillText()
    {
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.UnlimitedEnergy))
        {
            refillText.gameObject.SetActive(true);
            refillText.text = Utilities.GetIcon("infinity") + " " + Core.Instance.cooldownManager.GetCooldownString(CooldownID.UnlimitedEnergy);
        }
        else if (!Core.Instance.energyManager.isFull)
        {
            if (!refillText.gameObject.activeSelf)
            {
                refillText.gameObject.SetActive(true);
            }

            refillText.SetText(Core.Instance.cooldownManager.GetCooldownString(CooldownID.Energy));
        }
        else
        {
            refillText.gameObject.SetActive(false);
        }
        OnUpdateValue();
    }

    void OnDisplayUpdatedHandler()
    {
        UpdateMaxEnergy();
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }
}
