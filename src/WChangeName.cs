/*
 * Lets the player type a name and stores it in the save data. OnTextChanged runs on each edit,
 * enables OK only while the field is non-empty and caches the text. CompleteEnterName saves that
 * cached value, closes the window and then invokes OnChangeNameHandler.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WChangeName : MonoBehaviour
{
    public TMP_InputField inputText;
    public GameObject btnOk;

    public System.Action OnChangeNameHandler;

    private string currentTypedName;

    public void OnWindowOpened()
    {
        inputText.ActivateInputField();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "ok":
                CompleteEnterName();
                break;
            case "cancel":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    public void CompleteEnterName()
    {
        // Reads the value cached by OnTextChanged, not inputText directly, so an empty or
        // never-edited field leaves the window open.
        if (string.IsNullOrEmpty(currentTypedName))
            return;

        // A null stored name marks a first-time player, so "New Player" is tracked only before the
        // first name is saved.
        if (SaveManager.playerData.playerName == null)
        {
            Singleton<Core>.Instance.analyticsManager.TrackEvent("New Player");
        }

        SaveManager.playerData.playerName = currentTypedName;
        SaveManager.SaveGame();
        GetComponent<WindowController>().CloseWindow(true, true, () => 
        {
            // Called after the close completes. Whoever opens this window must assign
            // OnChangeNameHandler before OK can succeed.
            OnChangeNameHandler();
        });
    }

    public void OnTextChanged()
    {
        string name = inputText.text;
        btnOk.GetComponent<Button>().interactable = name != string.Empty;
        currentTypedName = name;
    }
}
