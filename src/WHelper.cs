/*
 * A window that offers a bonus: it shows a sprite and description from WHelperData and ends in
 * either acceptedAction or declinedAction. A grant can arrive through
 * WrapperClass.OnRewardGranted, which is subscribed while the window is enabled, or through the
 * share callback; both paths run OnBonusGranted. If the window closes any other way,
 * OnWindowClosed runs declinedAction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WHelper : MonoBehaviour
{
    public Image itemImage;
    public TextMeshProUGUI descText;
    
    WHelperData data;

    private void OnEnable()
    {
        WrapperClass.OnRewardGranted += OnBonusGranted;
    }

    private void OnDisable()
    {
        if(Core.isQuitting)
		{
			return;
		}
		
        WrapperClass.OnRewardGranted -= OnBonusGranted;
    }

    void InitWithData(WHelperData data)
    {
        this.data = data;
        Sprite spr;
        // The sprite comes from iconsAtlas if it has the name, otherwise from windowAtlas.
        if (Singleton<Core>.Instance.iconsAtlas.ContainsKey(data.spriteName))
        {
            spr = Singleton<Core>.Instance.iconsAtlas[data.spriteName];
        } else
        {
            spr = Singleton<Core>.Instance.windowAtlas[data.spriteName];
        }
        itemImage.sprite = spr;
        itemImage.SetNativeSize();
        itemImage.transform.localScale = Vector3.one * 1.5f;
        descText.text = data.description;
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
                // Clearing declinedAction first means that closing through the close button does
                // not run it in OnWindowClosed.
                data.declinedAction = null;
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
            case "watch":
                
                break;
            case "share":
                Singleton<Core>.Instance.ASCManager.ShareBonusEnergy(OnBonusGranted);
                break;
        }
    }

    private void OnWindowClosed()
    {
        if (data.declinedAction != null) data.declinedAction();
    }

    private void OnBonusGranted()
    {
        // declinedAction is cleared before the window closes so OnWindowClosed does not also run
        // it; acceptedAction runs after the close call.
        data.declinedAction = null;
        Singleton<Core>.Instance.windowManager.CloseWindow(GetComponent<WindowController>());

        data.acceptedAction();
    }
}
