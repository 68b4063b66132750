/*
 * Runs the storage expansion window, which shows the price of extra slots and lists any items
 * waiting for room. InitWithData reads the slot count, asks storageManager for a price and
 * currency, and fills the texts. The expand button pays with coins or gems, enlarges storage, then
 * adds and clears the pending items. Closing while pending items are shown first turns the same
 * window into a discard confirmation, where the expand button is rewired to confirm.
 * OnWindowClosed clears pending items unless a successful expansion already handled them.
 */
using DG.Tweening;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public struct WExpandStorageData
{
    public int slotsNeeded;
    public bool isStorageFull;

    /// <summary>
    /// Optional defaults apply only when this constructor is chosen; new WExpandStorageData() with
    /// no arguments on a struct yields the zero value, slotsNeeded 0 and isStorageFull false, not
    /// 10.
    /// </summary>
    public WExpandStorageData(int slotsNeeded = 10, bool isStorageFull = false)
    {
        this.slotsNeeded = slotsNeeded;
        this.isStorageFull = isStorageFull;
    }
}

public class WExpandStorage : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI expandBtnText;

    public TextMeshProUGUI pendingRewardText;
    public GameObject pendingRewardGO;
    public Transform pendingRewardContainer;

    public Button expandButton;

    /// <summary>
    /// Both are set together by GetExpandPrice in InitWithData; they are used for the button label
    /// and to choose which currency manager pays.
    /// </summary>
    int price;
    CurrencyID type;

    int slotsNeeded;
    bool isConfirmationWindow;
    /// <summary>
    /// Set just before a successful expansion closes the window, so OnWindowClosed keeps the
    /// pending items; OnWindowClosed resets it.
    /// </summary>
    bool skipClearPendingItems;

    private void InitWithData(WExpandStorageData data)
    {
        slotsNeeded = data.slotsNeeded;
        Singleton<Core>.Instance.storageManager.GetExpandPrice(slotsNeeded, out price, out type);

        if (Singleton<Core>.Instance.storageManager.pendingItemsToAdd.Count > 0)
        {
            descText.SetText(LeanLocalization.GetTranslationText("expand_desc"));
            pendingRewardGO.SetActive(true);
            pendingRewardText.gameObject.SetActive(true);

            foreach (StorageItem item in Singleton<Core>.Instance.storageManager.pendingItemsToAdd)
            {
                // One Item Info prefab per pending item; the prefab must have children named Icon
                // and Count Text for the lookups below.
                GameObject itemInfo = Instantiate(Resources.Load("AllScene/Item Info")) as GameObject;
                itemInfo.transform.SetParent(pendingRewardContainer, false);

                Image image = itemInfo.transform.Find("Icon").GetComponent<Image>();
                TextMeshProUGUI itemCountText = itemInfo.transform.Find("Count Text").GetComponent<TextMeshProUGUI>();

                image.sprite = Singleton<Core>.Instance.iconsAtlas[Singleton<Core>.Instance.storageManager.GetStorageItemTextureName(item)];
                image.SetNativeSize();
                // The count is shown as, for example, x3.
                itemCountText.SetText("x" + item.count);
            }
        }
        else
        {
            if (!data.isStorageFull)
            {
                // {0} receives the currency icon and price, for example the icon followed by 50,
                // and {1} receives the slot count; the icon name is the lowercase currency id, so
                // CurrencyID.Money looks up money.
                descText.text = string.Format(LeanLocalization.GetTranslationText("buy_storage_desc"), Utilities.GetIcon(type.ToString().ToLower()) + " " + price, data.slotsNeeded);
            }
            else
            {
                descText.text = LeanLocalization.GetTranslationText("expand_desc");
            }
            descText.transform.position = Vector3.zero;
        }

        // The nobr tag keeps the icon and price on one line in TextMeshPro.
        expandBtnText.text = LeanLocalization.GetTranslationText("expand") + " <nobr>" + Utilities.GetIcon(type.ToString().ToLower()) + "-" + price + "</nobr>";
    }


    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
            case "no":
                // Outside confirmation mode, a maxed storage or an absent pending list closes
                // directly. When pending items are shown, closing would lose them, so the window
                // asks for confirmation first. In confirmation mode, close and no return to the
                // expand view.
                if (!isConfirmationWindow)
                {
                    if (Singleton<Core>.Instance.storageManager.IsStorageMaxed())
                    {
                        GetComponent<WindowController>().CloseWindow();
                    }
                    else
                    {
                        if (pendingRewardGO.activeSelf)
                        {
                            SwitchToConfirmationWindow();
                        }
                        else
                        {
                            GetComponent<WindowController>().CloseWindow();
                        }
                    }
                }
                else
                {
                    SwitchBackWindow();
                }
                break;
            case "expand":
                // Once storage is at its maximum, the click does nothing and no currency is taken.
                if (Singleton<Core>.Instance.storageManager.IsStorageMaxed(true))
                {
                    break;
                }

                bool isSubtracted = false;
                // Money is paid from coins; every other currency type is paid from gems.
                if(type == CurrencyID.Money)
                {
                    isSubtracted = Singleton<Core>.Instance.coinsManager.TrySubtract(price, true);
                }
                else
                {
                    isSubtracted = Singleton<Core>.Instance.gemsManager.TrySubtract(price, true);
                }

                if (isSubtracted)
                {
                    // Must be set before the close: if OnWindowClosed runs during it, the flag
                    // stops it from clearing the pending items before the loop below adds them.
                    skipClearPendingItems = true;
                    Singleton<Core>.Instance.windowManager.CloseActiveWindow(false);
                    Singleton<Core>.Instance.storageManager.ExpandStorage(slotsNeeded, true);
                    string desc = LeanLocalization.GetTranslationText("expand_success_info") + '\n'
                            + LeanLocalization.GetTranslationText("current_storage") + " : " + SaveManager.playerData.storageCapacity + '.';
                    // The title and description travel as one string joined by a vertical bar.
                    Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WExpandSuccess",
                        LeanLocalization.GetTranslationText("expand_success") + "|" + desc);

                    // Runs after ExpandStorage so the new capacity exists when each pending item
                    // is added; the list is cleared afterwards so nothing is added twice.
                    foreach (StorageItem item in Singleton<Core>.Instance.storageManager.pendingItemsToAdd)
                    {
                        Singleton<Core>.Instance.storageManager.AddItem(item.type, item.name, item.count, item.idx, true);
                    }
                    Singleton<Core>.Instance.storageManager.ClearPendingItems();
                }
                break;
            case "yes":
                // Confirms the discard: the flag is still false, so OnWindowClosed clears the
                // pending items.
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    public void SwitchToConfirmationWindow()
    {
        isConfirmationWindow = true;
        // Turns off the inspector-wired listener at index 0 and adds a runtime listener, so the
        // expand button now sends yes.
        expandButton.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
        expandButton.onClick.AddListener(() => OnButtonClick("yes"));
        titleText.SetText(LeanLocalization.GetTranslationText("confirm"));
        descText.SetText(LeanLocalization.GetTranslationText("confirm_reject_expansion"));
        pendingRewardText.gameObject.SetActive(false);
        expandBtnText.SetText(LeanLocalization.GetTranslationText("yes"));
    }

    public void SwitchBackWindow()
    {
        isConfirmationWindow = false;
        // RemoveAllListeners drops only runtime listeners such as the yes one; the persistent
        // expand listener is switched back on in the next line.
        expandButton.onClick.RemoveAllListeners();
        expandButton.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
        titleText.SetText(LeanLocalization.GetTranslationText("expand"));
        descText.SetText(LeanLocalization.GetTranslationText("expand_desc"));
        pendingRewardGO.SetActive(true);
        expandBtnText.SetText(LeanLocalization.GetTranslationText("expand") + " -"+ price + Utilities.GetIcon(type.ToString().ToLower()));
    }

    void OnWindowClosed()
    {
        // Pending items are cleared on every close except the one after a successful expansion;
        // the flag is then reset for the next close.
        if (!skipClearPendingItems)
        {
            Singleton<Core>.Instance.storageManager.ClearPendingItems();
        }
        else
        {
            skipClearPendingItems= false;
        }
    }
}
