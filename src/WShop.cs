/*
 * Runs a two-tab shop window: tab 0 lists BoosterData rows and tab 1 lists IAPData rows, each
 * filtered by the selected sub-tab name from subTabNames. Start adds seasonal event rows and an
 * "event" sub-tab, and InitWithData sets the opening tab, sub-tab and IAP multiplier. Window
 * callbacks and currency and VIP events all lead to Refresh, which runs RefreshCor as a coroutine.
 * RefreshCor restyles tabs and sub-tabs, reuses pooled item objects, and applies discount and
 * sticker entries parsed from the static string arrays. A hard refresh resets buy counts, restores
 * the saved scroll position and raises a dialogue event.
 */
using Google2u;
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class WShop : MonoBehaviour
{
    /// <summary>
    /// Row 0 holds the sub-tab names for tab 0 and row 1 those for tab 1. Each name is matched
    /// against a data row's _Type, used as a localization key, and, title-cased, parsed as a
    /// NotificationsID member. The lists are static, so insertions made in Start stay for later
    /// shop instances.
    /// </summary>
    public static List<List<string>> subTabNames = new List<List<string>>()
    {
        new List<string>() { "helper", "consumable", "booster", "crate" },
        new List<string>() { "special", "money", "gem", "item" }
    };

    /// <summary>
    /// HasDiscount() tests DateTime.Now against this half-open window, with the start included and
    /// the end excluded.
    /// </summary>
    public static System.DateTime discountStartDate = new DateTime(2018, 6, 30);
    public static System.DateTime discountEndDate = new DateTime(2018, 7, 7);
    /// <summary>
    /// Entries are parsed as "tab-subTab-idx|value", where the dash part holds integer indexes and
    /// the text after the pipe is a float. For example, "1-2-0|25" gives item 0 of sub-tab 2 in tab
    /// 1 a discount of 25. While the array is empty, no item gets a discount.
    /// </summary>
    public static string[] discountTab = new string[0];
    /// <summary>
    /// Uses the same "tab-subTab-idx|text" format as discountTab, and the text after the pipe is
    /// returned as the sticker text.
    /// </summary>
    public static string[] stickerTab = new string[0];

    /// <summary>
    /// Position in this list equals tabIdx, and each tab needs a child named "tabBackground" that
    /// has an Image.
    /// </summary>
    public List<GameObject> tabs = new List<GameObject>();
    /// <summary>
    /// Pool of sub-tab buttons. Element 0 is the template cloned by GetSubTabItemGO, the pool only
    /// grows, and surplus buttons are hidden on refresh.
    /// </summary>
    public List<GameObject> subTabs = new List<GameObject>();
    public GameObject freeGemButton;
    public GameObject coinsPanel;
    public GameObject gemsPanel;
    public Transform itemsContainer;
    public ScrollRect scrollRect;
    public GameObject mostPopularTag, bestValueTag;
    public TextMeshProUGUI vipLevelText;
    public Button btnClaim;

    /// <summary>
    /// Rows added to the shared data tables in Start while a seasonal event runs. A non-empty list
    /// also adds the "event" sub-tab to its tab.
    /// </summary>
    public static List<BoosterDataRow> eventBooster = new List<BoosterDataRow>();
    public static List<IAPDataRow> eventIAP = new List<IAPDataRow>();

    private WShopData data;
    /// <summary>
    /// Makes sure the "InApp Shop Viewed" analytics event is sent at most once per component
    /// instance.
    /// </summary>
    private bool inAppShopViewedSent;

    /// <summary>
    /// Item objects are reused by position in this list. GetShopItemGO grows the list, and after
    /// each refresh any item past the shown count is deactivated.
    /// </summary>
    public List<GameObject> itemControllers = new List<GameObject>();
    public GameObject shopItemPf;

    /// <summary>
    /// Index into tabs and subTabNames. A value of 0 selects booster data and 1 selects IAP data.
    /// </summary>
    public int tabIdx;
    public int subTabIdx;

    void Start()
    {
        Singleton<Core>.Instance.coinsManager.SetPanel(coinsPanel);
        Singleton<Core>.Instance.gemsManager.SetPanel(gemsPanel);

        // Because subTabNames and the data tables are static, a second shop instance reaches this
        // code again. The Contains checks stop the "event" sub-tab and the event rows from being
        // added twice.
        if (SeasonalManager.HasEvent)
        {
            if (eventBooster != null && eventBooster.Count > 0)
            {
                if (!subTabNames[0].Contains("event"))
                {
                    // Inserting at position 0 makes the event sub-tab the first one, so it is the
                    // one selected after ClickedTab resets subTabIdx to 0.
                    subTabNames[0].Insert(0, "event");
                }

                // Checking only the first event row is enough because this AddRange always adds
                // the list as a whole.
                if (!BoosterData.Instance.Rows.Contains(eventBooster[0]))
                {
                    BoosterData.Instance.Rows.AddRange(eventBooster);
                }
            }

            if (eventIAP != null && eventIAP.Count > 0)
            {
                if (!subTabNames[1].Contains("event"))
                {
                    subTabNames[1].Insert(0, "event");
                }

                if (!IAPData.Instance.Rows.Contains(eventIAP[0]))
                {
                    IAPData.Instance.Rows.AddRange(eventIAP);
                }
            }
        }
    }

    void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so a disabled window
        // stops refreshing.
        Singleton<Core>.Instance.coinsManager.OnValueUpdated += Refresh;
        Singleton<Core>.Instance.gemsManager.OnValueUpdated += Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded += Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased += Refresh;
        WrapperClass.OnRewardGranted += OnFreeGemsGranted;
    }

    void OnDisable()
    {
        // While Core.isQuitting is set, unsubscribing is skipped, so teardown does not reach for
        // Singleton<Core>.Instance.
        if (Core.isQuitting)
        {
            return;
        }

        Singleton<Core>.Instance.coinsManager.OnValueUpdated -= Refresh;
        Singleton<Core>.Instance.gemsManager.OnValueUpdated -= Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded -= Refresh;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased -= Refresh;
        WrapperClass.OnRewardGranted -= OnFreeGemsGranted;
    }

    void OnWindowOpened()
    {
        // Opening the window is a hard refresh: buy counts reset to 1 and the saved scroll
        // position is applied.
        Refresh(false);
    }

    void OnWindowReactivated()
    {
        // Reactivation is a soft refresh, so buy counts chosen earlier are kept.
        Refresh();
    }

    void OnWindowDeactivated()
    {
        
    }

    void InitWithData(WShopData data)
    {
        tabIdx = data.tabIdx;
        subTabIdx = data.subTabIdx;
        // A multiplier below 1 is raised to 1 (0.5 becomes 1), so IAP items are never scaled down.
        // The data object is kept for its multiplier and scroll position.
        if (data.iapMultiplier < 1f) data.iapMultiplier = 1f;
        this.data = data;
    }

    public void Refresh()
    {
        // This parameterless overload lets the argument-free events subscribed in OnEnable call a
        // soft refresh.
        Refresh(true);
    }

    public void Refresh(bool softRefresh = true)
    {
        // The coroutine is started by name with one argument, and every call starts a new run.
        StartCoroutine("RefreshCor", softRefresh);
    }

    public static bool HasDiscount()
    {
        return DateTime.Now >= discountStartDate && DateTime.Now < discountEndDate;
    }

    /// <summary>
    /// Compares only the first dash-separated index, so the entry "1-2-0|25" matches tab 1.
    /// </summary>
    public static bool HasDiscount(int tab)
    {
        if (!HasDiscount()) return false;

        for (int i = 0; i < discountTab.Length; i++)
        {
            var tabInfo = discountTab[i];
            var intStr = int.Parse(tabInfo.Split('-')[0]);
            if (intStr == tab)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasDiscount(int tab, int subTab)
    {
        if (!HasDiscount()) return false;

        for (int i = 0; i < discountTab.Length; i++)
        {
            // The "|value" suffix is removed first, and then the tab and sub-tab indexes are
            // compared.
            var tabInfo = discountTab[i].Split('|');
            tabInfo = tabInfo[0].Split('-');
            var intStrTab = int.Parse(tabInfo[0]);
            var intStrSubTab = int.Parse(tabInfo[1]);
            if (intStrTab == tab && intStrSubTab == subTab)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs an exact match on all three indexes. Each entry checked must hold three dash-separated
    /// integers, or the parsing throws.
    /// </summary>
    public static bool HasDiscount(int tab, int subTab, int idx)
    {
        if (!HasDiscount()) return false;

        for (int i = 0; i < discountTab.Length; i++)
        {
            var tabInfo = discountTab[i].Split('|');
            tabInfo = tabInfo[0].Split('-');
            var intStrTab = int.Parse(tabInfo[0]);
            var intStrSubTab = int.Parse(tabInfo[1]);
            var intStrIdx = int.Parse(tabInfo[2]);
            if (intStrTab == tab && intStrSubTab == subTab && intStrIdx == idx)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the value of the first entry matching all three indexes, or 0 when none matches. It
    /// does not check the date window itself, so RefreshCor calls it only after HasDiscount passes.
    /// </summary>
    private float GetDiscountAmount(int tabIdx, int subTabIdx, int idx)
    {
        for (int i = 0; i < discountTab.Length; i++)
        {
            var splits = discountTab[i].Split('|');
            var discount = float.Parse(splits[1]);
            var indexes = splits[0].Split('-');
            var intStrTab = int.Parse(indexes[0]);
            var intStrSubTab = int.Parse(indexes[1]);
            var intStrIdx = int.Parse(indexes[2]);
            if (tabIdx == intStrTab && subTabIdx == intStrSubTab && idx == intStrIdx)
            {
                return discount;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Returns the text after the pipe of the first matching entry, or null when no entry matches.
    /// </summary>
    private string GetStickerText(int tabIdx, int subTabIdx, int idx)
    {
        for (int i = 0; i < stickerTab.Length; i++)
        {
            var splits = stickerTab[i].Split('|');
            var sticker = splits[1];
            var indexes = splits[0].Split('-');
            var intStrTab = int.Parse(indexes[0]);
            var intStrSubTab = int.Parse(indexes[1]);
            var intStrIdx = int.Parse(indexes[2]);
            if (tabIdx == intStrTab && subTabIdx == intStrSubTab && idx == intStrIdx)
            {
                return sticker;
            }
        }
        return null;
    }

    /// <summary>
    /// True when any booster row has type "event". The check reads the shared table, so it also
    /// sees rows added in Start.
    /// </summary>
    public static bool HasEventShop()
    {
        for (int i = 0; i < BoosterData.Instance.Rows.Count; i++)
        {
            if (BoosterData.Instance.Rows[i]._Type == "event")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same check as HasEventShop, run over the IAP table.
    /// </summary>
    public static bool HasEventMarket()
    {
        for (int i = 0; i < IAPData.Instance.Rows.Count; i++)
        {
            if (IAPData.Instance.Rows[i]._Type == "event")
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator RefreshCor(bool softRefresh = true)
    {
        vipLevelText.text = SaveManager.playerData.vipLevel.ToString();

        if (Singleton<Core>.Instance.vipRewardManager.IsVIPClaimable())
        {
            btnClaim.gameObject.SetActive(true);
        }
        else
        {
            btnClaim.gameObject.SetActive(false);
        }

        for (int i = 0; i < tabs.Count; i++)
        {
            var tabBackground = tabs[i].transform.Find("tabBackground").GetComponent<Image>();
            var tabRect = tabBackground.GetComponent<RectTransform>();

            // The selected tab gets the plain background and its top edge is raised by 3 units,
            // while the other tabs keep the brown background at 0.
            if (tabIdx == i)
            {
                tabBackground.sprite = Singleton<Core>.Instance.windowAtlas["bg_plain"];
                tabRect.offsetMax = new Vector2(tabRect.offsetMax.x, 3f);
            }
            else
            {
                tabBackground.sprite = Singleton<Core>.Instance.windowAtlas["bg_brown"];
                tabRect.offsetMax = new Vector2(tabRect.offsetMax.x, 0);
            }
        }

        for (int i = 0; i < subTabNames[tabIdx].Count; i++)
        {
            var subTab = GetSubTabItemGO(i);
            var subTabRect = subTab.GetComponent<RectTransform>();
            var subTabBackground = subTab.GetComponent<Image>();
            var subTabButton = subTab.GetComponent<Button>();

            var subTabText = subTab.transform.Find("text").GetComponent<TextMeshProUGUI>();
            subTabText.text = LeanLocalization.GetTranslationText(subTabNames[tabIdx][i]);

            subTab.RemoveShimmerEffect();

            var notif = subTab.transform.Find("Notification Image").GetComponent<NotificationController>();

            // An event sub-tab maps to EventShop on tab 0 and EventMarket on tab 1. Any other name
            // is title-cased, so "gem" becomes "Gem". Enum.Parse throws if no member has that
            // name.
            if (subTabNames[tabIdx][i].ToTitleCase() == "Event")
            {
                subTab.AddShimmerEffect();

                if (tabIdx == 0)
                {
                    notif.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), subTabNames[tabIdx][i].ToTitleCase()+"Shop");
                }
                else
                {
                    notif.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), subTabNames[tabIdx][i].ToTitleCase()+"Market");
                }
            }
            else
            {
                notif.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), subTabNames[tabIdx][i].ToTitleCase());
            }

            notif.RefreshNotification();

            // The selected sub-tab is widened to 220 (others are 200). An event sub-tab keeps the
            // glow sprite whether or not it is selected.
            if (subTabIdx == i)
            {
                subTabRect.sizeDelta = new Vector2(220f, 50f);

                if (subTabNames[tabIdx][i].ToTitleCase() == "Event")
                {
                    subTabBackground.sprite = Singleton<Core>.Instance.windowAtlas["btn_shop_glow"];
                }
                else
                {
                    subTabBackground.sprite = Singleton<Core>.Instance.windowAtlas["btn_shop"];
                }
            }
            else
            {
                subTabRect.sizeDelta = new Vector2(200f, 50f);

                if (subTabNames[tabIdx][i].ToTitleCase() == "Event")
                {
                    subTabBackground.sprite = Singleton<Core>.Instance.windowAtlas["btn_shop_glow"];
                }
                else
                {
                    subTabBackground.sprite = Singleton<Core>.Instance.windowAtlas["btn_shop_down"];
                }
            }

            // Buttons are reused, so old listeners must be cleared. The copy of i gives each
            // closure its own index instead of the loop's final value.
            subTabButton.onClick.RemoveAllListeners();
            var idx = i;
            subTabButton.onClick.AddListener(() => { ClickedSubTab(idx); });
            subTabs[i].SetActive(true);
        }

        // Hides pooled sub-tabs beyond the current tab's name count, for example after switching
        // from a tab with five sub-tabs to one with four.
        for (int i = subTabNames[tabIdx].Count; i < subTabs.Count; i++)
        {
            subTabs[i].SetActive(false);
        }

        mostPopularTag.SetActive(false);
        bestValueTag.SetActive(false);

        int dataLen = 0;
        if (tabIdx == 0)
        {
            // Filters by the selected sub-tab name. The loop index i is the position within this
            // filtered list, and that is the idx that discount and sticker entries refer to.
            var datas = BoosterData.Instance.Rows.Where(data => data._Type == subTabNames[tabIdx][subTabIdx]).ToList();

            for (int i = 0; i < datas.Count; i++)
            {
                GameObject shopItemGO = GetShopItemGO(i);
                shopItemGO.SetActive(true);
                var controller = shopItemGO.GetComponent<ShopItemController>();
                controller.wShop = this;

                if (HasDiscount(tabIdx, subTabIdx, i))
                {
                    controller.discountPercentage = GetDiscountAmount(tabIdx, subTabIdx, i);
                }
                else
                {
                    controller.discountPercentage = 0;
                }

                controller.stickerText = GetStickerText(tabIdx, subTabIdx, i);

                // A soft refresh passes back the controller's current buyCount, while a hard
                // refresh resets it to 1.
                if (softRefresh)
                {
                    controller.Init(datas[i], controller.buyCount);
                }
                else
                {
                    controller.Init(datas[i], 1);
                }
            }

            dataLen = datas.Count;
        }

        else if (tabIdx == 1)
        {
            var datas = IAPData.Instance.Rows.Where(data => data._Type == subTabNames[tabIdx][subTabIdx]).ToList();

            for (int i = 0; i < datas.Count; i++)
            {
                GameObject shopItemGO = GetShopItemGO(i);
                shopItemGO.SetActive(true);
                var controller = shopItemGO.GetComponent<ShopItemController>();
                controller.wShop = this;

                if (HasDiscount(tabIdx, subTabIdx, i))
                {
                    controller.discountPercentage = GetDiscountAmount(tabIdx, subTabIdx, i);
                }
                else
                {
                    controller.discountPercentage = 0;
                }

                controller.stickerText = GetStickerText(tabIdx, subTabIdx, i);

                // IAP items receive the window's multiplier in place of a buy count.
                controller.Init(datas[i], data.iapMultiplier);
            }

            dataLen = datas.Count;

            if (!inAppShopViewedSent)
            {
                Analytics.CustomEvent("InApp Shop Viewed");
                inAppShopViewedSent = true;
            }
        }

        // Deactivates pooled items left over from an earlier, longer list.
        for (int i = dataLen; i < itemControllers.Count; i++)
        {
            itemControllers[i].SetActive(false);
        }

        // Waits one frame so the newly activated items are in place before the scroll position is
        // set.
        yield return null;

        if (!softRefresh)
        {
            // The saved position is used once and then reset to 0, so later hard refreshes, such
            // as tab clicks, start at the left edge.
            scrollRect.horizontalNormalizedPosition = data.scrollPosition;
            data.scrollPosition = 0;

            Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("shop_refresh_complete");
        }
    }

    /// <summary>
    /// Returns the pooled item at idx, or instantiates a new one under itemsContainer without
    /// keeping world position and adds it to the pool.
    /// </summary>
    GameObject GetShopItemGO(int idx)
    {
        if (itemControllers.Count > idx)
        {
            return itemControllers[idx];
        }

        var go = Instantiate(shopItemPf, itemsContainer, false);
        itemControllers.Add(go);
        return go;
    }

    /// <summary>
    /// Clones subTabs[0] into the same parent, so the list must not be empty. The name is 1-based:
    /// idx 4 gives "Sub Tab 5".
    /// </summary>
    GameObject GetSubTabItemGO(int idx)
    {
        if (subTabs.Count > idx)
        {
            return subTabs[idx];
        }

        var go = Instantiate(subTabs[0], subTabs[0].transform.parent, false);
        go.name = "Sub Tab " + (idx + 1);
        subTabs.Add(go);
        return go;
    }

    public void OnButtonClick(string btnName)
    {
        
        SoundManager.PlaySFX("button_click");
        
        
        // Button names not listed here only play the click sound.
        switch (btnName)
        {
            case "close":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;

            case "free_gem":
                if (Debug.isDebugBuild) Debug.Log("free gem!");
                WrapperClass.ShowAd(AdsID.Helper);
                break;

            case "vip":
                // Works as a toggle: if a WVipReward window controller exists, the active window
                // is closed, and otherwise the VIP window is shown.
                if (Singleton<Core>.Instance.windowManager.GetWindowController<WVipReward>() != null)
                {
                    Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                }
                else
                {
                    Singleton<Core>.Instance.vipRewardManager.ShowWindow();
                }                
                break;
        }
    }

    public void ClickedTab(int idx)
    {
        

        SoundManager.PlaySFX("button_click");

        

        tabIdx = idx;
        // Tabs have different sub-tab counts, so the sub-tab resets to 0 before the hard refresh.
        subTabIdx = 0;
        Refresh(false);
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("clicked_tab");
    }

    public void ClickedSubTab(int idx)
    {
        

        SoundManager.PlaySFX("button_click");


        subTabIdx = idx;
        Refresh(false);
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("clicked_tab");
    }

    void OnWindowClosed()
    {
        // Detaches the coin and gem panels that Start attached.
        Singleton<Core>.Instance.coinsManager.SetPanelToNull(true);
        Singleton<Core>.Instance.gemsManager.SetPanelToNull(true);
    }

    void OnFreeGemsGranted()
    {
        
    }
}
