/*
 * Energy panel. The value comes from save data and the cap is scaled by VIP gain. TrySubtract
 * either spends the energy or opens the matching prompt, and Subtract starts the refill cooldown
 * when energy drops from full.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class EnergyManager : GlobalPanelBase
{
    public const float REFILL_BASE_COOLDOWN = 3f;
    public const string NOT_ENOUGH_ENERGY_LOCALIZATION_KEY = "energy_not_enough";
    public const string WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY = "energy_wait_or_buy";
    public const string ASK_USE_BOOSTER_LOCALIZATION_KEY = "energy_ask_use_booster";

    private void Awake()
    {
        type = GlobalPanelType.Energy;
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        if (useAnimation)
        {
            // The collect sound plays only on animated adds.
            SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_energy"), "got_item", Single.MaxValue, Single.MaxValue);
        }

        base.Add(amount, useAnimation, fromPosition);
    }

    public float GetRefillCooldown()
    {
        // The VIP energy rate divided by 60. For example, a rate of 180 gives 3.
        return Core.Instance.vipRewardManager.GetEnergyRate() / 60f;
    }

    public bool isFull
    {
        get
        {
            int maxEnergy = GetMaxValue();
            // Energy above the cap also counts as full.
            if (SaveManager.playerData.energy >= maxEnergy)
            {
                return true;
            }
            return false;
        }

    }

    public bool HasAmount(double amount)
    {
        // While the UnlimitedEnergy booster is active, any amount is available.
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.UnlimitedEnergy))
        {
            return true;
        }

        return GetValue() >= amount;
    }

    public bool TrySubtract(double amount, bool useAnimation = true, bool checkHelper = true)
    {
        // Under UnlimitedEnergy this returns true without subtracting anything.
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.UnlimitedEnergy))
        {
            return true;
        }

        if (HasAmount(amount))
        {
            Subtract(amount, useAnimation);
            return true;
        }

        int counter = Core.Instance.limitedItemManager.GetAvailableCount(LimitedItemID.EnergyShareBonus.ToString());
        string energyAmountText = string.Format(Lean.Localization.LeanLocalization.GetTranslationText("need_energy_amount"), Utilities.GetIcon("energy"), amount) + "\n";

        bool hasBooster = false;
        // Finding any AmuletID value from 5 to 9 in storage counts as having a booster.
        for (int i = 5; i <= 9; i++)
        {
            if (Core.Instance.storageManager.GetItemCount((AmuletID) i) > 0)
            {
                hasBooster = true;
                break;
            }
        }

        // The prompt offers the storage window when a booster is held, otherwise shop tab 0,
        // sub-tab 1 if the Shop is unlocked, otherwise an info window whose title and body are
        // joined by "|".
        if (hasBooster)
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText(NOT_ENOUGH_ENERGY_LOCALIZATION_KEY),
            energyAmountText + Lean.Localization.LeanLocalization.GetTranslationText(ASK_USE_BOOSTER_LOCALIZATION_KEY), () =>
            {
                Core.Instance.storageManager.OpenWindow();
            }, null));
        }
        else
        {
            if (Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop))
            {
                Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText(NOT_ENOUGH_ENERGY_LOCALIZATION_KEY),
            energyAmountText + Lean.Localization.LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY), () =>
            {
                Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData() { tabIdx = 0, subTabIdx = 1 });
            }, null));
            }
            else
            {
                Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText(NOT_ENOUGH_ENERGY_LOCALIZATION_KEY)
                + "|" + energyAmountText + Lean.Localization.LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY));
            }
        }

        return false;
    }

    public override void Subtract(double amount, bool useAnim = true)
    {
        // Fullness is checked before the value drops, so the cooldown starts only on a subtraction
        // made while full.
        if (isFull)
        {
            Core.Instance.cooldownManager.StartCooldown(CooldownID.Energy, GetRefillCooldown());
        }

        base.Subtract(amount, useAnim);
    }

    public override int GetMaxValue()
    {
        // The cap is 150 plus floor(150 × VIP gain). For example, a gain of 0.25 gives 150 + 37 =
        // 187.
        int extraStorage = 150;

        int maxCount = extraStorage + Mathf.FloorToInt(extraStorage * Core.Instance.vipRewardManager.GetMaxEnergyGain());

        return maxCount;
    } 
     
    public override int GetValue()
    {
        return SaveManager.playerData.energy;
    }

    public float GetRatio()
    {
        // The ratio can exceed 1 when energy is above the cap.
        return (float) GetValue() / (float) GetMaxValue();
    }

}
