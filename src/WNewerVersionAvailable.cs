using UnityEngine;

public class WNewerVersionAvailable : MonoBehaviour 
{
	public TMPro.TextMeshProUGUI 	descText;

	// Use this for initialization
	void Start ()
	{
		var playStoreTxt = Lean.Localization.LeanLocalization.GetTranslationText("play_store");
#if UNITY_ANDROID
		playStoreTxt = Lean.Localization.LeanLocalization.GetTranslationText("play_store"); 
#elif UNITY_IPHONE
		playStoreTxt = Lean.Localization.LeanLocalization.GetTranslationText("app_store");
#endif
		descText.text = string.Format(Lean.Localization.LeanLocalization.GetTranslationText("outdated_version_info"), playStoreTxt);
	}
	
	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click");
		switch (btnName) 
		{
			case "close":
				Core.Instance.windowManager.CloseActiveWindow();
			break;

			case "update":
#if UNITY_ANDROID
                Application.OpenURL("market://details?id=com.example.hiddenobjects");
#elif UNITY_IPHONE
                Application.OpenURL("itms-apps://apps.apple.com/app/example-hidden-objects/id0000000000");
#endif
                break;
		}
	}
}
