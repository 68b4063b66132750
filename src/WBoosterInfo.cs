/*
 * Closes its own window when "ok" is clicked; any button name first plays the shared click sound.
 */
using DG.Tweening;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WBoosterInfo : MonoBehaviour
{
    private void Start()
    {
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "ok":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
