/*
 * Drives one storage grid cell. Init fills the cell from a StorageItem, or shows an empty slot for
 * null, and picks a background and the use and sell permissions by item type. OnClick moves the
 * shared use and sell buttons of the owning WStorage onto this cell, stores the selection on
 * WStorage and raises a dialogue event. wStorage has to be assigned before any click.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Lean.Localization;

using Google2u;

public class StorageItemController : MonoBehaviour
{
    [HideInInspector]
    public WStorage wStorage;

    public TextMeshProUGUI itemName;
    public Image bgImage;
    public Image itemImage;
    public TextMeshProUGUI countText;

    public StorageItem item;
    /// <summary>
    /// The amount displayed in this cell, passed separately from the item.
    /// </summary>
    public int thisCellCount;

    public bool canUse;
    public bool canSell;

    public void Init(StorageItem itemData, int thisCellCount)
    {
        gameObject.SetActive(true);

        item = itemData;
        this.thisCellCount = thisCellCount;
        // Both flags are reset on every Init, so a reused cell never keeps the previous item's
        // permissions.
        canSell = canUse = false;

        if (itemData != null)
        {
            itemName.gameObject.SetActive(true);
            itemImage.gameObject.SetActive(true);
            countText.gameObject.SetActive(true);

            // The localization key is the snake-case item name with apostrophes and hyphens
            // removed.
            itemName.SetText(LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(item.name).Replace("'", string.Empty).Replace("-", string.Empty)));

            // Only Booster is usable. A type missing from this switch keeps the previous
            // background and leaves both flags false.
            switch (item.type)
            {
                case StorageItemType.Material:
                    bgImage.sprite = Core.Instance.windowAtlas["slot8"];
                    canSell = true;
                    break;
                case StorageItemType.WishlistItem:
                case StorageItemType.ItemCollection:
                    if (item.type.Equals(StorageItemType.ItemCollection))
                    {
                        bgImage.sprite = Core.Instance.windowAtlas["slot2"];
                    }
                    else
                    {
                        bgImage.sprite = Core.Instance.windowAtlas["slot3"];
                    }
                    canSell = true;
                    break;
                case StorageItemType.Hint:
                    bgImage.sprite = Core.Instance.windowAtlas["slot6"];
                    canSell = true;
                    break;
                case StorageItemType.Booster:
                    bgImage.sprite = Core.Instance.windowAtlas["slot4"];
                    canSell = true;
                    canUse = true;
                    break;
                case StorageItemType.EventItem:
                    bgImage.sprite = Core.Instance.windowAtlas["slot5"];
                    canSell = true;
                    break;
                case StorageItemType.PetItem:
                    bgImage.sprite = Core.Instance.windowAtlas["slot7"];

                    // A pet item is sellable only when its costume is owned. The row's 1-based
                    // category picks the catCostumeBought entry, and the 1-based option index is
                    // tested within it, so category 2, option 3 tests position 2 of entry 1. No
                    // matching row means the item is not sellable.
                    CatOutfitRow catRow = CatOutfit.Instance.Rows.FirstOrDefault(dat => dat._Name == item.name);
                    if (catRow != null
                        && Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumeBought[catRow._CategoryIdx - 1], catRow._OptionsIdx - 1))
                    {
                        canSell = true;
                    }
                    break;
            }
            itemImage.sprite = Core.Instance.iconsAtlas[Core.Instance.storageManager.GetStorageItemTextureName(item)];
            // The icon is set to its native size first and then scaled to fit 65 by 65, so icons
            // of different sizes fill the cell alike.
            itemImage.SetNativeSize();
            Utilities.FitImageIntoRect(itemImage, 65, 65);

            countText.SetText("x" + thisCellCount);
        }
        else
        {
            bgImage.sprite = Core.Instance.windowAtlas["slot_empty"];

            itemName.gameObject.SetActive(false);
            itemImage.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        // Empty cells ignore clicks, leaving the buttons wherever they were.
        if (item == null) return;

        if (canUse)
        {
            // Both buttons are single shared objects reparented to the clicked cell. When both are
            // shown they stack at -40 and -65, and a lone button sits at -52.5.
            wStorage.useButton.transform.SetParent(transform, false);
            wStorage.useButton.transform.localPosition = new Vector2(0f, canSell ? -40f : -52.5f);
            wStorage.useButton.SetActive(true);
        }
        else
        {
            wStorage.useButton.SetActive(false);
        }

        if (canSell)
        {
            wStorage.sellButton.transform.SetParent(transform, false);
            wStorage.sellButton.transform.localPosition = new Vector2(0f, canUse ? -65f : -52.5f);
            wStorage.sellButton.SetActive(true);
        }
        else
        {
            wStorage.sellButton.SetActive(false);
        }

        wStorage.selectedItem = item;

        Core.Instance.dialogueManager.DialogueEvent.Invoke("storage_item_clicked");
    }
}
