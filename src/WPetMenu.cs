/*
 * Pet menu window that shows the pet name and routes buttons to closing, renaming or dressing up.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WPetMenu : MonoBehaviour {

	public TextMeshProUGUI petText;

	public void OnButtonClick(string btnName) {

		SoundManager.PlaySFX("button_click");

		switch (btnName) {
		case "close":
			Core.Instance.windowManager.CloseActiveWindow();
			break;
		case "change_name":
			Core.Instance.windowManager.ShowWindow("Home/WChangePetName", false);
			break;
		case "dress_up":
			// Closes this menu before opening the dress-up window.
			Core.Instance.windowManager.CloseActiveWindow(false);
			Core.Instance.windowManager.ShowWindow("Home/WDressUp");
			break;
		}
	}

	/// <summary>
	/// Uses "Default" when the pet name is null or empty.
	/// </summary>
	void OnWindowActivated() {
		string catName = "Default";
		if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) {
			catName = SaveManager.playerData.petName;
		}
		petText.SetText(catName);

	}

}
