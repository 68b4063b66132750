/*
 * Shows the offer for the "unlimited_game_pack" product. If the player closes the window without
 * buying, the caller's declineAction runs from OnWindowClosed.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Google2u;

public class WUnlimitedGameOffer : MonoBehaviour {
	#region PRIVATE VARIABLES
	private IAPDataRow iapData;
	private Data windowData;
	#endregion

  public struct Data { public Action declineAction; }

	private void InitWithData(Data data) {
		windowData = data;
   
		iapData = IAPData.Instance.Rows.FirstOrDefault(x => x._ProductID == "unlimited_game_pack");
	}

	public void OnButtonClicked(string btnName) {
		switch(btnName) {
			case "close":
				Singleton<Core>.Instance.windowManager.CloseActiveWindow();
				break;
			case "buy":
				// Cleared before closing because OnWindowClosed would otherwise run the decline
				// callback for a purchase.
				windowData.declineAction = null;
				Singleton<Core>.Instance.windowManager.CloseActiveWindow();
				if(Elvevan.HM4.Settings.testIapAndAds) ShopItemController.BuyIAPItem(18);
				else Singleton<Core>.Instance.ASCManager.BuyProduct(iapData._ProductID);
				break;
		}
	}

	private void OnWindowClosed() {
		if(windowData.declineAction != null) windowData.declineAction();
	}
}
