/*
 * Shows a random one-digit arithmetic challenge before wiping the player's save. The typed text is
 * stored by OnTextChanged. The "ok" button closes the window and compares the text with the
 * answer. On a match it deletes the "playerData" save and reinitialises Core. OnWindowClosed then
 * reports success or failure in a WInfo window, and on success it also calls OnChangeNameHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WVerification : MonoBehaviour {

	public TMPro.TMP_InputField inputText;
	public GameObject mathText;
	public GameObject btnOk;
	public Action OnChangeNameHandler;
	
    private string currentTypedName;
    private int mathResult;
    private bool verificationSuccess;

    public void Start() {
        // Random.Range with int arguments excludes the upper bound, so each operand is 0 to 9 and
        // the operator coin flip is 0 or 1.
        int first = UnityEngine.Random.Range(0, 10);
        int second = UnityEngine.Random.Range(0, 10);
        string op = "+";
        if (UnityEngine.Random.Range(0, 2) == 0) op = "x";
        mathText.GetComponent<TMPro.TextMeshProUGUI>().text = first + " " + op + " " + second + " =";
        // Example: first 7, second 8 with "x" shows "7 x 8 =" and expects 56.
        if (op == "+") mathResult = first + second;
        else mathResult = first * second;
		inputText.ActivateInputField();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
			case "ok":
				Core.Instance.windowManager.CloseActiveWindow();
				
				int intValue;
				// The flag stays false if the text is not a whole number, or if it is null because
				// nothing was ever typed.
				verificationSuccess = int.TryParse(currentTypedName, out intValue) && (intValue == mathResult);             
				if (verificationSuccess) {
					SaveManager.DeleteSaveGame("playerData");
					Core.ReInit(null);
				}
				
				break;
            case "close":
                // This closes through this object's own WindowController instead of the window
                // manager, and verificationSuccess stays false.
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    public void OnWindowClosed()
    {
		if (verificationSuccess)
		{
			OnChangeNameHandler.Invoke();
			// The info window's text is two localized strings joined by '|'.
			Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("verification_complete")+"|"+Lean.Localization.LeanLocalization.GetTranslationText("verification_complete_info"));
		} 
		else
		{
			Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("verification_failed")+"|"+Lean.Localization.LeanLocalization.GetTranslationText("verification_failed_info"));
		}
    }
	
	public void OnTextChanged()
	{
		var text = inputText.text;
		// An empty field disables "ok", so a blank answer cannot be submitted.
		btnOk.GetComponent<Button>().interactable = (text != string.Empty);
		currentTypedName = text;
	}
}
