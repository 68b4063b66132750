/*
 * Sells a chosen quantity of one storage item for coins. InitWithData sets the slider range to the
 * stack count and picks a coin price per item from the item type. The slider drives the quantity
 * and total labels. The sell button closes this window and opens a confirmation whose callback
 * runs SellItem, which removes the rounded slider quantity and pays quantity times price.
 */
using Elvevan;
using Google2u;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class WSellStorageItem : MonoBehaviour
{
    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI maxText;
    public TextMeshProUGUI totalPriceText;
    public Slider slider;

    StorageItem item;
    /// <summary>
    /// Item types without a case below keep the default of 0.
    /// </summary>
    int pricePerItem;

    void InitWithData(StorageItem item)
    {
        this.item = item;

        slider.maxValue = item.count;
        maxText.text = LeanLocalization.GetTranslationText("max") + "\n" + Utilities.AddCommas(item.count);

        switch (item.type)
        {
            case StorageItemType.Material:
                pricePerItem = 5;
                break;

            case StorageItemType.Booster:
            case StorageItemType.Hint:
                // Boosters and hints look up their price row by name in BoosterData.
                BoosterDataRow dataRow = Google2u.BoosterData.Instance.Rows.FirstOrDefault(data => data._Name.Equals(item.name));

                int cost = dataRow._Price;
                if (dataRow._PriceType == "gem")
                {
                    // Gem prices are converted to coins before the percentage is applied.
                    cost *= Elvevan.HM4.Settings.gemToMoneyValue;
                }
                // Takes 30% and truncates: a price of 200 gives 60, and a price of 15 gives 4.5,
                // cast down to 4.
                pricePerItem = (int)(cost * 0.3f);

                break;

            case StorageItemType.WishlistItem:
                pricePerItem = 20;
                break;

            case StorageItemType.ItemCollection:
                pricePerItem = 30;
                break;

            case StorageItemType.EventItem:
            case StorageItemType.PetItem:
                pricePerItem = 20;
                break;
        }
        OnSliderValueChange();

        // For a single item the handle is hidden and the value is fixed at 1.4, which
        // Mathf.RoundToInt turns into 1 in SellItem.
        if ((int)slider.maxValue <= 1)
        {
            // erase slider
            slider.transform.Find("Handle Slide Area/Handle").gameObject.SetActive(false);
            slider.maxValue = 1.4f;
            slider.wholeNumbers = false;
            slider.value = 1.4f;
            slider.interactable = false;
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;

            case "sell":
                // Closes this window before the confirmation opens. SellItem reads the slider only
                // when the confirmation callback runs.
                Core.Instance.windowManager.CloseActiveWindow(false);
                Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText("sell_title"),
                                                        LeanLocalization.GetTranslationText("confirm_sell_item_desc"), () => { SellItem(); ; }));
                break;
        }
    }

    public void SellItem()
    {
        // Example: a slider at 12 with a price of 5 removes 12 items and pays 60 coins.
        int total = Mathf.RoundToInt(slider.value);
        Core.Instance.storageManager.RemoveItem(item.type, item.name, total);
        Core.Instance.coinsManager.Add(total * pricePerItem);
    }

    public void OnSliderValueChange()
    {
        // Uses the same rounding as SellItem, so the shown total matches the amount paid.
        quantityText.text = string.Format(LeanLocalization.GetTranslationText("quantity"), Utilities.AddCommas(Mathf.RoundToInt(slider.value)));
        totalPriceText.text = string.Format(LeanLocalization.GetTranslationText("item_price"), Utilities.GetIcon("money") + Utilities.AddCommas(Mathf.RoundToInt(slider.value) * pricePerItem));
    }
}
