/*
 * Yes/no dialog. WConfirmationData carries the title, the description and two callbacks, and
 * InitWithData copies them into the window. OnButtonClick closes the active window and passes the
 * decline callback for "no", the confirm callback for "yes" and no callback for "close".
 */
using UnityEngine;
using System;
using TMPro;

public struct WConfirmationData {
    public string title;
    public string description;

    public Action confirmAction;
    public Action declineAction;

    /// <summary>
    /// declineAction is optional and defaults to null.
    /// </summary>
    public WConfirmationData(string title, string description, Action confirmAction, Action declineAction = null) {
        this.title = title;
        this.description = description;
        this.confirmAction = confirmAction;
        this.declineAction = declineAction;
    }
}

public class WConfirmation : MonoBehaviour {

    Action confirmAction;
    Action declineAction;

    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDesc;

    void InitWithData(WConfirmationData data) {
        SetTitle(data.title);
        SetDescription(data.description);

        this.confirmAction = data.confirmAction;
        this.declineAction = data.declineAction;
    }

    public void SetTitle(string title) {
        this.txtTitle.text = title;
        // An empty or null title also hides the title's parent object.
        txtTitle.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(title));
    }

    public void SetDescription(string desc) {
        this.txtDesc.text = desc;
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");
        switch (btnName) {
            case "no":
                Core.Instance.windowManager.CloseActiveWindow(true, declineAction);
                break;
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "yes":
                Core.Instance.windowManager.CloseActiveWindow(true, confirmAction);
                break;
        }
    }

}
