/*
 * Reward or completion popup. InitWithData shows a description and a main item image, then builds
 * one row per reward, or per sprite name when there are no rewards, by cloning firstItem.
 * OnWindowClosed applies the outcome: with collection row data it consumes the wishlist items,
 * grants the collection item and rewards, and reports the craft. Otherwise it plays the decor
 * purchase animation when a DecorItems object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;

public class WCongratulatory : MonoBehaviour {

    public TextMeshProUGUI descText;

    public Image itemImg;
    public TextMeshProUGUI itemDescText;
    public TextMeshProUGUI additionalText;

    public GameObject rewardPanel;

    public Toggle shareToggle;

    public GameObject firstItem;
    List<GameObject> itemGOs;

    WCongratulatoryData data;

    void Awake() { 
        itemGOs = new List<GameObject>();
    }

    void InitWithData(WCongratulatoryData data) {

        this.data = data;

        descText.SetText(data.description);

        itemImg.sprite = data.itemSprite;
        itemImg.SetNativeSize();
        // Scales the native size by 1.5 before fitting the image into 100 by 100.
        itemImg.rectTransform.sizeDelta *= 1.5f;
        Utilities.FitImageIntoRect(itemImg, 100, 100);

        itemDescText.SetText(data.itemDesc);
        additionalText.SetText(data.additionalText);

        // firstItem is row 0; rows beyond the list are cloned under the same parent, so 3 rewards
        // give firstItem plus two clones.
        itemGOs.Add(firstItem);

        // rewards take precedence; spritesList is used only when rewards is null.
        var count = data.rewards != null ? data.rewards.Count : data.spritesList.Count;

        for (var i = 0; i < count; i++) {
            if (i >= itemGOs.Count) {
                var go = Instantiate(firstItem, firstItem.transform.parent, false);
                itemGOs.Add(go);
            }

            //show rewards
            var icon = itemGOs[i].transform.Find("Icon").GetComponent<Image>();
            var countText = itemGOs[i].transform.Find("Count Text").GetComponent<TextMeshProUGUI>();
            if (data.rewards != null) {
                icon.sprite = Core.Instance.iconsAtlas[data.rewards[i].texture];
                countText.SetText("x" + data.rewards[i].amount);
                // Reward rows get a tooltip tied to their icon, while sprite rows show a check
                // mark instead of a count.
                var window = itemGOs[i].AddComponent<ShowTooltipOnClick>();
                window.imageContainingTextureForTooltip = icon;
            } else {
                icon.sprite = Core.Instance.iconsAtlas[data.spritesList[i]];
                countText.SetText(Utilities.GetIcon("check"));
            }
            icon.SetNativeSize();
            Utilities.FitImageIntoRect(icon, 45, 45);
        }

        // With no rows the whole reward panel is hidden.
        if (count <= 0) {
            rewardPanel.SetActive(false);
        }

        SoundManager.PlaySFX("level_up");
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");
        switch (btnName) {
            case "close":
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    void OnWindowClosed() {
        // Removes one of each listed and extra wishlist item, then adds the crafted collection
        // item, grants the rewards and reports the craft.
        if (data.itemCollectionRowData != null) {
            foreach (var name in data.itemCollectionRowData._Items) {
                Core.Instance.storageManager.RemoveItem(StorageItemType.WishlistItem, name, 1, false);
            }

            foreach (var name in data.itemCollectionRowData._ExtraItems) {
                Core.Instance.storageManager.RemoveItem(StorageItemType.WishlistItem, name, 1, false);
            }

            Core.Instance.storageManager.AddItem(StorageItemType.ItemCollection, data.itemCollectionRowData._Name, 1);
            Utilities.AddRegular(data.rewards);
            Core.Instance.itemCollectionManager.TriggerItemCrafted(data.itemCollectionRowData._Name);
        } else {
            var decorItemsGo = GameObject.FindWithTag("DecorItems");
            if (decorItemsGo != null) {
                DecorItemsController decorItemsController = decorItemsGo.GetComponent<DecorItemsController>();
                decorItemsController.ShowBuyDecorAnim();
            }
        }
    }
}
