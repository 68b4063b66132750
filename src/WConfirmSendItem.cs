/*
 * Confirmation box for sending an item: SetItem shows the item's icon, and the Yes button runs
 * whatever actionConfirm the caller assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class WConfirmSendItem : MonoBehaviour {

    public Image imgItem;
    public TextMeshProUGUI txtConfirm;
    public TextMeshProUGUI txtMessage;

    public UnityAction actionConfirm;

    public void SetItem(string itemName) {
        // An unknown icon name hides the image rather than reading the atlas.
        if (Core.Instance.iconsAtlas.ContainsKey(itemName)) {
            imgItem.sprite = Core.Instance.iconsAtlas[itemName];
            imgItem.SetNativeSize();
            imgItem.FitImageIntoRect(80, 80);
            imgItem.gameObject.SetActive(true);
        } else {
            Debug.LogWarning("WConfimSendItem:SetItem() : item not found in iconAtlas");
            imgItem.sprite = null;
            imgItem.gameObject.SetActive(false);
        }
    }

    public void ClickedButtonYes() {
        // With no action assigned, the click only logs a warning.
        if (actionConfirm != null) {
            actionConfirm.Invoke();
        } else {
            Debug.LogWarning("WConfirmSendItem:ClickedButtonYes() : actionConfirm not specified");
        }
    }
}
