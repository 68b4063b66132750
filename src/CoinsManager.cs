/*
 * Wraps the player's saved coin total as the global money panel. Reads go straight to
 * SaveManager.playerData.totalCoins. Changes go through the base panel's Add or Subtract, and
 * ValueChanged then reports the new and previous totals. TrySubtract deducts the cost when the
 * balance covers it. Otherwise it offers a gem-to-coin exchange, a shop prompt or an info window,
 * and it returns false in every shortfall case.
 */
using Lean.Localization;
using Elvevan.HM4;
using System;
using UnityEngine;

public class CoinsManager : GlobalPanelBase
{
    /// <summary>
    /// Subscribers receive the total after the change first, then the total before it.
    /// </summary>
    public delegate void ValueChangedHandler(object sender, double newValue, double prevValue);

    public event ValueChangedHandler ValueChanged;

    private void Awake()
    {
        // Tags this panel as the money panel, and does so in Awake so the type is set before any
        // Start runs.
        type = GlobalPanelType.Money;
    }

    /// <summary>
    /// Add or subtract coins, -value for subtract
    /// </summary>

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        // Captured before base.Add changes the saved total, so the event can report the old value.
        double prevValue = SaveManager.playerData.totalCoins;

        if (useAnimation)
        {
            // Play adding sound
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("coin"));
        }

        base.Add(amount, useAnimation, fromPosition);

        // The total is read again after base.Add, so subscribers see whatever the base class
        // stored.
        if (ValueChanged != null) ValueChanged(this, SaveManager.playerData.totalCoins, prevValue);
    }

    public double GetValue()
    {
        return SaveManager.playerData.totalCoins;
    }

    public string GetValueText()
    {
        return GetValue().AddCommas();
    }

    public bool HasAmount(double amount)
    {
        return GetValue() >= amount;
    }

    public bool TrySubtract(double amount, bool useAnimation = true)
    {
        if (HasAmount(amount))
        {
            // As in Add, the old total is read before Subtract changes it.
            double prevValue = SaveManager.playerData.totalCoins;
            Subtract(amount, useAnimation);
            if (ValueChanged != null) ValueChanged(this, SaveManager.playerData.totalCoins, prevValue);
            return true;
        }
        else
        {
            // Worked example with gemToMoneyValue 50: a cost of 260 against a balance of 100 gives
            // needCoins 160. CeilToInt(3.2) makes neededGem 4 and coinsGot 200, so the exchange
            // can give more coins than the shortfall.
            float needCoins = (float) (amount - Singleton<Core>.Instance.coinsManager.GetValue());
            int neededGem = Mathf.CeilToInt(needCoins / Settings.gemToMoneyValue);

            if (Singleton<Core>.Instance.gemsManager.GetValue() >= neededGem)
            {
                int coinsGot = neededGem * Settings.gemToMoneyValue;
                string INFO = LeanLocalization.GetTranslationText("enable_coins_buy").Replace("{0}", Utilities.GetIcon("gem") + neededGem).Replace("{1}", Utilities.GetIcon("money") + coinsGot);
                // Confirming only converts gems to coins and does not retry the purchase, because
                // TrySubtract has already returned false. The caller must ask again. Declining
                // shows the not-enough-coins info.
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText("not_enough_coins"), INFO, () =>
                {
                    Singleton<Core>.Instance.gemsManager.Subtract(neededGem);
                    Singleton<Core>.Instance.coinsManager.Add(coinsGot);
                }, () =>
                {
                    Singleton<Core>.Instance.coinsManager.ShowNotEnoughInfo();
                }));
            }
            else if (Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.Shop))
            {
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText("not_enough_coins"), LeanLocalization.GetTranslationText("purchase_coin"), () =>
                    {
                        ShowBuyShop();
                    }, null));
            }
            else
            {
                ShowNotEnoughInfo(true);
            }
        }
        // Reached from every shortfall branch, so false means nothing was paid, even if the player
        // later accepts the exchange.
        return false;
    }

    /// <summary>
    /// noGems only chooses which body text follows the shared not-enough-coins text. The two are
    /// joined with a "|" into the single string WInfo receives.
    /// </summary>
    public void ShowNotEnoughInfo(bool noGems = false)
    {
        if (noGems)
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText("not_enough_coins") + "|" + LeanLocalization.GetTranslationText("enable_coins_info"));
        }
        else
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText("not_enough_coins") + "|" + LeanLocalization.GetTranslationText("not_enough_coin_info"));
        }
    }

    public void ShowBuyShop(float iapMultiplier = 1)
    {
        // Opens the shop on tab 1, sub-tab 1 and passes the multiplier through unchanged.
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData() { tabIdx = 1, subTabIdx = 1, iapMultiplier = iapMultiplier });
    }
}
