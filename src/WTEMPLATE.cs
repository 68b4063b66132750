/*
 * Window script whose only handled button, "close", plays the click sound and closes the active
 * window.
 */
using UnityEngine;

public class WTEMPLATE : MonoBehaviour
{
	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click");
		switch (btnName) 
		{
		case "close":
			Core.Instance.windowManager.CloseActiveWindow();
			break;
		}
	}
}
