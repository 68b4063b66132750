/*
 * Handles the gem currency on top of the shared panel logic. Animated gains play a sound, and the
 * gem total is read from the saved player data. TrySubtract spends gems only when the balance
 * covers the cost. When it is short, the gem shop is offered once the shop feature is open, and a
 * plain notice is shown before then.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;

public class GemsManager : GlobalPanelBase
{
    void Awake()
    {
        type = GlobalPanelType.Gem;
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        if(useAnimation)
            SoundManager.PlaySFX("title_animation");

        base.Add(amount, useAnimation, fromPosition);
    }

    public int GetValue()
    {
        return SaveManager.playerData.totalGems;
    }

    public string GetValueText()
    {
        return Utilities.AddCommas(GetValue());
    }

    public bool HasAmount(int amount)
    {
        return (GetValue() >= amount)?true:false;
    }

    /// <summary>
    /// Returns false whenever the balance is short, even if the player then buys gems from the
    /// offered shop, so the caller has to try again. With 30 gems, TrySubtract(50) takes nothing.
    /// </summary>
    public bool TrySubtract(int amount, bool useAnimation = true)
    {
        if(HasAmount(amount))
        {
            Subtract(amount, useAnimation);
            return true;
        }
        else if(Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop))
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation",
                new WConfirmationData(LeanLocalization.GetTranslationText("not_enough_gem"),
                    LeanLocalization.GetTranslationText("enable_gem_info"), 
                    delegate(){
                        ShowBuyShop();
                    }));
        }
        else
        {
            ShowNotEnoughInfo();
        }

        return false;
    }

    public void ShowNotEnoughInfo()
    {
        // The title and message travel in one string, joined by a pipe character.
        Core.Instance.windowManager.ShowWindow("AllScene/WInfo", (LeanLocalization.GetTranslationText("not_enough_gem") + "|" + LeanLocalization.GetTranslationText("not_enough_gem_info")));
    }

    public void ShowBuyShop()
    {
        Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData() { tabIdx = (int)PageDisplayTabType.CurrencyPack, subTabIdx = (int)CurrencyPackSubTabType.Gems });
    }
}
