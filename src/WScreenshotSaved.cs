/*
 * Confirms a saved screenshot and offers sharing it to Facebook. Sharing logs in if needed and
 * posts the last captured screenshot. It then closes this window and shows a success message.
 * Closing clears the stored screenshot data.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class WScreenshotSaved : MonoBehaviour {

	public TextMeshProUGUI descText;
	public TextMeshProUGUI shareBtnText;

	void Start () {
		descText.SetText(LeanLocalization.GetTranslationText("screenshot_saved_to").Replace("{0}", "Gallery"));
		shareBtnText.SetText(Utilities.GetIcon("fb_logo") + " " + LeanLocalization.GetTranslationText("share"));
	}
	
	public void OnButtonClick(string btnName) {

		SoundManager.PlaySFX("button_click");

		switch (btnName) {
		case "ok":
			Core.Instance.windowManager.CloseActiveWindow();
			break;
		case "share":
					// Each step runs only inside the callback of the one before it, so the post
					// waits for login and the success message waits for the window to close.
					Core.Instance.facebookManager.EnsureLoggedIn(() => {
						Core.Instance.facebookManager.PostScreenshot(Core.Instance.screenshot.lastScreenshotTextureData, Core.Instance.screenshot.lastScreenshotFileName, () => {
							GetComponent<WindowController>().CloseWindow(true, true, () => {
								Core.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText("share_screenshot_success"));
							}
							);
						});
					});
				break;
		}
	}

	void OnWindowClosed() {
		Core.Instance.screenshot.ClearLastScreenshotTextureData();
	}
		
}
