/*
 * Fills a game-mode info window from one "title|description" string, closes it on close or ok,
 * saves the toggle state at once, and fires a dialogue action when the window closes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class WGameModeInfo : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;
    public Toggle dontShowToggle;

    private void InitWithData (string titleAndDesc) {
        // The string needs at least one '|', because the description is read from t[1]; any text
        // after a second '|' is dropped.
        string[] t = titleAndDesc.Split ('|');
        titleText.SetText (t [0]);
        descText.SetText (t [1]);
    }

    public void OnButtonClick (string btnName) {
        SoundManager.PlaySFX ("button_click");
        switch (btnName) {
        case "close":
        case "ok":
            Core.Instance.windowManager.CloseActiveWindow ();
            break;
        }
    }

    public void OnToggleChanged (bool status) {
        SaveManager.playerData.hideHOInfo = status;
        SaveManager.SaveGame ();
    }

    void OnWindowClosed () {
        Core.Instance.dialogueManager.DialogueActionEvent.Invoke ("tween_in_all_customer");
    }
}
