/*
 * Handles the rate-reward window. The rate button agrees to rating, adds 1000 coins, records
 * rateRewardReceived, saves and closes the window. Other button names do nothing.
 */
using Elvevan;
using UnityEngine;

public class WRateReward : MonoBehaviour
{
	private void Start () {
		
	}

	public void OnButtonClicked(string btnName)
	{
        switch (btnName)
        {
            case "rate":

                Core.Instance.ASCManager.AgreeToRate();
                Core.Instance.coinsManager.Add(1000);
                SaveManager.playerData.rateRewardReceived = true;
                SaveManager.SaveGame();

                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }
}
