/*
 * Pages through VIP levels, showing each level's perks and level-up rewards, and lets the player
 * claim the current level's reward. page picks the displayed level and is kept within 0..maxPage.
 * Refresh rebuilds the texts, perk rows, reward slots and buttons from page plus the saved
 * vipLevel and totalSpending. While enabled, Refresh is also subscribed to the manager's spending
 * and level-up events. Reward slots are pooled in itemControllers, cloned from firstReward when
 * needed and hidden when a page has fewer rewards.
 */
using DG.Tweening;
using Lean.Localization;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WVipReward : MonoBehaviour
{
    public TextMeshProUGUI vipLevelText;
    public TextMeshProUGUI spendingNeededText;
    public TextMeshProUGUI benefitText;
    public TextMeshProUGUI energyRateText;
    public TextMeshProUGUI expGainText;
    public TextMeshProUGUI maxEnergyText;
    public TextMeshProUGUI dropChanceText;
    public GameObject firstReward;
    public Button shopNowButton;
    public Button claimButton;
    public TextMeshProUGUI claimButtonText;
    public Button leftButton;
    public Button rightButton;
    public GameObject perk3;
    public GameObject perk4;

    /// <summary>
    /// The level index on display, independent of the player's saved vipLevel.
    /// </summary>
    private int page;
    [HideInInspector]
    public List<GameObject> itemControllers = new List<GameObject>();
    /// <summary>
    /// The last valid page, one less than the manager's total level count.
    /// </summary>
    private int maxPage;

    private void OnEnable()
    {
        // Subscriptions are paired with the removals in OnDisable, so re-enabling does not add
        // duplicate handlers.
        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded += Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased += Refresh;
    }

    private void OnDisable()
    {
        // While Core.isQuitting is set, the singleton is not accessed and the handlers are left
        // attached.
        if (Core.isQuitting)
            return;

        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded -= Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased -= Refresh;
    }

    private void Start()
    {
        // With 5 levels, maxPage is 4. A saved level of 5 would then clamp page to 4, so the
        // window opens on the player's level or the last one.
        maxPage = Singleton<Core>.Instance.vipRewardManager.GetTotalLevel() - 1;
        page = Singleton<Core>.Instance.vipRewardManager.GetVIPLevel();
        page = Mathf.Clamp(page, 0, maxPage);

        // firstReward is slot 0 and the template for extra slots. It is added once, before the
        // first Refresh uses the pool.
        itemControllers.Add(firstReward);

        Refresh();
    }

    public void Refresh()
    {
        // The arrows exist only inside the range, which keeps page within 0..maxPage without
        // clamping on left or right.
        leftButton.gameObject.SetActive(page > 0);
        rightButton.gameObject.SetActive(page < maxPage);

        // The heading follows the saved level, not page, and is hidden once the manager reports
        // the level maxed.
        vipLevelText.text = "VIP " + (SaveManager.playerData.vipLevel + 1).ToString();
        vipLevelText.gameObject.SetActive(!Singleton<Core>.Instance.vipRewardManager.IsLevelMaxed());

        // These treat the values as thresholds. If the previous level needs 10 and this one 30,
        // with totalSpending 18, the step is 20 and 8 is spent in it, so 12 remains.
        int prevSpendingNeeded = Singleton<Core>.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel - 1);
        int curSpendingNeeded = Singleton<Core>.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel) - prevSpendingNeeded;
        int curTotalSpending = SaveManager.playerData.totalSpending - prevSpendingNeeded;
        int spendingNeeded = curSpendingNeeded - curTotalSpending;
        spendingNeededText.text = LeanLocalization.GetTranslationText("vip_spending_needed").Replace("{0}", "$ " + spendingNeeded.ToString("N0"));
        // Hidden when maxed or when nothing remains, which covers spending past the threshold.
        spendingNeededText.gameObject.SetActive(!Singleton<Core>.Instance.vipRewardManager.IsLevelMaxed() && spendingNeeded > 0);

        benefitText.text = LeanLocalization.GetTranslationText("vip_benefit").Replace("{0}", (page + 1).ToString());

        float energyRateVal = Singleton<Core>.Instance.vipRewardManager.GetEnergyRate(page);
        energyRateText.text = LeanLocalization.GetTranslationText("vip_energy_recovery").Replace("{0}", energyRateVal.ToString());

        // The gain is scaled by 100 for display, so 0.25 shows as 25.
        float expGainVal = Singleton<Core>.Instance.vipRewardManager.GetExpGain(page)*100;
        expGainText.text = LeanLocalization.GetTranslationText("vip_exp_gain").Replace("{0}", expGainVal.ToString());

        float maxEnergyVal = Singleton<Core>.Instance.vipRewardManager.GetMaxEnergyGain(page) * 100;
        // The max-energy and drop-chance rows appear only when that page's value is above zero.
        if (maxEnergyVal > 0)
        {
            maxEnergyText.text = LeanLocalization.GetTranslationText("vip_max_energy").Replace("{0}", maxEnergyVal.ToString());
            perk3.SetActive(true);
        }
        else
        {
            perk3.SetActive(false);
        }

        float dropchancevVal = Singleton<Core>.Instance.vipRewardManager.GetDropChanceGain(page) * 100;
        if (dropchancevVal > 0)
        {
            dropChanceText.text = LeanLocalization.GetTranslationText("vip_drop_chance").Replace("{0}", dropchancevVal.ToString());
            perk4.SetActive(true);
        }
        else
        {
            perk4.SetActive(false);
        }
        List<string> items = Singleton<Core>.Instance.vipRewardManager.GetLvUpReward(page);

        for (int i = 0; i < items.Count; i++)
        {
            // GetItemGO reuses pooled slots and clones firstReward for any index past the pool.
            GameObject item = GetItemGO(i);
            item.SetActive(true);

            var icon = item.transform.Find("Icon").GetComponent<Image>();
            var text = item.transform.Find("Count Text").GetComponent<TextMeshProUGUI>();

            // Only the first parsed entry of each reward string is shown. Its texture key selects
            // the sprite, which is set to native size and then fitted into a 65 by 65 box.
            RegularData data = Utilities.ParseRegular(items[i], ParseRegularFormat.NormalWithAmount)[0];
            icon.sprite = Singleton<Core>.Instance.iconsAtlas[data.texture];
            icon.SetNativeSize();
            Utilities.FitImageIntoRect(icon, 65, 65);
            text.text = "x" + data.amount;
        }

        // Hides slots left over from a page that had more rewards.
        for (int i = items.Count; i < itemControllers.Count; i++)
        {
            itemControllers[i].SetActive(false);
        }

        // Pages below the saved level show a red "claimed" button. The current level shows a
        // yellow "claim" only when claimable, otherwise the shop button. Higher pages always show
        // the shop button.
        if (page < SaveManager.playerData.vipLevel)
        {
            shopNowButton.gameObject.SetActive(false);
            claimButton.gameObject.SetActive(true);
            claimButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
            claimButtonText.text = LeanLocalization.GetTranslationText("claimed");
        }
        else if (page == SaveManager.playerData.vipLevel)
        {
            if (Singleton<Core>.Instance.vipRewardManager.IsVIPClaimable())
            {
                shopNowButton.gameObject.SetActive(false);
                claimButton.gameObject.SetActive(true);
                claimButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_yellow"];
                claimButtonText.text = LeanLocalization.GetTranslationText("claim");
            }
            else
            {
                shopNowButton.gameObject.SetActive(true);
                claimButton.gameObject.SetActive(false);
            }
        }
        else
        {
            shopNowButton.gameObject.SetActive(true);
            claimButton.gameObject.SetActive(false);
        }
    }

    private GameObject GetItemGO(int idx)
    {
        if (itemControllers.Count > idx)
        {
            return itemControllers[idx];
        }

        // Clones go under firstReward's parent with worldPositionStays false, so they keep the
        // template's local layout.
        var newItem = Instantiate(firstReward, firstReward.transform.parent, false);
        itemControllers.Add(newItem);
        return newItem;
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
            case "shop_now":
                {
                    // If a shop window already exists, it is switched to tab 1 and this window
                    // closes to reveal it. Otherwise a new shop opens on tab 1, sub-tab 0.
                    var window = Singleton<Core>.Instance.windowManager.GetWindowController<WShop>();
                    if (window != null)
                    {
                        window.tabIdx = 1;
                        window.Refresh();
                        Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                    }
                    else
                    {
                        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 1, subTabIdx = 0 });
                    }
                }
                break;
            case "left":
                page--;
                Refresh();
                break;
            case "right":
                page++;
                Refresh();
                break;
            case "claim":
                // The red sprite is set only for already-claimed pages, so its name blocks a
                // second claim.
                if (claimButton.image.sprite.name == "btn_red")
                    return;

                // The no-argument call lets the manager choose the reward level, not page. Each
                // string is parsed and granted before the level rises.
                List<string> items = Singleton<Core>.Instance.vipRewardManager.GetLvUpReward();

                foreach (string item in items)
                {
                    List<RegularData> datas = Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount);
                    Utilities.AddRegular(datas, true);
                }

                // After the level increases, page moves forward with it, clamped so the last level
                // stays on maxPage.
                Singleton<Core>.Instance.vipRewardManager.IncreaseVIPLevel();
                page++;
                page = Mathf.Clamp(page, 0, maxPage);
                Refresh();
                break;
        }
    }
}
