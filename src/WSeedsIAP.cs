/*
 * Keeps the IAP data row passed to InitWithData, and closes the active window when the close or
 * buy button is clicked.
 */
using Elvevan;
using UnityEngine;
using Google2u;

public class WSeedsIAP : MonoBehaviour
{
    IAPDataRow purchasingData;


    void InitWithData(IAPDataRow dataRow)
    {
        purchasingData = dataRow;
    }

    public void OnButtonClicked(string btnName)
	{
        switch (btnName)
        {
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;

            case "buy":

                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }
}
